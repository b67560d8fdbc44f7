using System;
using System.Linq;
using System.Windows;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// Defines a mapping from a given type from a data source as a connection point for a node.
    /// </summary>
    /// <remarks>
    /// <para class="body">
    /// A <see cref="ConnectionPointDefinition"/> is used to map a given type from a data source as a connection point on a node.
    /// </para>
    /// <para class="body">
    /// Within a <see cref="ConnectionPointDefinitionCollection"/> the <see cref="ConnectionPointDefinition"/> instances allow you to define a
    /// series of connection points on nodes which bind a name and position.
    /// </para>
    /// </remarks>
    public class ConnectionPointDefinition : FrameworkElement
    {
        #region Constants

        private const string TargetTypePropertyName = "TargetType";
        private const string NameMemberPathPropertyName = "NameMemberPath";
        private const string PositionMemberPathPropertyPosition = "PositionMemberPath";

        #endregion // Constants

        #region Members

        /// <summary>
        /// A target type change rebuilds the diagram's items. A definition not yet in a diagram
        /// just keeps the value.
        /// </summary>
        private static void OnTargetTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only on this type, so d is always a
            // ConnectionPointDefinition.
            ConnectionPointDefinition instance = (ConnectionPointDefinition)d;

            if (instance.Diagram != null)
                instance.Diagram.InitializeItemsSource();
        }

        /// <summary>
        /// The name path is part of how points are built, so a change rebuilds the diagram's items.
        /// </summary>
        private static void OnNameMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ConnectionPointDefinition instance = (ConnectionPointDefinition)d;

            if (instance.Diagram != null)
                instance.Diagram.InitializeItemsSource();
        }

        /// <summary>
        /// Same rule for the position path: rebuild only while attached to a diagram.
        /// </summary>
        private static void OnPositionMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ConnectionPointDefinition instance = (ConnectionPointDefinition)d;

            if (instance.Diagram != null)
                instance.Diagram.InitializeItemsSource();
        }

        #endregion

        #region Dependency properties
        /// <summary>
        /// Identifies the <see cref="TargetType"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TargetTypeProperty = DependencyProperty.Register("TargetType", typeof(System.Type), typeof(ConnectionPointDefinition), new PropertyMetadata(new PropertyChangedCallback(OnTargetTypeChanged)));

        /// <summary>
        /// Identifies the <see cref="NameMemberPath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty NameMemberPathProperty = DependencyProperty.Register("NameMemberPath", typeof(string), typeof(ConnectionPointDefinition), new PropertyMetadata(new PropertyChangedCallback(OnNameMemberPathChanged)));

        /// <summary>
        /// Identifies the <see cref="PositionMemberPath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PositionMemberPathProperty = DependencyProperty.Register("PositionMemberPath", typeof(string), typeof(ConnectionPointDefinition), new PropertyMetadata(new PropertyChangedCallback(OnPositionMemberPathChanged)));
        #endregion 

        #region Public properties

        #region TargetType
        /// <summary>
        /// Gets/sets the type of the starting node for which data objects instances of connection points will be sourced.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The <see cref="TargetType"/> defines the type for which an object within a <see cref="XamDiagram.DataSource"/> will be used to determine 
        /// which node a connection point will be created.
        /// </para>
        /// </remarks>
        /// <seealso cref="TargetTypeProperty"/>
        public Type TargetType
        {
            // Reads null until a type is set.
            get
            {
                return (Type)this.GetValue(ConnectionPointDefinition.TargetTypeProperty);
            }
            // The change callback runs only when the effective value actually changes. Setting the
            // same type again triggers no rebuild.
            set
            {
                this.SetValue(ConnectionPointDefinition.TargetTypeProperty, value);
            }
        }

        #endregion //TargetType

        #region NameMemberPath

        /// <summary>
        /// Gets or sets the binding path to the name of connection points.
        /// </summary>
        /// <seealso cref="NameMemberPathProperty"/>
        public string NameMemberPath
        {
            // Reads null until a path is set.
            get
            {
                return (string)this.GetValue(ConnectionPointDefinition.NameMemberPathProperty);
            }
            // A change rebuilds items through OnNameMemberPathChanged, but only while attached.
            set
            {
                this.SetValue(ConnectionPointDefinition.NameMemberPathProperty, value);
            }
        }

        #endregion // NameMemberPath

        #region PositionMemberPath

        /// <summary>
        /// Gets or sets the binding path to the position of connection points.
        /// </summary>
        /// <seealso cref="PositionMemberPathProperty"/>
        public string PositionMemberPath
        {
            // Reads null until a path is set.
            get
            {
                return (string)this.GetValue(ConnectionPointDefinition.PositionMemberPathProperty);
            }
            // A change rebuilds items through OnPositionMemberPathChanged, but only while
            // attached.
            set
            {
                this.SetValue(ConnectionPointDefinition.PositionMemberPathProperty, value);
            }
        }

        #endregion // PositionMemberPath

        #endregion // Public properties

        #region Internal properties

        /// <summary>
        /// Set when the definition is added to a ConnectionPointDefinitionCollection and cleared
        /// when it is removed. Null while no diagram holds it.
        /// </summary>
        internal XamDiagram Diagram
        { get; set; }

        #endregion // Internal properties

        /// <summary>
        /// Derives from FrameworkElement, so the collection can reparent it into the diagram's
        /// helper panel.
        /// </summary>
        public ConnectionPointDefinition() { }
    }
}
