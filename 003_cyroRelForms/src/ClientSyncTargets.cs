// The IPC target names the callers send to with IPC.Helper.SendCommandSessionLocal ("sync" = the sync
// client, "client" = the desktop client; see IPCMessageWrapper, FolderSetOffline, ItemBrowse). Lower-case
// member names, because the caller sends ToString() as the target.
namespace cyroRel.Forms;

public enum ClientSyncTargets
{
    sync,
    client
}
