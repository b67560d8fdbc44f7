using Nornenia.Unify.Common;
using System;
using XDMessaging.Entities.Listeners;

namespace cyroRel.API.IPC
{
  /// <summary>
  /// Sends IPC commands and listens for messages. Implementations hold listeners, so callers must
  /// dispose them.
  /// </summary>
  public interface IHelperEx : IDisposable
  {
    /// <summary>
    /// Resend the request about the necessity of refreshing items that are in the itemUris list.
    /// </summary>
    /// <remarks>
    /// The method is similar to ClassificationProvider.SendExecOnDownload(), but unlike
    /// this, we solve the problem with the sync service (screen)
    /// </remarks>
    bool SendCommandWithoutCheck(IPCMessageCommands cmd, string itemUri = null, string channelPrefix = null, string[] data = null, string[] itemUris = null);

    /// <summary>
    /// Raised for each message received on a channel that was registered through
    /// ListenerRegisterChannel.
    /// </summary>
    event XDMessageHandler ListenerMessageReceived;

    /// <summary>
    /// Subscribes the listener to the named channel. Messages only arrive on channels that were
    /// registered first.
    /// </summary>
    void ListenerRegisterChannel(string channelName);
  }
}
