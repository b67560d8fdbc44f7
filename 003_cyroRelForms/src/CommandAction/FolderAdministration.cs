/*
 * Opens the modal folder administration window for the selected element. ShouldBeVisible requires
 * four things: an Element, Elements or FilteredHierarchy site; a valid folder URI string; either a
 * level count other than 1 or the FilteredHierarchy site; and tenant or root admin status.
 * CanExecute adds that the element's URI must not have a link.
 */
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.AdminFolderWindow;
using System.ComponentModel.Composition;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderAdministrationCommandAction")]
    [ExportMetadata("Description", "Shows the Folder Administration Window")]
    public class FolderAdministration : BaseCommand
    {
        public override void Execute()
        {
            if (!CanExecute())
            {
                return;
            }

            AdminFolderWindow adminFolderWindow = new AdminFolderWindow(UIStateInstance.SelectedHierarchyElementItemURI);
            Helper.SetWindowOwner(adminFolderWindow);
            adminFolderWindow.ShowDialog();
        }

        public override bool CanExecute()
        {
            // Visibility rules apply first, then any URI with HasLink set is refused.
            return ShouldBeVisible() && !UIStateInstance.SelectedHierarchyElementItemURI.HasLink;
        }

        public override bool ShouldBeVisible()
        {
            if (UIStateInstance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.Element || UIStateInstance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.Elements || UIStateInstance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.FilteredHierarchy)
            {
                if (IsValidStringFolderItemUri())
                {
                    // For example, level count 1 on an Elements site hides the command, while
                    // level count 1 on FilteredHierarchy passes. A null URI gives null, which is
                    // not equal to 1, and so also passes.
                    if (UIStateInstance?.SelectedHierarchyElementItemURI?.GetLevelCount() != 1 || UIStateInstance?.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.FilteredHierarchy)
                    {
                        if (HierarchyProvider.IsTenantAdmin || HierarchyProvider.IsRootAdmin)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
