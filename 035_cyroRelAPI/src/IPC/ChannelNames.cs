using System;
using System.Diagnostics;
using Nornenia.Unify.Common;

namespace cyroRel.API.IPC
{
  /// <summary>
  /// Channel names
  /// </summary>
  public static class ChannelNames
  {
    /// <summary>
    /// default callback channel prefix
    /// </summary>
    public static string DefaultCallbackChannelPrefix { get { return "callback"; } }

    /// <summary>
    /// local default callback channel
    /// </summary>
    public static string LocalDefaultCallbackChannel
    {
      get
      {
        return MakeLocalSessionName(DefaultCallbackChannelPrefix);
      }
    }

    /// <summary>
    /// synchronization channel
    /// </summary>
    public static string SyncChannelPrefix { get { return "sync"; } }

    /// <summary>
    /// local synchronization channel
    /// </summary>
    public static string LocalSyncCallbackChannel
    {
      get
      {
        return MakeLocalSessionName(SyncChannelPrefix);
      }
    }

    /// <summary>
    /// client callback channel
    /// </summary>
    public static string ClientChannelPrefix { get { return "client"; } }

    /// <summary>
    /// local client callback channel
    /// </summary>
    public static string LocalClientCallbackChannel
    {
      get
      {
        return MakeLocalSessionName(ClientChannelPrefix);
      }
    }

    /// <summary>
    /// alive channel for clients
    /// </summary>
    public static string ClientAliveChannelPrefix { get { return "client_Alive"; } }

    /// <summary>
    /// alive channel for clients
    /// </summary>
    public static string LocalClientAliveCallbackChannel
    {
      get
      {
        return MakeLocalSessionName(ClientAliveChannelPrefix);
      }
    }

    /// <summary>
    /// Appends the Windows session id, for example "sync_2", so processes in the same logon session
    /// share a channel and other sessions stay apart.
    /// </summary>
    public static string MakeLocalSessionName(string namePrefix)
    {
      int id = 0;
      try
      {
        // If the session id cannot be read, the error is logged and 0 is used, which makes the
        // name match session 0.
        id = Process.GetCurrentProcess().SessionId;
      }
      catch(Exception ex)
      {
        _log.Exception(ex);
      }
      return string.Format("{0}_{1}", namePrefix, id);
    }

    /// <summary>
    /// Names the channel per domain and user instead of per session, so the same user shares it
    /// across all of their sessions.
    /// </summary>
    public static string MakeUserSessionName(string namePrefix)
    {
      return $"{namePrefix}_{Environment.UserDomainName}_{Environment.UserName}";
    }
    static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(ChannelNames));
  }
}
