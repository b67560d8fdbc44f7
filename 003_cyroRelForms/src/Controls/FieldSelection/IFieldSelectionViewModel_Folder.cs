/*
 * Folder variant of field selection, working on element field view settings: their collection and
 * selection, adding and modifying entries, and a write-only switch for the drop-downs.
 */
using System.Collections.ObjectModel;

namespace cyroRel.Forms.Controls.FieldSelection;

public interface IFieldSelectionViewModel_Folder : IFieldSelectionViewModel_Common
{
    bool DropDownsEnabled { set; }
    ElementFieldViewSettingsVisual SelectedElementFieldViewSetting { get; set; }
    ObservableCollection<ElementFieldViewSettingsVisual> ElementFieldViewSettingsCollection { get; }
    
    ElementFieldViewSettingsVisual AddSettings(ElementFieldViewSettings newSettings);
    ModifyFieldWindow ShowModifyFieldWindow(ElementFieldViewSettings settings);
}
