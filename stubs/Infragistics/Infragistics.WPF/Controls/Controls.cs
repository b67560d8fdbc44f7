// Stand-in for Infragistics WPF controls used by the product (XamDataTree, XamBusyIndicator, XamTimeline, drag and drop),
// not served by any registry. Only the members the product uses; no visual templates.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Menus")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Interactions")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Timelines")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.DragDrop")]
[assembly: XmlnsDefinition("http://infragistics.com/Timelines", "Infragistics.Controls.Timelines")]
[assembly: XmlnsDefinition("http://infragistics.com/Windows", "Infragistics.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml/wpf", "Infragistics.Windows.Controls")]

namespace Infragistics.Controls.Menus
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>How the items of one data type are shown in a XamDataTree.</summary>
    public class NodeLayout : DependencyObject
    {
        public string Key { get; set; }
        public string TargetTypeName { get; set; }
        public string DisplayMemberPath { get; set; }
        public string IsExpandedMemberPath { get; set; }
        public DataTemplate ItemTemplate { get; set; }
    }

    public class NodeLayoutCollection : ObservableCollection<NodeLayout> { }

    /// <summary>A node of a XamDataTree: wraps one data item; its children come from the item's child collection.</summary>
    public class XamDataTreeNode : INotifyPropertyChanged
    {
        private bool isExpanded;
        private bool isSelected;

        public XamDataTreeNode(object data, XamDataTreeNode parent, XamDataTree tree)
        {
            this.Data = data;
            this.Parent = parent;
            this.Tree = tree;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Data { get; }
        public XamDataTreeNode Parent { get; }
        internal XamDataTree Tree { get; }
        public ObservableCollection<XamDataTreeNode> Nodes { get; } = new ObservableCollection<XamDataTreeNode>();
        public bool HasChildren => this.Nodes.Count > 0;

        public bool IsExpanded
        {
            get => this.isExpanded;
            set
            {
                if (this.isExpanded == value)
                    return;
                if (this.Tree != null && !this.Tree.OnNodeExpansionChanging(this))
                    return;
                this.isExpanded = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.IsExpanded)));
            }
        }

        public bool IsSelected
        {
            get => this.isSelected;
            set
            {
                if (this.isSelected == value)
                    return;
                this.isSelected = value;
                this.Tree?.OnNodeSelectionChanged(this);
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.IsSelected)));
            }
        }

        public bool IsActive => this.Tree?.ActiveNode == this;
    }

    /// <summary>The control that shows one node.</summary>
    public class XamDataTreeNodeControl : ContentControl
    {
        public XamDataTreeNode Node { get; set; }
    }

    public class TreeSelectionSettings
    {
        public ObservableCollection<XamDataTreeNode> SelectedNodes { get; } = new ObservableCollection<XamDataTreeNode>();
    }

    public class CancellableNodeExpansionChangedEventArgs : CancellableEventArgs
    {
        public CancellableNodeExpansionChangedEventArgs(XamDataTreeNode node) => this.Node = node;

        public XamDataTreeNode Node { get; }
    }

    public class ActiveNodeChangedEventArgs : EventArgs
    {
        public ActiveNodeChangedEventArgs(XamDataTreeNode oldActiveTreeNode, XamDataTreeNode newActiveTreeNode)
        {
            this.OldActiveTreeNode = oldActiveTreeNode;
            this.NewActiveTreeNode = newActiveTreeNode;
        }

        public XamDataTreeNode OldActiveTreeNode { get; }
        public XamDataTreeNode NewActiveTreeNode { get; }
    }

    /// <summary>A tree of data items; the node layouts name the child collection of each data type.</summary>
    public class XamDataTree : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(XamDataTree), new PropertyMetadata(null, (d, e) => ((XamDataTree)d).BuildNodes()));
        public static readonly DependencyProperty NodeStyleProperty =
            DependencyProperty.Register(nameof(NodeStyle), typeof(Style), typeof(XamDataTree), new PropertyMetadata(null));
        public static readonly DependencyProperty ActiveNodeProperty =
            DependencyProperty.Register(nameof(ActiveNode), typeof(XamDataTreeNode), typeof(XamDataTree), new PropertyMetadata(null, (d, e) => ((XamDataTree)d).OnActiveNodeChanged((XamDataTreeNode)e.OldValue, (XamDataTreeNode)e.NewValue)));
        public static readonly DependencyProperty ActiveDataItemProperty =
            DependencyProperty.Register(nameof(ActiveDataItem), typeof(object), typeof(XamDataTree), new PropertyMetadata(null));

        public event EventHandler<CancellableNodeExpansionChangedEventArgs> NodeExpansionChanging;
        public event EventHandler<ActiveNodeChangedEventArgs> ActiveNodeChanged;

        public IEnumerable ItemsSource { get => (IEnumerable)this.GetValue(ItemsSourceProperty); set => this.SetValue(ItemsSourceProperty, value); }
        public Style NodeStyle { get => (Style)this.GetValue(NodeStyleProperty); set => this.SetValue(NodeStyleProperty, value); }
        public XamDataTreeNode ActiveNode { get => (XamDataTreeNode)this.GetValue(ActiveNodeProperty); set => this.SetValue(ActiveNodeProperty, value); }
        public object ActiveDataItem { get => this.GetValue(ActiveDataItemProperty); set => this.ActiveNode = this.FindNode(this.Nodes, value); }
        public NodeLayoutCollection GlobalNodeLayouts { get; } = new NodeLayoutCollection();
        public ObservableCollection<XamDataTreeNode> Nodes { get; } = new ObservableCollection<XamDataTreeNode>();
        public TreeSelectionSettings SelectionSettings { get; } = new TreeSelectionSettings();

        /// <summary>Expands the ancestors of <paramref name="node"/> so it can be shown.</summary>
        public void ScrollNodeIntoView(XamDataTreeNode node)
        {
            for (var p = node?.Parent; p != null; p = p.Parent)
                p.IsExpanded = true;
        }

        internal bool OnNodeExpansionChanging(XamDataTreeNode node)
        {
            var args = new CancellableNodeExpansionChangedEventArgs(node);
            this.NodeExpansionChanging?.Invoke(this, args);
            return !args.Cancel;
        }

        internal void OnNodeSelectionChanged(XamDataTreeNode node)
        {
            if (node.IsSelected && !this.SelectionSettings.SelectedNodes.Contains(node))
                this.SelectionSettings.SelectedNodes.Add(node);
            else if (!node.IsSelected)
                this.SelectionSettings.SelectedNodes.Remove(node);
        }

        private void OnActiveNodeChanged(XamDataTreeNode oldValue, XamDataTreeNode newValue)
        {
            this.SetValue(ActiveDataItemProperty, newValue?.Data);
            this.ActiveNodeChanged?.Invoke(this, new ActiveNodeChangedEventArgs(oldValue, newValue));
        }

        private void BuildNodes()
        {
            this.Nodes.Clear();
            if (this.ItemsSource == null)
                return;
            foreach (var item in this.ItemsSource)
                this.Nodes.Add(this.CreateNode(item, null, 0));
        }

        private XamDataTreeNode CreateNode(object data, XamDataTreeNode parent, int depth)
        {
            var node = new XamDataTreeNode(data, parent, this);
            var layout = this.GlobalNodeLayouts.FirstOrDefault(l => l.TargetTypeName == data?.GetType().Name);
            if (layout != null && depth < 64)
            {
                var children = TypeDescriptor.GetProperties(data)[layout.Key]?.GetValue(data) as IEnumerable;
                if (children != null && !(children is string))
                {
                    foreach (var child in children)
                        node.Nodes.Add(this.CreateNode(child, node, depth + 1));
                }
            }

            return node;
        }

        private XamDataTreeNode FindNode(IEnumerable<XamDataTreeNode> nodes, object data)
        {
            foreach (var n in nodes)
            {
                if (Equals(n.Data, data))
                    return n;
                var found = this.FindNode(n.Nodes, data);
                if (found != null)
                    return found;
            }

            return null;
        }
    }
}

