// Stand-in for Microsoft.WindowsAPICodePack.ApplicationServices (Windows API Code Pack, not served
// by any registry here): registers the process with Windows Error Reporting for restart and
// recovery through kernel32.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.WindowsAPICodePack.ApplicationServices
{
  [Flags]
  public enum RestartRestrictions
  {
    None = 0,
    NotOnCrash = 1,
    NotOnHang = 2,
    NotOnPatch = 4,
    NotOnReboot = 8
  }

  public class RestartSettings
  {
    public RestartSettings(string command, RestartRestrictions restrictions)
    {
      Command = command;
      Restrictions = restrictions;
    }

    /// <summary>Command line passed to the restarted process.</summary>
    public string Command { get; }

    public RestartRestrictions Restrictions { get; }
  }

  public delegate int RecoveryCallback(object state);

  public class RecoveryData
  {
    public RecoveryData(RecoveryCallback callback, object state)
    {
      Callback = callback;
      State = state;
    }

    public RecoveryCallback Callback { get; set; }

    public object State { get; set; }

    public void Invoke() => Callback?.Invoke(State);
  }

  public class RecoverySettings
  {
    public RecoverySettings(RecoveryData data, uint interval)
    {
      RecoveryData = data;
      PingInterval = interval;
    }

    public RecoveryData RecoveryData { get; }

    /// <summary>Milliseconds between the pings the recovery callback must send (0: the system default).</summary>
    public uint PingInterval { get; }
  }

  public class ApplicationRecoveryException : Exception
  {
    public ApplicationRecoveryException(string message, int hresult) : base(message)
    {
      HResult = hresult;
    }
  }

  public static class ApplicationRestartRecoveryManager
  {
    private const int S_OK = 0;
    private static RecoverySettings _recoverySettings;
    private static NativeRecoveryCallback _nativeCallback;

    [UnmanagedFunctionPointer(CallingConvention.Winapi)]
    private delegate int NativeRecoveryCallback(IntPtr parameter);

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegisterApplicationRestart")]
    private static extern int NativeRegisterApplicationRestart(string commandLineArgs, RestartRestrictions flags);

    [DllImport("kernel32.dll", EntryPoint = "RegisterApplicationRecoveryCallback")]
    private static extern int NativeRegisterApplicationRecoveryCallback(NativeRecoveryCallback callback, IntPtr parameter, uint pingInterval, uint flags);


    [DllImport("kernel32.dll", EntryPoint = "ApplicationRecoveryFinished")]
    private static extern void NativeApplicationRecoveryFinished([MarshalAs(UnmanagedType.Bool)] bool success);

    [DllImport("kernel32.dll", EntryPoint = "ApplicationRecoveryInProgress")]
    private static extern int NativeApplicationRecoveryInProgress([MarshalAs(UnmanagedType.Bool)] out bool canceled);

    /// <summary>Asks Windows to restart the application with settings.Command after a crash or hang.</summary>
    public static void RegisterForApplicationRestart(RestartSettings settings)
    {
      if (settings == null) throw new ArgumentNullException(nameof(settings));
      var hr = NativeRegisterApplicationRestart(settings.Command, settings.Restrictions);
      if (hr != S_OK) throw new ApplicationRecoveryException("Application restart registration failed.", hr);
    }

    /// <summary>Registers the callback Windows calls to save data before the process is ended after a failure.</summary>
    public static void RegisterForApplicationRecovery(RecoverySettings settings)
    {
      if (settings == null) throw new ArgumentNullException(nameof(settings));
      _recoverySettings = settings;
      _nativeCallback = parameter =>
      {
        _recoverySettings?.RecoveryData?.Invoke();
        return 0;
      };
      var hr = NativeRegisterApplicationRecoveryCallback(_nativeCallback, IntPtr.Zero, settings.PingInterval, 0);
      if (hr != S_OK) throw new ApplicationRecoveryException("Application recovery registration failed.", hr);
    }

    /// <summary>Tells Windows the recovery callback is done (success: data was saved).</summary>
    public static void ApplicationRecoveryFinished(bool success) => NativeApplicationRecoveryFinished(success);

    /// <summary>Pings Windows during recovery; true when the user cancelled the recovery.</summary>
    public static bool ApplicationRecoveryInProgress()
    {
      var hr = NativeApplicationRecoveryInProgress(out var canceled);
      if (hr != S_OK) throw new ApplicationRecoveryException("This method must be called from the registered callback method.", hr);
      return canceled;
    }
  }
}
