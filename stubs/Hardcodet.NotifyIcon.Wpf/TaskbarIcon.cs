// Stand-in for Hardcodet.Wpf.TaskbarNotification.TaskbarIcon (Hardcodet.NotifyIcon.Wpf, not served
// by any registry here): a WPF element (usable as a XAML resource) that owns a system tray icon.
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Markup;
using Forms = System.Windows.Forms;

[assembly: XmlnsDefinition("http://www.hardcodet.net/taskbar", "Hardcodet.Wpf.TaskbarNotification")]
[assembly: XmlnsPrefix("http://www.hardcodet.net/taskbar", "tb")]

namespace Hardcodet.Wpf.TaskbarNotification
{
  public enum BalloonIcon
  {
    None,
    Info,
    Warning,
    Error
  }

  public class TaskbarIcon : FrameworkElement, IDisposable
  {
    public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register(
      nameof(ToolTipText), typeof(string), typeof(TaskbarIcon), new FrameworkPropertyMetadata(string.Empty, (d, e) => ((TaskbarIcon)d).UpdateToolTip()));

    private readonly Forms.NotifyIcon _notifyIcon = new Forms.NotifyIcon();
    private bool _disposed;

    public TaskbarIcon()
    {
      _notifyIcon.MouseClick += (s, e) =>
      {
        // The context menu of the element opens on a right click.
        if (e.Button == Forms.MouseButtons.Right && ContextMenu != null)
        {
          ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
          ContextMenu.IsOpen = true;
        }
      };
      _notifyIcon.MouseDoubleClick += (s, e) => TrayMouseDoubleClick?.Invoke(this, EventArgs.Empty);
      IsVisibleChanged += (s, e) => { if (!_disposed) _notifyIcon.Visible = Icon != null && Visibility == Visibility.Visible; };
    }

    /// <summary>Raised when the tray icon is double-clicked.</summary>
    public event EventHandler TrayMouseDoubleClick;

    /// <summary>The icon shown in the tray; the tray icon is visible while an icon is set.</summary>
    public Icon Icon
    {
      get => _notifyIcon.Icon;
      set
      {
        if (_disposed) throw new ObjectDisposedException(nameof(TaskbarIcon));
        _notifyIcon.Icon = value;
        _notifyIcon.Visible = value != null && Visibility == Visibility.Visible;
      }
    }

    public string ToolTipText
    {
      get => (string)GetValue(ToolTipTextProperty);
      set => SetValue(ToolTipTextProperty, value);
    }

    public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
    {
      if (_disposed) throw new ObjectDisposedException(nameof(TaskbarIcon));
      var icon = symbol switch
      {
        BalloonIcon.Info => Forms.ToolTipIcon.Info,
        BalloonIcon.Warning => Forms.ToolTipIcon.Warning,
        BalloonIcon.Error => Forms.ToolTipIcon.Error,
        _ => Forms.ToolTipIcon.None
      };
      _notifyIcon.ShowBalloonTip(5000, title ?? string.Empty, message ?? string.Empty, icon);
    }

    private void UpdateToolTip()
    {
      var text = ToolTipText ?? string.Empty;
      // The tray tooltip takes at most 127 characters.
      _notifyIcon.Text = text.Length > 127 ? text.Substring(0, 127) : text;
    }

    public void Dispose()
    {
      if (_disposed) return;
      _disposed = true;
      _notifyIcon.Visible = false;
      _notifyIcon.Dispose();
      GC.SuppressFinalize(this);
    }
  }
}
