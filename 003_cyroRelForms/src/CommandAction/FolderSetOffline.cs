/*
 * Marks the selected folder for offline availability by adding it to the client settings'
 * OfflineItems, saving the settings and asking the local sync session to refresh. Execute runs the
 * async updateAndPersistOfflineItems synchronously. That method reloads the settings first and
 * adds the item only when no entry with the same URI exists. Only after that are the settings
 * saved and the IPC RefreshOffline command sent. CanExecute, which also drives visibility, accepts
 * Templates, DocumentsManagement and Archive folders outside shared-files sites and special roots,
 * and any non-null URI on CyroRel sites. In both cases it does so only while isAlreadySet finds no
 * matching entry.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.IPC;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using cyroRel.Resources;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderSetOfflineCommandAction")]
    [ExportMetadata("Description", "Sets offline availability for a folder.")]
    public class FolderSetOffline : BaseCommandWithArgument
    {
        public override void Execute(object argument)
        {
            if (!CanExecute(argument)) {
                return;
            }
            AsyncHelpers.RunSync(() => updateAndPersistOfflineItems(argument));
        }

        private async Task updateAndPersistOfflineItems(object argument)
        {
            // The settings are reloaded before they are changed, so the new entry goes onto the
            // current list in HierarchyProvider.ClientSettings; a failed load stops with a
            // message.
            var clientSettingsRequest = await HierarchyProvider.Setting_GetClientSettingsAsync()
                .WasFailed();

            if (clientSettingsRequest) {
                CommonService.MessageBoxHelper.ShowFailure(Localization.ClientSettings_FailedLoading);
                return;
            }

            // updateOfflineItems changes that shared ClientSettings object in place, and that same
            // instance is then saved.
            var shouldPersist = updateOfflineItems(argument, HierarchyProvider.ClientSettings.ClientSettings);
            if (shouldPersist) {
                var exception = await HierarchyProvider
                    .Setting_SetClientSettingsAsync(HierarchyProvider.ClientSettings.ClientSettings)
                    .GetException();

                if (exception != null) {
                    CommonService.MessageBoxHelper.ShowFailure(Localization.ClientSettings_FailedSaving);
                    return;
                }

                // The refresh is sent only after a successful save, and the IPC helper is disposed
                // right after this single message.
                using (var ipc = new cyroRel.API.IPC.Helper()) {
                    ipc.SendCommandSessionLocal(IPCMessageCommands.RefreshOffline, null, "sync");
                }
            }
        }

        private bool updateOfflineItems(object argument, ClientSettings clientSettings) {
            var selected = SelectedHierarchyElementStringItemUri(argument);

            // A missing list is created and the item is then added; an existing list that already
            // holds an equal URI returns false, so nothing is saved or sent.
            if (clientSettings.OfflineItems == null)
                clientSettings.OfflineItems = new();

            else if (clientSettings.OfflineItems.FirstOrDefault(o => o.ItemUri.Equals(selected)) != null)
                return false;

            // Each new entry gets a fresh GUID as its ID.
            clientSettings.OfflineItems.Add(new OfflineItem{ ID = System.Guid.NewGuid(), ItemUri = selected});
            return true;
        }

        public override bool CanExecute(object argument)
        {
            var siteType = SelectedHierarchySiteType(argument);
            if (siteType is HierarchySiteType.Templates or HierarchySiteType.DocumentsManagement or HierarchySiteType.Archive)
            {
                var element = SelectedHierarchyElement(argument);
                var selected = SelectedHierarchyElementStringItemUri(argument);
                // Both the bare shared-folder prefix and any URI starting with it are rejected,
                // along with the special roots and shared-files sites.
                if (selected == null || selected.Equals("shareddocuments")
                    || selected.Equals("favorites")
                    || selected.Equals("favoritesearches")
                    || selected.Equals("nornenia-item://hierarchy=0@sf=")
                    || selected.StartsWith("nornenia-item://hierarchy=0@sf=")
                    || HierarchyProvider.HasSiteItemSync(HierarchySiteType.SharedFiles, selected)
                    || element?.Item == null) 
                    {
                        return false;
                    }

                // For these sites the result comes from isAlreadySet, which is true when no
                // offline entry matches; for example, a null or empty OfflineItems list gives
                // true.
                return isAlreadySet(argument);
            }

            else if (siteType == HierarchySiteType.CyroRel) {
                var selected = SelectedHierarchyElementStringItemUri(argument);
                if (selected == null ) 
                    return false;

                return isAlreadySet(argument);
            }

            return false;
        }

        private bool isAlreadySet(object argument) 
        {
            var selected = SelectedHierarchyElementStringItemUri(argument);

            // The comparison ignores case, so URIs that differ only in letter case count as the
            // same entry.
            return HierarchyProvider.ClientSettings.ClientSettings.OfflineItems == null ||
                HierarchyProvider.ClientSettings.ClientSettings.OfflineItems.FirstOrDefault(
                    i => i.ItemUri.Equals(selected, System.StringComparison.InvariantCultureIgnoreCase)) == null;
        }

        public override bool ShouldBeVisible(object argument)
        {
            // Visibility equals executability, so the entry disappears once the folder is already
            // marked offline.
            return CanExecute(argument);
        }
    }
}
