/*
 * Runs caller work on a thread-pool thread while a modal WPF window shows its progress, then
 * returns how the work ended. Start builds the window, starts Run and may wait briefly. It then
 * blocks in ShowDialog until OnFinished closes the window or the user closes it after errors. The
 * work reaches the window only through the IProgressDialogContext members, which post UI changes
 * to the window's dispatcher. Cancelling sets a flag that the work reads through
 * CheckCancellationPending.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.WPF.ProgressDialog
{
  /// <summary>
  /// Modal window that runs an action on a background thread and shows what it reports.
  /// </summary>
  public class ProgressWindow : Window, IProgressDialogContext
  {
    /// <summary>
    /// With ShowOnlyIfNeeded set, work that ends within this time never shows the window.
    /// </summary>
    private static readonly TimeSpan ShowOnlyIfNeededDelay = TimeSpan.FromMilliseconds(500);

    private readonly ProgressDialogSettings _settings;
    private readonly TextBlock _text = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 6) };
    private readonly TextBlock _counter = new TextBlock { Margin = new Thickness(0, 6, 0, 0) };
    private readonly ProgressBar _bar = new ProgressBar { Height = 18 };
    private readonly ObservableCollection<string> _errors = new ObservableCollection<string>();
    private readonly Button _button = new Button { MinWidth = 80, Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
    /// <summary>
    /// Set on the UI thread and read by the worker; _finished goes the other way, so both are
    /// volatile.
    /// </summary>
    private volatile bool _cancellationPending;
    private volatile bool _finished;
    private int _errorCount;

    private ProgressWindow(ProgressDialogSettings settings)
    {
      _settings = settings;
      Title = settings.ProgressText ?? string.Empty;
      Width = 420;
      SizeToContent = SizeToContent.Height;
      ResizeMode = ResizeMode.NoResize;
      WindowStartupLocation = settings.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
      // WPF rejects an owner window that has not been shown, so an unloaded owner is left out.
      if (settings.Owner != null && settings.Owner.IsLoaded) Owner = settings.Owner;

      _text.Text = settings.ProgressText ?? string.Empty;
      _bar.IsIndeterminate = settings.IsIndeterminate;
      _counter.Visibility = settings.DisableMax ? Visibility.Collapsed : Visibility.Visible;
      _button.Content = "Cancel";
      _button.Visibility = settings.CanCancel ? Visibility.Visible : Visibility.Collapsed;
      // The same button means Cancel while the work runs and Close once OnFinished has kept the
      // window open for errors.
      _button.Click += (s, e) =>
      {
        if (_finished) Close();
        else _cancellationPending = true;
      };
      var errors = new ListBox { ItemsSource = _errors, MaxHeight = 160, Margin = new Thickness(0, 6, 0, 0), Visibility = Visibility.Collapsed };
      _errors.CollectionChanged += (s, e) => errors.Visibility = Visibility.Visible;

      var panel = new StackPanel { Margin = new Thickness(12) };
      panel.Children.Add(_text);
      panel.Children.Add(_bar);
      panel.Children.Add(_counter);
      panel.Children.Add(errors);
      panel.Children.Add(_button);
      Content = panel;
    }

    /// <summary>
    /// Runs the action and blocks (with a modal window) until it ends. Exceptions of the action
    /// end up in the result, they are not rethrown.
    /// </summary>
    public static ProgressDialogResult Start(Action<IProgressDialogContext> action, ProgressDialogSettings settings)
    {
      if (action == null) throw new ArgumentNullException(nameof(action));
      settings ??= ProgressDialogSettings.Default(null, null);
      var window = new ProgressWindow(settings);
      // The window belongs to the calling thread, so that thread's dispatcher is where OnUi sends
      // every UI change.
      var task = Task.Run(() => window.Run(action));

      // Shown only if the work takes long enough (or always).
      if (!settings.ShowOnlyIfNeeded || !task.Wait(ShowOnlyIfNeededDelay))
      {
        // OnFinished is queued after the work ends, behind any updates the work posted earlier, so
        // the error list it checks is complete.
        task.ContinueWith(t => window.Dispatcher.BeginInvoke(new Action(window.OnFinished)));
        window.ShowDialog();
      }

      // Run catches every exception, so this only hands back the result. Without a window it
      // returns as soon as the work is done.
      return task.GetAwaiter().GetResult();
    }

    private ProgressDialogResult Run(Action<IProgressDialogContext> action)
    {
      try
      {
        action(this);
        return new ProgressDialogResult(_cancellationPending, null, _errorCount);
      }
      catch (ProgressDialogCancellationException)
      {
        return new ProgressDialogResult(true, null, _errorCount);
      }
      catch (Exception e)
      {
        // The failing exception counts as an error and is listed, so OnFinished keeps the window
        // open unless the user cancelled.
        Interlocked.Increment(ref _errorCount);
        OnUi(() => _errors.Add(e.Message));
        return new ProgressDialogResult(_cancellationPending, e, _errorCount);
      }
      finally
      {
        // Set before the continuation runs, so OnFinished, the button and OnClosing all see the
        // work as ended.
        _finished = true;
      }
    }

    private void OnFinished()
    {
      // With errors the window stays open so they can be read.
      if (_errors.Count == 0 || _cancellationPending)
      {
        Close();
        return;
      }
      // There are errors and no cancel: the bar stops animating and the button becomes Close,
      // leaving the user to end the dialog.
      _bar.IsIndeterminate = false;
      _button.Content = "Close";
      _button.Visibility = Visibility.Visible;
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      // Closing while the work runs is a cancel request (when cancelling is allowed).
      if (!_finished)
      {
        // Refusing the close keeps ShowDialog blocking until OnFinished closes the window after
        // the work ends.
        e.Cancel = true;
        if (_settings.CanCancel) _cancellationPending = true;
      }
      base.OnClosing(e);
    }

    public void Report(int percent) => Report(percent, 100, null, null);

    public void Report(int current, int max, string text) => Report(current, max, text, null);

    public void Report(int current, int max, string text, string error)
    {
      if (!string.IsNullOrEmpty(error)) Interlocked.Increment(ref _errorCount);
      OnUi(() =>
      {
        // A max of zero or less leaves the bar and counter unchanged. For example, Report(150,
        // 100, ...) sets the bar to 100 but shows "150 / 100".
        if (max > 0)
        {
          _bar.IsIndeterminate = false;
          _bar.Maximum = max;
          _bar.Value = Math.Max(0, Math.Min(current, max));
          _counter.Text = $"{current} / {max}";
        }
        if (!string.IsNullOrEmpty(text)) _text.Text = text;
        if (!string.IsNullOrEmpty(error)) _errors.Add(error);
      });
    }

    public bool CheckCancellationPending()
    {
      if (!_cancellationPending) return false;
      // Without deferral, the private exception unwinds the work and Run turns it into a cancelled
      // result.
      if (!_settings.DeferCancelProgress) throw new ProgressDialogCancellationException();
      return true;
    }

    private void OnUi(Action action)
    {
      // BeginInvoke queues the change without waiting, so the worker never stalls on a UI thread
      // that may itself be blocked in task.Wait.
      if (Dispatcher.CheckAccess()) action();
      else Dispatcher.BeginInvoke(action);
    }

    /// <summary>Ends the work at the point where it checks for cancellation.</summary>
    private class ProgressDialogCancellationException : Exception
    {
      public ProgressDialogCancellationException() : base("The progress dialog was cancelled.") { }
    }
  }
}
