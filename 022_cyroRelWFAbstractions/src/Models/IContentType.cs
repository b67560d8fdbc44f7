/*
 * Settable description of a content type: its identifier, name, caption, icon and description, a
 * visible flag and a disabled flag, plus an ItemType value.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public interface IContentType
    {
        public string UID { get; set; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public string Icon { get; set; }
        public string Description { get; set; }
        public bool Visible { get; set; }
        public bool Disabled { get; set; }
        public ItemType ItemType { get; set; }
    }
}
