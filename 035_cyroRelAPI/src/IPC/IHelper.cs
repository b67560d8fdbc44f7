using Nornenia.Unify.Common;

namespace cyroRel.API.IPC
{
  /// <summary>
  /// Sends IPC messages only to a sync session that is running locally.
  /// </summary>
  public interface IHelper
  {
    /// <summary>
    /// Handles ipc commands from ipc. Checks whether the user is registered in AliveList, 
    /// if it's not then function sends empty alive commands to the ipc.
    /// </summary>
    bool SendCommandSessionLocal(IPCMessage message, string channelPrefix = "sync");

  }
}
