using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace cyroRel.Forms.Controls
{
  /// <summary>
  /// A ListBox whose items (of type T, held in an IList&lt;T&gt; ItemsSource) can be reordered by
  /// drag and drop. Base of CommandActionsListBox and SearchFormAttributeDragDropListBox (which
  /// rebuilds the item style with the same two handlers and overrides Move).
  /// </summary>
  public class DragAndDropListBox<T> : ListBox where T : class
  {
    public DragAndDropListBox()
    {
      var itemContainerStyle = new Style(typeof(ListBoxItem));
      itemContainerStyle.Setters.Add(new Setter(AllowDropProperty, true));
      itemContainerStyle.Setters.Add(new EventSetter(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(ListBoxItem_PreviewMouseLeftButtonDown)));
      itemContainerStyle.Setters.Add(new EventSetter(DropEvent, new DragEventHandler(ListBoxItem_Drop)));
      ItemContainerStyle = itemContainerStyle;
    }

    /// <summary>Starts dragging the pressed item (its data context).</summary>
    protected void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      if (sender is ListBoxItem item && item.DataContext is T data)
      {
        DragDrop.DoDragDrop(item, data, DragDropEffects.Move);
        item.IsSelected = true;
      }
    }

    /// <summary>Moves the dragged item to the position of the item it is dropped on.</summary>
    protected void ListBoxItem_Drop(object sender, DragEventArgs e)
    {
      if (sender is not ListBoxItem targetItem || targetItem.DataContext is not T target)
        return;
      if (e.Data.GetData(typeof(T)) is not T source || ReferenceEquals(source, target))
        return;
      if (ItemsSource is not IList<T> list)
        return;
      int sourceIndex = list.IndexOf(source);
      int targetIndex = list.IndexOf(target);
      if (sourceIndex < 0 || targetIndex < 0)
        return;
      Move(source, sourceIndex, targetIndex);
      e.Handled = true;
    }

    /// <summary>Takes the item out of its place and inserts it at targetIndex.</summary>
    protected virtual void Move(T source, int sourceIndex, int targetIndex)
    {
      if (ItemsSource is not IList<T> list)
        return;
      list.RemoveAt(sourceIndex);
      list.Insert(targetIndex, source);
    }
  }
}
