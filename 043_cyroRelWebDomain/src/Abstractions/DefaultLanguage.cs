/*
 * Holds a culture code that starts as Cultures.Default, currently "en".
 */
namespace cyroRel.Web.Domain.Abstractions
{
    public class DefaultLanguage
    {
        public string Culture { get; set; } = Cultures.Default;
    }
}
