/*
 * Forwards the three refresh and update callbacks of the synchronous IPC API to the Worker given
 * at construction. The constructor rejects null, so each override can call the worker directly
 * without a check.
 */
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Shell.Common;
using cyroRel.Shell.Common.IPCProcessing;
using Serilog;
using System;

namespace cyroRel.Shell
{
  public class RealShellApiServer : SyncIPCApi
  {
    #region Properties
    Worker Instance { get; }
    #endregion Properties

    public RealShellApiServer(Worker instance) : base()
    {
      Instance = (instance == null) ? throw new ArgumentNullException(nameof(instance)) : instance;
    }

    protected override void RefreshRootAndExplorer()
    {
      Instance.RefreshRootAndExplorer();
    }

    protected override void RefreshShell(string remoteFile)
    {
      Instance.RefreshShell(remoteFile);
    }

    protected override void NotifyUpdated(string mirrorPath)
    {
      Instance.NotifyUpdated(mirrorPath);
    }
  }
}
