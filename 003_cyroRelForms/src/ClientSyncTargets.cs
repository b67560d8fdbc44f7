namespace cyroRel.Forms;

/// <summary>
/// The IPC target names IPC.Helper.SendCommandSessionLocal sends to: "sync" is the sync client, "client" the desktop
/// client. The member names are lower-case because the caller sends ToString() as the target.
/// </summary>
public enum ClientSyncTargets
{
    sync,
    client
}
