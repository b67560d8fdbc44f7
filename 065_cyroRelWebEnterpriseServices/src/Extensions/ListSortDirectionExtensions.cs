/*
 * Translates a sort direction between the System.ComponentModel enum and the API service enum in
 * either direction, matching Ascending and Descending by name. Any other value, such as an
 * undefined integer cast to either enum, throws NotImplementedException carrying the value's text.
 */
using cyroRel.API.Service;
using System;
using System.ComponentModel;

namespace cyroRel.Web.EnterpriseServices.Extensions
{
    public static class ListSortDirectionExtensions
    {
        public static cyroRel.API.Service.ListSortDirection ForApiService(this System.ComponentModel.ListSortDirection direction)
        {
            switch (direction)
            {
                case System.ComponentModel.ListSortDirection.Ascending:
                    return cyroRel.API.Service.ListSortDirection.Ascending;

                case System.ComponentModel.ListSortDirection.Descending:
                    return cyroRel.API.Service.ListSortDirection.Descending;

                default:
                    throw new NotImplementedException(direction.ToString());
            }
        }

        public static System.ComponentModel.ListSortDirection FromApiService(this cyroRel.API.Service.ListSortDirection direction)
        {
            switch (direction)
            {
                // For the two defined values this method and ForApiService undo each other, so a
                // round trip returns the starting direction.
                case API.Service.ListSortDirection.Ascending:
                    return System.ComponentModel.ListSortDirection.Ascending;

                case API.Service.ListSortDirection.Descending:
                    return System.ComponentModel.ListSortDirection.Descending;

                default:
                    throw new NotImplementedException(direction.ToString());
            }
        }
    }
}