namespace Infragistics.Controls.Interactions
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>Shows a busy overlay over its content while <see cref="IsBusy"/> is true.</summary>
    public class XamBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register(nameof(IsBusy), typeof(bool), typeof(XamBusyIndicator), new PropertyMetadata(false));

        public static readonly DependencyProperty BusyContentProperty =
            DependencyProperty.Register(nameof(BusyContent), typeof(object), typeof(XamBusyIndicator), new PropertyMetadata(null));

        public bool IsBusy { get => (bool)this.GetValue(IsBusyProperty); set => this.SetValue(IsBusyProperty, value); }
        public object BusyContent { get => this.GetValue(BusyContentProperty); set => this.SetValue(BusyContentProperty, value); }
    }
}

namespace Infragistics.Controls.Timelines
{
    using System.Collections;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>The title of one event of a timeline.</summary>
    public class EventTitle : ContentControl
    {
    }

    /// <summary>A timeline of events.</summary>
    public class XamTimeline : Control
    {
        public static readonly DependencyProperty EventTitleStyleProperty =
            DependencyProperty.Register(nameof(EventTitleStyle), typeof(Style), typeof(XamTimeline), new PropertyMetadata(null));

        public Style EventTitleStyle { get => (Style)this.GetValue(EventTitleStyleProperty); set => this.SetValue(EventTitleStyleProperty, value); }
    }
}

