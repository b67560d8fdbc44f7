namespace Nornenia.Unify.Common
{
    /// <summary>
    /// The numbers follow declaration order; peers that exchange these as numbers need the same
    /// order, so append only.
    /// </summary>
    public enum IPCMessageCommands
    {
        Undefined,
        Properties,
        Preview,
        FollowUp,
        Archive,
        MarkSynced,
        CommandAction,
        EmailLink,
        BrowseItem,
        DocHistory,
        RefreshOffline,
        OpenOfflineMail,
        WhoIsAlive,
        IsAlive,
        Search,
        BrowseWF,
        Edit,
        Login,
        Logout,
        Sync_RefreshShell,
        Sync_RefreshRootAndExplorer,
        Sync_NotifyUpdated,
        // appended: members the other parts use (append only, the numbers follow the order)
        CheckFilesAreOffline,
        Connect,
        SendString
    }
}
