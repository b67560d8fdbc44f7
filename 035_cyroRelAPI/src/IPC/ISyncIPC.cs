namespace cyroRel.API.IPC
{
  /// <summary>
  /// Exchanges messages with the cyroRel Sync tool on the local computer. Callers should check
  /// CheckSyncTool before sending commands.
  /// </summary>
  public interface ISyncIPC
  {
    ///<summary>
    /// Checks whether cyroRel Sync is available on the current computer
    /// </summary>
    bool CheckSyncTool();

    /// <summary>
    /// Reset the iSync timeout
    /// </summary>
    /// <remarks>
    /// iSync clients check periodically for presence of iSync
    /// </remarks>
    void SendSyncAlive();
    
    /// <summary>
    /// Sends commands to iSync through the IPC mechanism
    /// </summary>
    void SendSyncCommand(params string[] data);
  }
}
