using System;
using System.Globalization;
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Helpers
{
    /// <summary>
    /// It would be great if the ResourceCategory ObjectFactory had configurable converters. For now they are all here.
    /// </summary>
    public static class FileSizeConverter
    {
        /// <summary>
        /// Converts a size in bytes into a formatted summary attribute value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static SummaryAttributeValueFilesizeDTO Convert(object value)
        {
            if (value == null)
                return null;
            string[] suffix = { "B", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
            // Throws when the value is neither numeric nor parsable in the current culture.
            var fileSize = System.Convert.ToDouble(value, CultureInfo.CurrentCulture);
            int i = 0;
            // Each step divides by 1024 and moves one suffix up. For example, 1536 becomes 1.5
            // with KB, shown as "1.5 KB" with the culture's decimal separator.
            while (fileSize >= 1024)
            {
                fileSize /= 1024;
                ++i;
            }
            // The second string is the original byte count with at most one decimal.
            return new SummaryAttributeValueFilesizeDTO(
                String.Format(CultureInfo.CurrentCulture, "{0:0.#} {1}", fileSize, suffix[i]), 
                String.Format(CultureInfo.CurrentCulture, "{0:0.#}", value)
            );
        }
    }
}
