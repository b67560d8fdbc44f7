/*
 * Settable description of one content-type field, with its display texts, icon, a FieldType data
 * kind and a disabled flag.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public interface IContentTypeField
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string Icon { get; set; }
        public FieldType DataType { get; set; }
        public bool Disabled { get; set; }
    }
}
