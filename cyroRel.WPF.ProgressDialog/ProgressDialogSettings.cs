using System.Windows;

namespace cyroRel.WPF.ProgressDialog
{
  /// <summary>How ProgressWindow.Start shows the work.</summary>
  public class ProgressDialogSettings
  {
    /// <param name="canCancel">Shows a Cancel button.</param>
    /// <param name="isIndeterminate">The bar runs indeterminate until the work reports a maximum.</param>
    /// <param name="disableMax">Hides the "current / max" counter.</param>
    /// <param name="owner">Owner window (may be null).</param>
    /// <param name="progressText">Title and first status text.</param>
    /// <param name="deferCancelProgress">On cancel, CheckCancellationPending returns true and the work stops itself; otherwise it throws and the work is abandoned at that point.</param>
    /// <param name="showOnlyIfNeeded">The window appears only if the work is still running after a short delay.</param>
    public ProgressDialogSettings(bool canCancel, bool isIndeterminate, bool disableMax, Window owner, string progressText,
      bool deferCancelProgress = false, bool showOnlyIfNeeded = false)
    {
      CanCancel = canCancel;
      IsIndeterminate = isIndeterminate;
      DisableMax = disableMax;
      Owner = owner;
      ProgressText = progressText;
      DeferCancelProgress = deferCancelProgress;
      ShowOnlyIfNeeded = showOnlyIfNeeded;
    }

    public ProgressDialogSettings(bool withCancel = false, Window owner = null, string title = null)
      : this(withCancel, true, false, owner, title, withCancel)
    {
    }

    /// <summary>No cancel, indeterminate start, counter shown.</summary>
    public static ProgressDialogSettings Default(Window owner, string progressText) =>
      new ProgressDialogSettings(false, true, false, owner, progressText);

    public bool CanCancel { get; }
    public bool IsIndeterminate { get; }
    public bool DisableMax { get; }
    public Window Owner { get; }
    public string ProgressText { get; }
    public bool DeferCancelProgress { get; }
    public bool ShowOnlyIfNeeded { get; }
  }

  public class ProgressDialogResult
  {
    internal ProgressDialogResult(bool cancelled, System.Exception error, int errorCount)
    {
      Cancelled = cancelled;
      Error = error;
      ErrorCount = errorCount;
    }

    /// <summary>The user cancelled the work.</summary>
    public bool Cancelled { get; }

    /// <summary>The exception the work ended with (null when it ran through or was cancelled).</summary>
    public System.Exception Error { get; }

    /// <summary>Number of errors the work reported.</summary>
    public int ErrorCount { get; }

    public bool IsSuccess => !Cancelled && Error == null;
  }

  /// <summary>What the work sees of the dialog. Every member may be called from any thread.</summary>
  public interface IProgressDialogContext
  {
    /// <summary>Percent done (0..100).</summary>
    void Report(int percent);

    void Report(int current, int max, string text);

    /// <summary>Also adds an error line; the window then stays open at the end so the user can read it.</summary>
    void Report(int current, int max, string text, string error);

    /// <summary>True once the user cancelled (see ProgressDialogSettings.DeferCancelProgress).</summary>
    bool CheckCancellationPending();
  }
}
