/*
 * Document variant of field selection. It holds a collection of document field view settings
 * visuals and a current selection, a write-only change flag, a way to add settings, and a
 * modify-field window.
 */
using System.Collections.ObjectModel;

namespace cyroRel.Forms.Controls.FieldSelection;

public interface IFieldSelectionViewModel_Document : IFieldSelectionViewModel_Common
{
    DocumentFieldViewSettingsVisual SelectedDocumentFieldViewSetting { get; set; }
    bool HasChangedDocumentField { set; }
    ObservableCollection<DocumentFieldViewSettingsVisual> DocumentFieldViewSettingsCollection { get; }

    DocumentFieldViewSettingsVisual AddSettings(DocumentFieldViewSettings newSettings);
    ModifyFieldWindow ShowModifyFieldWindow(DocumentFieldViewSettings settings);
}
