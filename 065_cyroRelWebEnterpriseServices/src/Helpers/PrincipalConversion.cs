/*
 * Turns search result extra fields into user summary values. Convert uses the field value's text
 * as the display name with the fixed Id "-1", and the private lookups return the first field
 * matching a document or element field, or the default when none matches.
 */
using System.Collections.Generic;
using cyroRel.Web.Domain.DTO;
using Nornenia.Unify.Common;

namespace cyroRel.Web.EnterpriseServices.Helpers
{
    public static class PrincipalConversion
    {
        public static object Convert(SearchResultItemExtraField field)
        {
            return new SummaryAttributeValueUser
            {
                DisplayName = field.Value.ToString(),
                Id = "-1"
            };
        }

        private static SearchResultItemExtraField GetPrincipalIdBy(DocumentField documentField, List<SearchResultItemExtraField> fields)
        {
            return fields.FirstOrDefault(field => field.DocumentField == documentField);
        }

        private static SearchResultItemExtraField GetPrincipalIdBy(ElementField elementField, List<SearchResultItemExtraField> fields)
        {
            return fields.FirstOrDefault(field => field.ElementField == elementField);
        }
    }
}
