/*
 * Extension methods that walk the WPF visual tree through VisualTreeHelper: upward from parent to
 * parent until a match or the root, and downward depth-first through every child.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop.Utilities
{
  public static class VisualTreeExtensions
  {
    public static T GetVisualAncestor<T>(this DependencyObject d) where T : class
    {
      var visualAncestor = d;
      for (;;)
      {
        // The search starts at the parent, so the starting element itself is never returned.
        visualAncestor = VisualTreeHelper.GetParent(visualAncestor);
        if (visualAncestor == null)
          return null;
        if (visualAncestor is T ancestor)
          return ancestor;
      }
    }

    public static DependencyObject GetVisualAncestor(this DependencyObject d, System.Type type)
    {
      var visualAncestor = d;
      for (;;)
      {
        visualAncestor = VisualTreeHelper.GetParent(visualAncestor);
        if (visualAncestor == null)
          return null;
        // This overload needs an exact type match, so subclasses of the given type are passed
        // over, unlike the generic version.
        if (visualAncestor.GetType() == type)
          return visualAncestor;
      }
    }

    public static T GetVisualDescendent<T>(this DependencyObject d) where T : DependencyObject
    {
      return d.GetVisualDescendents<T>().FirstOrDefault();
    }

    public static IEnumerable<T> GetVisualDescendents<T>(this DependencyObject d) where T : DependencyObject
    {
      // Results are yielded lazily in depth-first pre-order; GetVisualDescendent takes only the
      // first, so the walk stops at the first match.
      var num = VisualTreeHelper.GetChildrenCount(d);
      for (var index = 0; index < num; ++index)
      {
        var child = VisualTreeHelper.GetChild(d, index);
        if (child is T element)
          yield return element;
        foreach (var visualDescendent in child.GetVisualDescendents<T>())
          yield return visualDescendent;
      }
    }
  }
}
