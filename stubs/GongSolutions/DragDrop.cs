// Stand-in for GongSolutions.Wpf.DragDrop (not served by any registry here): the attached
// properties that make elements drag sources / drop targets, the drag and drop info, the
// adorners and the default handlers (move/copy items between ItemsControls).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using GongSolutions.Wpf.DragDrop.Utilities;

namespace GongSolutions.Wpf.DragDrop
{
  public static class DragDrop
  {
    /// <summary>Data format under which the dragged data travels.</summary>
    public static readonly string DataFormat = "GongSolutions.Wpf.DragDrop";

    public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
      "IsDragSource", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, IsDragSourceChanged));

    public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
      "IsDropTarget", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, IsDropTargetChanged));

    public static readonly DependencyProperty DragHandlerProperty = DependencyProperty.RegisterAttached(
      "DragHandler", typeof(IDragSource), typeof(DragDrop));

    public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
      "DropHandler", typeof(IDropTarget), typeof(DragDrop));

    private static DragInfo _dragInfo;
    private static DropTargetAdorner _dropTargetAdorner;

    public static bool GetIsDragSource(UIElement target) => (bool)target.GetValue(IsDragSourceProperty);
    public static void SetIsDragSource(UIElement target, bool value) => target.SetValue(IsDragSourceProperty, value);
    public static bool GetIsDropTarget(UIElement target) => (bool)target.GetValue(IsDropTargetProperty);
    public static void SetIsDropTarget(UIElement target, bool value) => target.SetValue(IsDropTargetProperty, value);
    public static IDragSource GetDragHandler(UIElement target) => (IDragSource)target.GetValue(DragHandlerProperty);
    public static void SetDragHandler(UIElement target, IDragSource value) => target.SetValue(DragHandlerProperty, value);
    public static IDropTarget GetDropHandler(UIElement target) => (IDropTarget)target.GetValue(DropHandlerProperty);
    public static void SetDropHandler(UIElement target, IDropTarget value) => target.SetValue(DropHandlerProperty, value);

    public static IDragSource DefaultDragHandler { get; set; } = new DefaultDragHandler();
    public static IDropTarget DefaultDropHandler { get; set; } = new DefaultDropHandler();

    private static void IsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var element = (UIElement)d;
      element.PreviewMouseLeftButtonDown -= DragSource_PreviewMouseLeftButtonDown;
      element.PreviewMouseLeftButtonUp -= DragSource_PreviewMouseLeftButtonUp;
      element.PreviewMouseMove -= DragSource_PreviewMouseMove;
      if (!(bool)e.NewValue) return;
      element.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
      element.PreviewMouseLeftButtonUp += DragSource_PreviewMouseLeftButtonUp;
      element.PreviewMouseMove += DragSource_PreviewMouseMove;
    }

    private static void IsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var element = (UIElement)d;
      element.PreviewDragEnter -= DropTarget_PreviewDragOver;
      element.PreviewDragLeave -= DropTarget_PreviewDragLeave;
      element.PreviewDragOver -= DropTarget_PreviewDragOver;
      element.PreviewDrop -= DropTarget_PreviewDrop;
      element.AllowDrop = (bool)e.NewValue;
      if (!(bool)e.NewValue) return;
      element.PreviewDragEnter += DropTarget_PreviewDragOver;
      element.PreviewDragLeave += DropTarget_PreviewDragLeave;
      element.PreviewDragOver += DropTarget_PreviewDragOver;
      element.PreviewDrop += DropTarget_PreviewDrop;
    }

    private static void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // A click on a scroll bar does not start a drag.
      if (e.ClickCount != 1 || (e.OriginalSource as DependencyObject)?.GetVisualAncestor<ScrollBar>() != null)
      {
        _dragInfo = null;
        return;
      }
      _dragInfo = new DragInfo(sender, e);
    }

    private static void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) => _dragInfo = null;

    private static void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
    {
      var dragInfo = _dragInfo;
      if (dragInfo == null || e.LeftButton != MouseButtonState.Pressed) return;
      var position = e.GetPosition(dragInfo.VisualSource);
      if (Math.Abs(position.X - dragInfo.DragStartPosition.X) <= SystemParameters.MinimumHorizontalDragDistance &&
          Math.Abs(position.Y - dragInfo.DragStartPosition.Y) <= SystemParameters.MinimumVerticalDragDistance) return;

      var handler = GetDragHandler(dragInfo.VisualSource) ?? DefaultDragHandler;
      handler.StartDrag(dragInfo);
      if (dragInfo.Effects != DragDropEffects.None && dragInfo.Data != null)
      {
        var data = new DataObject(DataFormat, dragInfo.Data);
        System.Windows.DragDrop.DoDragDrop(dragInfo.VisualSource, data, dragInfo.Effects);
      }
      _dragInfo = null;
    }

    /// <summary>
    /// Unlike the library, which also scrolls the target's scroll viewer while the mouse is near
    /// its edge, this stub only asks the drop handler for effects and redraws the drop target
    /// adorner.
    /// </summary>
    private static void DropTarget_PreviewDragOver(object sender, DragEventArgs e)
    {
      var dropInfo = new DropInfo(sender, e, _dragInfo);
      var handler = GetDropHandler((UIElement)sender) ?? DefaultDropHandler;
      handler.DragOver(dropInfo);
      UpdateAdorner(dropInfo);
      e.Effects = dropInfo.Effects;
      e.Handled = true;
    }

    private static void DropTarget_PreviewDragLeave(object sender, DragEventArgs e)
    {
      RemoveAdorner();
      e.Handled = true;
    }

    private static void DropTarget_PreviewDrop(object sender, DragEventArgs e)
    {
      var dropInfo = new DropInfo(sender, e, _dragInfo);
      var handler = GetDropHandler((UIElement)sender) ?? DefaultDropHandler;
      RemoveAdorner();
      handler.Drop(dropInfo);
      e.Handled = true;
    }

    private static void UpdateAdorner(DropInfo dropInfo)
    {
      var adornerType = dropInfo.DropTargetAdorner;
      if (_dropTargetAdorner != null && (adornerType == null || _dropTargetAdorner.GetType() != adornerType || _dropTargetAdorner.AdornedElement != dropInfo.VisualTarget))
        RemoveAdorner();
      if (adornerType == null || dropInfo.VisualTarget == null) return;
      if (_dropTargetAdorner == null)
      {
        var layer = AdornerLayer.GetAdornerLayer(dropInfo.VisualTarget);
        if (layer == null) return;
        _dropTargetAdorner = (DropTargetAdorner)Activator.CreateInstance(adornerType, dropInfo.VisualTarget);
        layer.Add(_dropTargetAdorner);
      }
      _dropTargetAdorner.DropInfo = dropInfo;
      _dropTargetAdorner.InvalidateVisual();
    }

    private static void RemoveAdorner()
    {
      _dropTargetAdorner?.Detach();
      _dropTargetAdorner = null;
    }
  }

  /// <summary>What is dragged, from where; the drag handler fills Data and Effects.</summary>
  public class DragInfo
  {
    public DragInfo(object sender, MouseButtonEventArgs e)
    {
      VisualSource = (UIElement)sender;
      DragStartPosition = e.GetPosition(VisualSource);
      Effects = DragDropEffects.None;
      MouseButton = e.ChangedButton;
      if (sender is ItemsControl itemsControl)
      {
        var item = e.OriginalSource is DependencyObject hit ? ItemsControl.ContainerFromElement(itemsControl, hit) as UIElement : null;
        if (item != null)
        {
          VisualSourceItem = item;
          SourceCollection = itemsControl.ItemsSource ?? itemsControl.Items;
          SourceItem = itemsControl.ItemContainerGenerator.ItemFromContainer(item);
          SourceItems = itemsControl is MultiSelector multi && multi.SelectedItems.Count > 1
            ? multi.SelectedItems.Cast<object>().ToList()
            : itemsControl is ListBox listBox && listBox.SelectedItems.Count > 1
              ? listBox.SelectedItems.Cast<object>().ToList()
              : new List<object> { SourceItem };
        }
      }
      SourceItems ??= Enumerable.Empty<object>();
    }

    public object Data { get; set; }
    public DragDropEffects Effects { get; set; }
    public Point DragStartPosition { get; }
    public MouseButton MouseButton { get; }
    public UIElement VisualSource { get; }
    public UIElement VisualSourceItem { get; }
    public IEnumerable SourceCollection { get; }
    public object SourceItem { get; }
    public IEnumerable SourceItems { get; }
  }

  /// <summary>Where something is dropped; the drop handler sets Effects and the adorner to show.</summary>
  public class DropInfo
  {
    public DropInfo(object sender, DragEventArgs e, DragInfo dragInfo)
    {
      DragInfo = dragInfo;
      Data = e.Data.GetDataPresent(DragDrop.DataFormat) ? e.Data.GetData(DragDrop.DataFormat) : e.Data;
      VisualTarget = sender as UIElement;
      DropPosition = VisualTarget != null ? e.GetPosition(VisualTarget) : default;
      KeyStates = e.KeyStates;

      if (sender is ItemsControl itemsControl)
      {
        TargetCollection = itemsControl.ItemsSource ?? itemsControl.Items;
        VisualTargetOrientation = GetOrientation(itemsControl);
        var hit = itemsControl.InputHitTest(DropPosition) as DependencyObject;
        var item = hit != null ? ItemsControl.ContainerFromElement(itemsControl, hit) as UIElement : null;
        if (item != null)
        {
          VisualTargetItem = item;
          TargetItem = itemsControl.ItemContainerGenerator.ItemFromContainer(item);
          var index = itemsControl.ItemContainerGenerator.IndexFromContainer(item);
          var position = e.GetPosition(item);
          var after = VisualTargetOrientation == Orientation.Vertical
            ? position.Y > item.RenderSize.Height / 2
            : position.X > item.RenderSize.Width / 2;
          InsertIndex = after ? index + 1 : index;
        }
        else
        {
          InsertIndex = itemsControl.Items.Count;
        }
      }
    }

    public object Data { get; }
    public DragInfo DragInfo { get; }
    public Point DropPosition { get; }
    public DragDropKeyStates KeyStates { get; }
    public Type DropTargetAdorner { get; set; }
    public DragDropEffects Effects { get; set; }
    public int InsertIndex { get; }
    public IEnumerable TargetCollection { get; }
    public object TargetItem { get; }
    public UIElement VisualTarget { get; }
    public UIElement VisualTargetItem { get; }
    public Orientation VisualTargetOrientation { get; } = Orientation.Vertical;

    private static Orientation GetOrientation(ItemsControl itemsControl)
    {
      var presenter = itemsControl.GetVisualDescendent<ItemsPresenter>();
      var panel = presenter != null && VisualTreeHelper.GetChildrenCount(presenter) > 0 ? VisualTreeHelper.GetChild(presenter, 0) : null;
      return panel switch
      {
        StackPanel stack => stack.Orientation,
        VirtualizingStackPanel virtualizing => virtualizing.Orientation,
        WrapPanel wrap => wrap.Orientation,
        _ => Orientation.Vertical
      };
    }
  }

  public abstract class DropTargetAdorner : Adorner
  {
    private readonly AdornerLayer _adornerLayer;

    protected DropTargetAdorner(UIElement adornedElement) : base(adornedElement)
    {
      _adornerLayer = AdornerLayer.GetAdornerLayer(adornedElement);
      IsHitTestVisible = false;
    }

    public DropInfo DropInfo { get; set; }

    internal void Detach() => _adornerLayer?.Remove(this);
  }

  public static class DropTargetAdorners
  {
    public static Type Highlight => typeof(DropTargetHighlightAdorner);
    public static Type Insert => typeof(DropTargetInsertionAdorner);
  }

  /// <summary>Outlines the item under the mouse (or the whole target).</summary>
  public class DropTargetHighlightAdorner : DropTargetAdorner
  {
    public DropTargetHighlightAdorner(UIElement adornedElement) : base(adornedElement) { }

    protected override void OnRender(DrawingContext drawingContext)
    {
      var target = DropInfo?.VisualTargetItem ?? DropInfo?.VisualTarget;
      if (target == null) return;
      var rect = new Rect(target.TranslatePoint(new Point(), AdornedElement), target.RenderSize);
      drawingContext.DrawRoundedRectangle(null, new Pen(Brushes.Gray, 2), rect, 2, 2);
    }
  }

  /// <summary>Drags the selected item(s) of an ItemsControl.</summary>
  public class DefaultDragHandler : IDragSource
  {
    public virtual void StartDrag(DragInfo dragInfo)
    {
      var items = dragInfo.SourceItems.Cast<object>().ToList();
      dragInfo.Data = items.Count == 1 ? items[0] : items.Count > 1 ? TypeUtilities.CreateDynamicallyTypedList(items) : null;
      dragInfo.Effects = dragInfo.Data != null ? DragDropEffects.Copy | DragDropEffects.Move : DragDropEffects.None;
    }
  }

  /// <summary>Moves (or, with Ctrl, copies) dragged items into the target ItemsControl's list at the insert position.</summary>
  public class DefaultDropHandler : IDropTarget
  {
    public virtual void DragOver(DropInfo dropInfo)
    {
      if (CanAcceptData(dropInfo))
      {
        dropInfo.Effects = (dropInfo.KeyStates & DragDropKeyStates.ControlKey) != 0 ? DragDropEffects.Copy : DragDropEffects.Move;
        dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
      }
    }

    public virtual void Drop(DropInfo dropInfo)
    {
      if (!CanAcceptData(dropInfo)) return;
      var insertIndex = dropInfo.InsertIndex;
      var destination = (IList)dropInfo.TargetCollection;
      var data = ExtractData(dropInfo.Data).Cast<object>().ToList();
      var copy = (dropInfo.KeyStates & DragDropKeyStates.ControlKey) != 0;

      if (!copy && dropInfo.DragInfo?.SourceCollection is IList source && !source.IsReadOnly && !source.IsFixedSize)
      {
        foreach (var item in data)
        {
          var index = source.IndexOf(item);
          if (index < 0) continue;
          source.RemoveAt(index);
          if (ReferenceEquals(source, destination) && index < insertIndex) insertIndex--;
        }
      }

      foreach (var item in data) destination.Insert(insertIndex++, item);
    }

    protected static bool CanAcceptData(DropInfo dropInfo)
    {
      if (dropInfo.DragInfo == null || dropInfo.TargetCollection is not IList list || list.IsReadOnly || list.IsFixedSize) return false;
      if (ReferenceEquals(dropInfo.DragInfo.SourceCollection, dropInfo.TargetCollection)) return true;
      var elementType = GetElementType(dropInfo.TargetCollection);
      return ExtractData(dropInfo.Data).Cast<object>().All(item => item != null && elementType.IsInstanceOfType(item));
    }

    protected static IEnumerable ExtractData(object data) =>
      data is IEnumerable enumerable && data is not string ? enumerable : new[] { data };

    private static Type GetElementType(IEnumerable collection)
    {
      var listType = collection.GetType().GetInterfaces().Concat(new[] { collection.GetType() })
        .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>));
      return listType?.GetGenericArguments()[0] ?? typeof(object);
    }
  }
}