namespace Infragistics.DragDrop
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    public class DragDropEventArgs : RoutedEventArgs
    {
        public DragDropEventArgs(object originalDragSource, UIElement dragSource, UIElement dropTarget)
        {
            this.OriginalDragSource = originalDragSource;
            this.DragSource = dragSource;
            this.DropTarget = dropTarget;
        }

        public object OriginalDragSource { get; }
        public UIElement DragSource { get; }
        public UIElement DropTarget { get; }
        public object Data { get; set; }

        internal DragEventArgs DragEventArgs { get; set; }

        /// <summary>The mouse position relative to <paramref name="relativeTo"/>.</summary>
        public Point GetPosition(IInputElement relativeTo)
        {
            return this.DragEventArgs != null ? this.DragEventArgs.GetPosition(relativeTo) : Mouse.GetPosition(relativeTo);
        }
    }

    public class DropEventArgs : DragDropEventArgs
    {
        public DropEventArgs(object originalDragSource, UIElement dragSource, UIElement dropTarget) : base(originalDragSource, dragSource, dropTarget) { }
    }

    /// <summary>Makes an element draggable; <see cref="Drop"/> is raised when it is dropped on a drop target.</summary>
    public class DragSource : DependencyObject
    {
        public bool IsDraggable { get; set; } = true;

        public object DataObject { get; set; }

        public DataTemplate DragTemplate { get; set; }

        public DataTemplate MoveCursorTemplate { get; set; }

        public DataTemplate CopyCursorTemplate { get; set; }

        public DataTemplate DropNotAllowedCursorTemplate { get; set; }

        public event EventHandler<DropEventArgs> Drop;

        public event EventHandler<DragDropStartEventArgs> DragStart;

        public event EventHandler<DragDropCancelEventArgs> DragEnter;

        public event EventHandler<DragDropEventArgs> DragLeave;

        public event EventHandler<DragDropEventArgs> DragEnd;

        /// <summary>Raises DragStart; false when a handler cancelled the drag.</summary>
        internal bool RaiseDragStart(DragDropStartEventArgs args)
        {
            this.DragStart?.Invoke(args.DragSource, args);
            return !args.Cancel;
        }

        internal void RaiseDragEnter(DragDropCancelEventArgs args) => this.DragEnter?.Invoke(args.DragSource, args);

        internal void RaiseDragLeave(DragDropEventArgs args) => this.DragLeave?.Invoke(args.DragSource, args);

        internal void RaiseDragEnd(DragDropEventArgs args) => this.DragEnd?.Invoke(args.DragSource, args);

        internal void RaiseDrop(DropEventArgs args) => this.Drop?.Invoke(args.DragSource, args);
    }

    public class DropTarget : DependencyObject
    {
        public bool IsDropTarget { get; set; } = true;
    }

    /// <summary>The DragSource / DropTarget attached properties. Dragging uses WPF's DragDrop with the source element as data.</summary>
    public static class DragDropManager
    {
        public static readonly DependencyProperty DragSourceProperty =
            DependencyProperty.RegisterAttached("DragSource", typeof(DragSource), typeof(DragDropManager), new PropertyMetadata(null, OnDragSourceChanged));

        public static readonly DependencyProperty DropTargetProperty =
            DependencyProperty.RegisterAttached("DropTarget", typeof(DropTarget), typeof(DragDropManager), new PropertyMetadata(null, OnDropTargetChanged));

        private const string DataFormat = "Infragistics.DragDrop.DragSourceElement";

        /// <summary>The popup that shows the DragTemplate while dragging.</summary>
        public static System.Windows.Controls.Primitives.Popup DragPopup { get; } = new System.Windows.Controls.Primitives.Popup { AllowsTransparency = true, IsHitTestVisible = false };

        public static DragSource GetDragSource(DependencyObject element) => (DragSource)element.GetValue(DragSourceProperty);

        public static void SetDragSource(DependencyObject element, DragSource value) => element.SetValue(DragSourceProperty, value);

        public static DropTarget GetDropTarget(DependencyObject element) => (DropTarget)element.GetValue(DropTargetProperty);

        public static void SetDropTarget(DependencyObject element, DropTarget value) => element.SetValue(DropTargetProperty, value);

        private static void OnDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIElement element)
            {
                element.PreviewMouseMove -= OnSourceMouseMove;
                if (e.NewValue != null)
                    element.PreviewMouseMove += OnSourceMouseMove;
            }
        }

        private static void OnDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIElement element)
            {
                element.Drop -= OnTargetDrop;
                element.DragEnter -= OnTargetDragEnter;
                element.DragLeave -= OnTargetDragLeave;
                element.AllowDrop = e.NewValue is DropTarget t && t.IsDropTarget;
                if (e.NewValue != null)
                {
                    element.Drop += OnTargetDrop;
                    element.DragEnter += OnTargetDragEnter;
                    element.DragLeave += OnTargetDragLeave;
                }
            }
        }

        private static void OnSourceMouseMove(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            var source = GetDragSource(element);
            if (source == null || !source.IsDraggable || e.LeftButton != MouseButtonState.Pressed)
                return;
            if (!source.RaiseDragStart(new DragDropStartEventArgs(e.OriginalSource, element)))
                return;
            var data = new DataObject(DataFormat, element);
            data.SetData(DataFormat + ".Original", e.OriginalSource);
            if (source.DragTemplate != null)
            {
                DragPopup.Child = new System.Windows.Controls.ContentPresenter { ContentTemplate = source.DragTemplate, Content = source.DataObject };
                DragPopup.IsOpen = true;
            }

            try
            {
                System.Windows.DragDrop.DoDragDrop(element, data, DragDropEffects.Copy | DragDropEffects.Move);
            }
            finally
            {
                DragPopup.IsOpen = false;
                DragPopup.Child = null;
                source.RaiseDragEnd(new DragDropEventArgs(e.OriginalSource, element, null));
            }
        }

        private static void OnTargetDragEnter(object sender, DragEventArgs e)
        {
            if (!(e.Data.GetData(DataFormat) is UIElement sourceElement))
                return;
            var args = new DragDropCancelEventArgs(e.Data.GetData(DataFormat + ".Original") ?? sourceElement, sourceElement, (UIElement)sender) { DragEventArgs = e };
            GetDragSource(sourceElement)?.RaiseDragEnter(args);
            if (args.Cancel)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private static void OnTargetDragLeave(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(DataFormat) is UIElement sourceElement)
                GetDragSource(sourceElement)?.RaiseDragLeave(new DragDropEventArgs(e.Data.GetData(DataFormat + ".Original") ?? sourceElement, sourceElement, (UIElement)sender) { DragEventArgs = e });
        }

        private static void OnTargetDrop(object sender, DragEventArgs e)
        {
            var target = (UIElement)sender;
            var dropTarget = GetDropTarget(target);
            if (dropTarget == null || !dropTarget.IsDropTarget || !(e.Data.GetData(DataFormat) is UIElement sourceElement))
                return;
            var source = GetDragSource(sourceElement);
            object original = e.Data.GetData(DataFormat + ".Original") ?? sourceElement;
            source?.RaiseDrop(new DropEventArgs(original, sourceElement, target) { Data = source.DataObject, DragEventArgs = e });
            e.Handled = true;
        }
    }
}

namespace Infragistics.DragDrop
{
    using System.Windows;

    public class DragDropStartEventArgs : DragDropEventArgs
    {
        public DragDropStartEventArgs(object originalDragSource, UIElement dragSource) : base(originalDragSource, dragSource, null) { }

        public bool Cancel { get; set; }
    }

    public class DragDropCancelEventArgs : DragDropEventArgs
    {
        public DragDropCancelEventArgs(object originalDragSource, UIElement dragSource, UIElement dropTarget) : base(originalDragSource, dragSource, dropTarget) { }

        public bool Cancel { get; set; }
    }
}
