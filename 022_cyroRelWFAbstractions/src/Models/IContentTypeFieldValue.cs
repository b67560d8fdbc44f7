/*
 * Pair of a field value and its caption, both settable strings.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public interface IContentTypeFieldValue
    {
        public string Value { get; set; }
        public string Caption { get; set; }
    }
}
