using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using cyroRel.Common.WPF.CommonServices;
using Nornenia.Security;
using Serilog;

namespace cyroRel.Forms
{
  /// <summary>
  /// Shared UI helpers of the client (used by 003, 016, 049 and 060). The members that need
  /// cyroRel.API or the 004 helper are in Helper.Api.cs.
  /// </summary>
  public static partial class Helper
  {
    private static readonly ILogger _log = Log.ForContext(typeof(Helper));

    private static Dispatcher _currentDispatcher;

    /// <summary>
    /// The UI dispatcher of the host (set by InitializeCommonService). Without one, the WPF
    /// application's dispatcher is used; with neither (e.g. inside Outlook before the pane is
    /// created) it is null, so callers write Helper.CurrentDispatcher?.Invoke(...).
    /// </summary>
    public static Dispatcher CurrentDispatcher
    {
      get => _currentDispatcher ?? System.Windows.Application.Current?.Dispatcher;
      private set => _currentDispatcher = value;
    }

    /// <summary>
    /// Gives the window an owner so it opens in front of the client: the WPF main window of the
    /// host (016), or, when the host is not a WPF application (Outlook), the main window handle of
    /// this process. A window is never made its own owner.
    /// </summary>
    public static void SetWindowOwner(this Window window)
    {
      if (window == null)
        return;
      try
      {
        var main = System.Windows.Application.Current?.MainWindow;
        if (main != null && !ReferenceEquals(main, window) && main.IsLoaded)
        {
          window.Owner = main;
          return;
        }
        var handle = Process.GetCurrentProcess().MainWindowHandle;
        if (handle != IntPtr.Zero)
        {
          var wih = new WindowInteropHelper(window);
          if (wih.Handle != handle)
            wih.Owner = handle;
        }
      }
      catch (Exception ex)
      {
        _log.Warning(ex, "SetWindowOwner failed for {WindowType}", window.GetType());
      }
    }

    /// <summary>
    /// For modeless windows (opened with Show): the window closes together with the host's main
    /// window, and the main window gets the focus back when the window closes.
    /// </summary>
    public static void SetWindowCloseHandler(this Window window)
    {
      if (window == null)
        return;
      var main = System.Windows.Application.Current?.MainWindow;
      if (main == null || ReferenceEquals(main, window))
        return;

      EventHandler mainClosed = null;
      mainClosed = (s, e) =>
      {
        main.Closed -= mainClosed;
        try { window.Close(); }
        catch (InvalidOperationException ex) { _log.Debug(ex, "window already closing"); }
      };
      main.Closed += mainClosed;
      window.Closed += (s, e) =>
      {
        main.Closed -= mainClosed;
        if (main.IsVisible)
          main.Activate();
      };
    }

    /// <summary>True when the window was opened with ShowDialog.</summary>
    public static bool IsWindowModal(Window window)
    {
      if (window == null)
        return false;
      var field = typeof(Window).GetField("_showingAsDialog", BindingFlags.Instance | BindingFlags.NonPublic);
      return field != null && (bool)field.GetValue(window);
    }

    public static void ShowMessageBoxNoRight(FolderRights folderRight) => CommonService.MessageBoxHelper.ShowNoRightUI(null, folderRight);

    public static void ShowMessageBoxNoRight(DocumentRights documentRight) => CommonService.MessageBoxHelper.ShowNoRightUI(null, documentRight);

    public static void ShowMessageBoxFailure(string message) => CommonService.MessageBoxHelper.ShowFailureUI(message);

    public static void ShowMessageBoxWarningOK(string message) => CommonService.MessageBoxHelper.ShowWarningUI(message);

    /// <summary>Asks with OK/Cancel; true when OK was chosen.</summary>
    public static bool ShowMessageBoxOkCancel(string title, string question)
    {
      Func<bool> ask = () =>
      {
        var owner = CommonService.HasWindowHelper ? CommonService.WindowHelper.GetDefaultWindowOwner() : null;
        var result = owner != null
          ? MessageBox.Show(owner, question, title, MessageBoxButton.OKCancel, MessageBoxImage.Question)
          : MessageBox.Show(question, title, MessageBoxButton.OKCancel, MessageBoxImage.Question);
        return result == MessageBoxResult.OK;
      };
      var d = CurrentDispatcher;
      return d == null || d.CheckAccess() ? ask() : d.Invoke(ask);
    }

    #region native message boxes
    private delegate bool EnumThreadWndProc(IntPtr hWnd, IntPtr lParam);

    [DllImport("user32.dll")]
    private static extern bool EnumThreadWindows(int dwThreadId, EnumThreadWndProc lpfn, IntPtr lParam);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

    [DllImport("user32.dll")]
    private static extern bool IsWindowVisible(IntPtr hWnd);

    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    private const int WM_CLOSE = 0x0010;

