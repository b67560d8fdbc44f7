/*
 * Holds state shared by the field selection view models: default and selected element formats,
 * write-only change flags, and grid setup.
 */
namespace cyroRel.Forms.Controls.FieldSelection;

public interface IFieldSelectionViewModel_Common
{
    ElementFormat DefaultElementFormat { get; }
    ElementFormat SelectedElementFormat { get; set; }
    bool HasChanged { set; }
    bool CaptionIsDirty { set;}
    void InitializeGridCollections();
}
