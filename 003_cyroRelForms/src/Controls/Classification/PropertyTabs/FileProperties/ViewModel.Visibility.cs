// The members the File/Folder properties tab view models name and "must exist elsewhere in this partial class"
// (FolderProperties/ViewModel.cs): a group (created / modified) is shown when one of its two lines (by, on) is shown.
using System.Linq;
using System.Windows;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.FileProperties
{
    public partial class ViewModel
    {
        public bool IsCreatedVisible => IsVisible(IsCreatedByVisibility, IsCreationOnVisibility);
        public bool IsModifiedVisible => IsVisible(IsModifiedByVisibility, IsModifiedOnVisibility);
    }
}
