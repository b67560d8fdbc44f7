/*
 * Provides the shell and sync listener channel names, each rebuilt through
 * ChannelNames.MakeUserSessionName on every read because both are expression-bodied properties.
 */
using cyroRel.API.IPC;
using Nornenia.Unify.Common;

namespace cyroRel.Shell.Common.IPCProcessing
{
    public static class IPCApiConstants
    {
        public static string ShellListenerChannel => ChannelNames.MakeUserSessionName($"shell-api-shell");
        public static string SyncListenerChannel => ChannelNames.MakeUserSessionName($"shell-api-sync");
    }
}
