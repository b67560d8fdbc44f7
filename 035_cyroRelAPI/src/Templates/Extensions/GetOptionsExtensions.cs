/*
 * Maps the template GetOptions onto the common TemplateGetOptions; Default and any unlisted value,
 * including undefined numeric values, become None.
 */
using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.API.Templates.Extensions
{
    public static class GetOptionsExtensions
    {
        public static Common.Templates.TemplateGetOptions ToTemplateGetOptions(this GetOptions options)
        {
            return options switch
            {
                GetOptions.Default => Common.Templates.TemplateGetOptions.None,
                GetOptions.OnlyAvailableCultures => Common.Templates.TemplateGetOptions.OnlyAvailableCultures,
                _ => Common.Templates.TemplateGetOptions.None,
            };
        }
    }
}
