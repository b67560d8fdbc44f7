using System;
using System.Windows;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// Provides NodeTemplates based on the type of the Item in the Diagram ItemsSource
    /// </summary>
    public class NodeDefinition : FrameworkElement
    {
        /// <summary>
        /// Property names used at registration below. Each must match its CLR property name for
        /// XAML and bindings to resolve it.
        /// </summary>
        private const string TargetTypePropertyName = "TargetType";
        private const string NodeStylePropertyName = "NodeStyle";
        private const string ConnectionPointsMemberPathPropertyName = "ConnectionPointsMemberPath";
        private const string ChildrenMemberPathPropertyName = "ChildrenMemberPath";
        private const string ChildKeysMemberPathPropertyName = "ChildKeysMemberPath";
        private const string DisplayMemberPathPropertyName = "DisplayMemberPath";
        private const string KeyMemberPathPropertyName = "KeyMemberPath";

        /// <summary>
        /// Returns or sets the Type of the object that will be displayed as a Node.
        /// </summary>
        public Type TargetType
        {
            get { return (Type)this.GetValue(TargetTypeProperty); }
            set { this.SetValue(TargetTypeProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="TargetType"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TargetTypeProperty = DependencyProperty.Register(TargetTypePropertyName, typeof(Type), typeof(NodeDefinition), new PropertyMetadata(OnTargetTypeChanged));

        /// <summary>
        /// Every change callback in this class rebuilds the whole owning diagram from its items
        /// source. Setting several properties one after another on an attached definition therefore
        /// runs one full rebuild per property.
        /// </summary>
        private static void OnTargetTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The local named diagram is the node definition itself, not the XamDiagram.
            var diagram = (NodeDefinition)d;
            // Before this definition is assigned to a XamDiagram, Diagram is null. Changes then
            // only store the value and cause no rebuild.
            if (diagram.Diagram is not null)
            {
                diagram.Diagram.InitializeItemsSource();
            }
        }

        /// <summary>
        /// Returns or sets the Style for the DiagramNode that will be generated for this TargetType.
        /// </summary>
        public Style NodeStyle
        {
            get { return (Style)this.GetValue(NodeStyleProperty); }
            set { this.SetValue(NodeStyleProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="NodeStyle"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty NodeStyleProperty = DependencyProperty.Register(NodeStylePropertyName, typeof(Style), typeof(NodeDefinition), new PropertyMetadata(OnNodeStyleChanged));

        /// <summary>
        /// Changing NodeStyle does not restyle existing nodes in place. Nodes are regenerated
        /// through the full rebuild.
        /// </summary>
        private static void OnNodeStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var diagram = (NodeDefinition)d;
            if (diagram.Diagram is not null)
            {
                diagram.Diagram.InitializeItemsSource();
            }
        }

        /// <summary>
        /// Returns or sets the object path used to generate the DiagramConnections between this DiagramNode and other DiagramNodes that reference it by its Key.
        /// </summary>
        public string ConnectionPointsMemberPath
        {
            get { return (string)this.GetValue(ConnectionPointsMemberPathProperty); }
            set { this.SetValue(ConnectionPointsMemberPathProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ConnectionPointsMemberPath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ConnectionPointsMemberPathProperty = DependencyProperty.Register(ConnectionPointsMemberPathPropertyName, typeof(string), typeof(NodeDefinition), new PropertyMetadata(OnConnectionPointsMemberPathChanged));

        /// <summary>
        /// Connections come from items that reference this node by key. A new path means every
        /// connection must be regenerated, so the whole diagram is rebuilt.
        /// </summary>
        private static void OnConnectionPointsMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var diagram = (NodeDefinition)d;
            if (diagram.Diagram is not null)
            {
                diagram.Diagram.InitializeItemsSource();
            }
        }

        /// <summary>
        /// Returns or sets the path to the children of the DiagramNode.
        /// </summary>
        public string ChildrenMemberPath
        {
            get { return (string)this.GetValue(ChildrenMemberPathProperty); }
            set { this.SetValue(ChildrenMemberPathProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ChildrenMemberPath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ChildrenMemberPathProperty = DependencyProperty.Register(ChildrenMemberPathPropertyName, typeof(string), typeof(NodeDefinition), new PropertyMetadata(OnChildrenMemberPathChanged));

        /// <summary>
        /// The children path decides which nodes exist at all, so a change needs a full rebuild
        /// rather than a local update.
        /// </summary>
        private static void OnChildrenMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var diagram = (NodeDefinition)d;
            if (diagram.Diagram is not null)
            {
                diagram.Diagram.InitializeItemsSource();
            }
        }

        /// <summary>
        /// Returns or sets the object path used to generate the DiagramNode children from related DiagramNode keys.
        /// </summary>
        public string ChildKeysMemberPath
        {
            get { return (string)this.GetValue(ChildKeysMemberPathProperty); }
            set { this.SetValue(ChildKeysMemberPathProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ChildKeysMemberPath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ChildKeysMemberPathProperty = DependencyProperty.Register(ChildKeysMemberPathPropertyName, typeof(string), typeof(NodeDefinition), new PropertyMetadata(OnChildKeysMemberPathChanged));

        /// <summary>
        /// Unlike the callbacks above, this static callback forwards to a protected virtual method
        /// so subclasses can react. The old and new values may be null when the property is cleared
        /// or first set.
        /// </summary>
        private static void OnChildKeysMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NodeDefinition)d).OnChildKeysMemberPathChanged((string?)e.OldValue, (string?)e.NewValue);
        }

        /// <summary>
        /// OnChildKeysMemberPathChanged defines logic to handle Dependencyproperty changes.
        /// </summary>
        protected virtual void OnChildKeysMemberPathChanged(string? oldValue, string? newValue)
        {
            if (this.Diagram is not null)
            {
                this.Diagram.InitializeItemsSource();
            }
        }

        /// <summary>
        /// Returns or sets the object path used to generate the DisplayMemberBinding for the DiagramNodes.
        /// </summary>
        public string DisplayMemberPath
        {
            get { return (string)this.GetValue(DisplayMemberPathProperty); }
            set { this.SetValue(DisplayMemberPathProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="DisplayMemberPath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register(DisplayMemberPathPropertyName, typeof(string), typeof(NodeDefinition), new PropertyMetadata(OnDisplayMemberPathChanged));

        /// <summary>
        /// Forwards to the virtual handler so subclasses can react. The values may be null.
        /// </summary>
        private static void OnDisplayMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NodeDefinition)d).OnDisplayMemberPathChanged((string?)e.OldValue, (string?)e.NewValue);
        }

        /// <summary>
        /// OnDisplayMemberPathChanged defines logic to handle Dependencyproperty changes.
        /// </summary>
        protected virtual void OnDisplayMemberPathChanged(string? oldValue, string? newValue)
        {
            if (this.Diagram is not null)
            {
                this.Diagram.InitializeItemsSource();
            }
        }

        /// <summary>
        /// Returns or sets the object path used to generate the Key for the DiagramNode.
        /// </summary>
        public string KeyMemberPath
        {
            get { return (string)this.GetValue(KeyMemberPathProperty); }
            set { this.SetValue(KeyMemberPathProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="KeyMemberPath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty KeyMemberPathProperty = DependencyProperty.Register(KeyMemberPathPropertyName, typeof(string), typeof(NodeDefinition), new PropertyMetadata(OnKeyMemberPathChanged));

        /// <summary>
        /// Forwards to the virtual handler so subclasses can react. The values may be null.
        /// </summary>
        private static void OnKeyMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NodeDefinition)d).OnKeyMemberPathChanged((string?)e.OldValue, (string?)e.NewValue);
        }

        /// <summary>
        /// OnKeyMemberPathChanged defines logic to handle Dependencyproperty changes.
        /// </summary>
        protected virtual void OnKeyMemberPathChanged(string? oldValue, string? newValue)
        {
            if (this.Diagram is not null)
            {
                this.Diagram.InitializeItemsSource();
            }
        }

        /// <summary>
        /// Property representing the XamDiagram that this node is assigned to.
        /// </summary>
        internal XamDiagram? Diagram { get; set; }
    }
}
