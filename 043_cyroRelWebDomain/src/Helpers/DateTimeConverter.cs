using System;
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Helpers
{
    /// <summary>
    /// It would be great if the ResourceCategory ObjectFactory had configurable converters. For now they are all here.
    /// </summary>
    public static class DateTimeConverter
    {
        /// <summary>
        /// Converts a DateTime value into a summary attribute value, else null
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static SummaryAttributeValueDatetimeDTO Convert(object value)
        {
            if (value == null)
                return null;
            // Only boxed DateTime values convert. Other types, including date strings, give null
            // rather than throwing.
            if (value is DateTime dt)
                return new SummaryAttributeValueDatetimeDTO(dt);
            return null;
        }
    }
}
