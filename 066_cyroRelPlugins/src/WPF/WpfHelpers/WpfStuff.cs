/*
 * Static WPF helpers for walking visual and logical trees, restyling a named border, working with
 * observable collections, detecting a WPF host and reporting errors. All Error overloads route
 * through ErrorI. ErrorI always logs, and it shows a message box only when IsWpf reports a UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using cyroRel.Resources;
using log4net;
using static Nornenia.Unify.Common.Extensions;

namespace cyroRel.Plugins.WPF.WpfHelpers;

public static class WpfStuff
{
    private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

    /// <summary>
    ///     Try to find a parent of type T by walking the visual tree.
    /// </summary>
    /// <typeparam name="T">Return type</typeparam>
    /// <param name="element">UIElement to start search</param>
    /// <returns>The parent element</returns>
    public static T FindVisualParent<T>(UIElement element) where T : UIElement
    {
        for (var parent = element; parent != null; parent = VisualTreeHelper.GetParent(parent) as UIElement)
            if (parent is T parent1)
                return parent1;

        return null;
    }

    /// <summary>
    /// Depth-first search: each child is tested before its own subtree is searched, and the first
    /// match wins. Returns null when nothing in the subtree matches.
    /// </summary>
    public static T FindVisualChild<T>(DependencyObject parent) where T : Visual
    {
        T childOfChild = null;
        for (int i = 0, count = VisualTreeHelper.GetChildrenCount(parent); i < count; i++)
        {
            Visual child = (Visual)VisualTreeHelper.GetChild(parent, i);
            childOfChild = child as T;
            if (childOfChild == null) childOfChild = FindVisualChild<T>(child);
            if (childOfChild != null) break;
        }

        return childOfChild;
    }

    /// <summary>
    /// Yields lazily in pre-order, starting with obj itself if it is a T. A null obj yields
    /// nothing.
    /// </summary>
    public static IEnumerable<T> FindLogicalChildren<T>(DependencyObject obj) where T : DependencyObject
    {
        if (obj != null)
        {
            if (obj is T)
                yield return obj as T;

            foreach (var child in LogicalTreeHelper.GetChildren(obj).OfType<DependencyObject>())
            {
                foreach (var c in FindLogicalChildren<T>(child))
                    yield return c;
            }
        }
    }

    /// <summary>
    /// Each call adds one more Loaded handler. On every load, the named descendant, if it is a
    /// Border, gets square corners and the system active border brush.
    /// </summary>
    public static void SetIGBorderStyle(this System.Windows.Controls.Control ctl, string borderName = "BgBorder")
    {
        ctl.Loaded += (s, e) =>
        {
            var border = Infragistics.Windows.Utilities.GetDescendantFromName(ctl, borderName) as Border;
            if (border != null)
            {
                border.CornerRadius = new CornerRadius(0);
                border.BorderBrush = SystemColors.ActiveBorderBrush;
            }
        };
    }

    /// <summary>
    /// Replaces the contents in place, so bindings to oldData stay attached and receive Reset and
    /// Add notifications.
    /// </summary>
    public static void Refill(this ObservableCollection<object> oldData, ObservableCollection<object> newData)
    {
        oldData.Clear();
        foreach (var a in newData) oldData.Add(a);
    }

    /// <summary>
    /// Returns null unless orig really is an ObservableCollection&lt;object&gt;. An
    /// ObservableCollection&lt;string&gt;, for example, yields null.
    /// </summary>
    public static ObservableCollection<object> AsObservable(this IEnumerable orig)
    {
        return orig as ObservableCollection<object>;
    }


    public static bool IsWpf()
    {
        // True when a WPF Application exists or when the current process name matches the literal,
        // compared case-insensitively.
        return Application.Current != null ||
               System.Diagnostics.Process.GetCurrentProcess().ProcessName.Equals("OUTLOOK",
                   StringComparison.InvariantCultureIgnoreCase);
    }

    public static void Error(string msg)
    {
        ErrorI(msg, null, null);
    }

    public static void Error(string msg, Exception ex)
    {
        ErrorI(msg, ex, null);
    }

    public static void Error(string msg, Exception ex, Window owner)
    {
        ErrorI(msg, ex, owner);
    }

    private static void ErrorI(string msg, Exception ex, Window owner)
    {
        // Logging comes first, so the error is recorded even when no dialog can be shown.
        _log.Exception(ex, msg);
        if (IsWpf())
        {
            // With an owner, the dialog is parented to that window.
            if (owner == null)
                MessageBox.Show(msg, Localization.ExtraAttributes_Error, MessageBoxButton.OK, MessageBoxImage.Error);
            else
                MessageBox.Show(owner, msg, Localization.ExtraAttributes_Error, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