    /// <summary>
    /// Closes the visible message boxes (window class "#32770") of this process; true when at
    /// least one was closed. The Outlook add-in uses it to dismiss a prompt raised while it closes
    /// an inspector.
    /// </summary>
    public static bool FindAndCloseMessageBoxes()
    {
      bool closed = false;
      foreach (ProcessThread thread in Process.GetCurrentProcess().Threads)
      {
        EnumThreadWindows(thread.Id, (hWnd, lParam) =>
        {
          var cls = new StringBuilder(256);
          GetClassName(hWnd, cls, cls.Capacity);
          if (cls.ToString() == "#32770" && IsWindowVisible(hWnd))
          {
            SendMessage(hWnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            closed = true;
          }
          return true;
        }, IntPtr.Zero);
      }
      return closed;
    }
    #endregion

    #region visual tree
    /// <summary>All descendants of type T (in the visual tree) whose Name is childName, or all of
    /// type T when childName is empty.</summary>
    public static List<T> FindChild<T>(DependencyObject parent, string childName) where T : FrameworkElement
    {
      var found = new List<T>();
      if (parent == null)
        return found;
      int count = VisualTreeHelper.GetChildrenCount(parent);
      for (int i = 0; i < count; i++)
      {
        var child = VisualTreeHelper.GetChild(parent, i);
        if (child is T t && (string.IsNullOrEmpty(childName) || t.Name == childName))
          found.Add(t);
        found.AddRange(FindChild<T>(child, childName));
      }
      return found;
    }

    /// <summary>The nearest ancestor of type T (the element itself counts), or null.</summary>
    public static T FindAnchestor<T>(DependencyObject current) where T : DependencyObject
    {
      while (current != null)
      {
        if (current is T t)
          return t;
        current = current is Visual || current is System.Windows.Media.Media3D.Visual3D
          ? VisualTreeHelper.GetParent(current)
          : LogicalTreeHelper.GetParent(current);
      }
      return null;
    }

    /// <summary>The first ScrollViewer in the element's visual tree (the element itself counts).</summary>
    public static DependencyObject GetScrollViewer(DependencyObject o)
    {
      if (o == null)
        return null;
      if (o is ScrollViewer)
        return o;
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(o); i++)
      {
        var result = GetScrollViewer(VisualTreeHelper.GetChild(o, i));
        if (result != null)
          return result;
      }
      return null;
    }
    #endregion

    /// <summary>
    /// The name of an enum value qualified with its enum type ("Type_Value"), so the context menu
    /// identifiers of different grids and trees never collide. The same form names the admin
    /// resources (Localization "Admin_Tab_Menus_" + identifier).
    /// </summary>
    public static string ToLongString(this Enum value) => value == null ? null : value.GetType().Name + "_" + value;

    /// <summary>
    /// Builds a small RTF document (for Outlook task and appointment bodies): text lines, with the
    /// URLs in them (http, https, mailto, cyroRel links) turned into hyperlinks.
    /// </summary>
    public class RTFFormatter
    {
      private static readonly Regex UrlRegex = new Regex(@"\b(?:https?://|mailto:|cyroRel:)[^\s<>""]+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private readonly StringBuilder _body = new StringBuilder();

      public void AddText(string text) => _body.Append(Escape(text));

      public void AddLinkedText(string text)
      {
        if (string.IsNullOrEmpty(text))
          return;
        int pos = 0;
        foreach (Match m in UrlRegex.Matches(text))
        {
          _body.Append(Escape(text.Substring(pos, m.Index - pos)));
          _body.Append(@"{\field{\*\fldinst{HYPERLINK """).Append(Escape(m.Value)).Append(@"""}}{\fldrslt{\ul\cf1 ").Append(Escape(m.Value)).Append("}}}");
          pos = m.Index + m.Length;
        }
        _body.Append(Escape(text.Substring(pos)));
      }

      /// <summary>The RTF document as bytes (ASCII; non-ASCII characters are \u escapes).</summary>
      public byte[] GetRTF()
      {
        var doc = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Calibri;}}{\colortbl ;\red0\green0\blue255;}\f0\fs22 " + _body + "}";
        return Encoding.ASCII.GetBytes(doc);
      }

      private static string Escape(string s)
      {
        var sb = new StringBuilder(s.Length);
        foreach (char c in s)
        {
          switch (c)
          {
            case '\\': sb.Append(@"\\"); break;
            case '{': sb.Append(@"\{"); break;
            case '}': sb.Append(@"\}"); break;
            case '\r': break;
            case '\n': sb.Append(@"\par "); break;
            default:
              if (c > 127) sb.Append(@"\u").Append((short)c).Append('?');
              else sb.Append(c);
              break;
          }
        }
        return sb.ToString();
      }
    }

    /// <summary>
    /// The one instance behind ViewModelBase.DebugUIManager (debug-only UI state shared by the
    /// view models).
    /// </summary>
    public class DebugUIManager
    {
      public static DebugUIManager Instance { get; } = new DebugUIManager();

      private DebugUIManager() { }
    }
  }
}
