using System.Linq;
using System.Windows;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.FolderProperties
{
    public partial class ViewModel
    {
        /// <summary>Whether the created group is shown: when its "by" or its "on" line is shown.</summary>
        public bool IsCreatedVisible => IsVisible(IsCreatedByVisibility, IsCreationOnVisibility);
        /// <summary>Whether the modified group is shown: when its "by" or its "on" line is shown.</summary>
        public bool IsModifiedVisible => IsVisible(IsModifiedByVisibility, IsModifiedOnVisibility);
    }
}
