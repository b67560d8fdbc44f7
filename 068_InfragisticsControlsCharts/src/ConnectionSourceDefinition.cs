using System;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// Defines a mapping from a given type from a data source as a connection.
    /// </summary>
    /// <remarks>
    /// <para class="body">
    /// A <see cref="ConnectionSourceDefinition"/> is used to map a given type from a data source as a connection on a diagram.
    /// The start and end points as well as paths of lines will be automatically generated.
    /// </para>
    /// <para class="body">
    /// Within a <see cref="ConnectionDefinitionCollection"/> the <see cref="ConnectionDefinition"/> instances allow you to define a series of start and end node types for which
    /// the system will automatically generate connections between nodes in the <see cref="NodeDefinitionCollection"/> and <see cref="ConnectionDefinitionCollection"/>
    /// collections of a <see cref="XamDiagram"/>.
    /// </para>
    /// </remarks>
    /// <example>
    /// <para class="body">
    /// Example: The code required to define a simple pair of connections between three people.
    /// </para>
    /// <para class="body">
    /// To automatically create nodes for each instance of the Person type within a collection as a source.
    /// Along with connections between each to Mary and then between Mary and John.
    /// The following code shows how this could be done.
    /// </para>
    /// 
    /// <code language="C#">
    /// public class Person
    /// {
    ///     public string Name { get; set; }
    /// }
    /// 
    /// private ObservableCollection{Person} People { get; set; }
    /// public Window1()
    /// {
    ///     People = new ObservableCollection{Person};
    ///     Person john = new Person() { Name = "John" };
    ///     Person mary = new Person() { Name = "Mary" };
    ///     Person sally = new Person() { Name = "Sally" };
    /// 
    ///     People.Add(john);
    ///     People.Add(mary);
    ///     People.Add(sally);
    /// 
    ///     marriageConnection = new ConnectionSourceDefinition
    ///     {
    ///         StartNodeMemberPath = "Person",
    ///         EndNodeMemberPath = "Marry"
    ///     };
    ///     
    ///     NodeDefinition personNode = new NodeDefinition { TargetType = typeof(Person) } 
    /// 
    ///     xamDiagram.ConnectionDefinitions.Add(marriageConnection);
    ///     xamDiagram.NodeDefinitions.Add(personNode);
    ///     xamDiagram.DataSource = People;
    /// 
    /// }
    /// 
    /// </code>
    /// <code language="Visual Basic">
    /// public class Person
    ///     Public Property Name As String
    /// End Class
    /// 
    /// Private oPeople As ObservableCollection(Of Person)
    /// 
    /// Public Sub New()
    ///     Person john = new Person { Name = "John" }
    ///     Person mary = new Person { Name = "Mary" }
    ///     Person sally = new Person { Name = "Sally" }
    ///   
    ///     oPeople.Add(john)
    ///     oPeople.Add(mary)
    ///     oPeople.Add(sally)
    ///    
    ///     Dim marriageConnection As ConnectionDefinition = new ConnectionDefinition With
    ///                                                         { _
    ///                                                             .StartTargetType = GetType(Person), _
    ///                                                             .EndTargetType = GetType(Person) _
    ///                                                         }
    ///      
    ///     
    ///     Dim personNode As NodeDefinition  = New NodeDefinition With { .TargetType = GetType(Person) } 
    ///     
    ///     xamDiagram.ConnectionDefinitions.Add(marriageConnection)
    ///     xamDiagram.NodeDefinitions.Add(personNode)
    ///     xamDiagram.DataSource = oPeople 
    /// 
    /// End Sub
    /// 
    /// </code>
    /// <para class="body">
    /// The XAML required to generate the <see cref="XamDiagram"/> and define the left/right conneciton definitions would be:-
    /// </para>
    /// <code language="XAML">
    /// <igChart:XamDiagram Loaded="XamDiagram_Loaded">
    ///   <igChart:XamDiagram.ConnectionDefinitions>
    ///     <igChart:ConnectionDefinition StartTargetType="{x:Type data:Person}" EndTargetType="{x:Type data:Person}" />
    ///   </igChart:XamDiagram.ConnectionDefinitions>
    /// </igChart:XamDiagram>
    /// </code> 
    /// <code language="Visual Basic">
    /// <igChart:XamDiagram Loaded="XamDiagram_Loaded">
    ///   <igChart:XamDiagram.ConnectionDefinitions>
    ///     <igChart:ConnectionDefinition StartTargetType="data:Person" EndTargetType="data:Person" />
    ///   </igChart:XamDiagram.ConnectionDefinitions>
    /// </igChart:XamDiagram>
    /// </code>
    /// </example>
    /// <seealso cref="ConnectionDefinition"/>
    /// <seealso cref="ConnectionDefinitionCollection"/>
    /// <seealso cref="NodeDefinition"/>
    public class ConnectionSourceDefinition : ConnectionDefinitionBase
    {
        #region Constants

        /// <summary>
        /// Registration names. Each must equal its CLR property's name for XAML and bindings to
        /// resolve the property.
        /// </summary>
        private const string TargetTypePropertyName = "TargetType";
        private const string StartNodeMemberPathPropertyName = "StartNodeMemberPath";
        private const string EndNodeMemberPathPropertyName = "EndNodeMemberPath";
        private const string StartNodeKeyMemberPathPropertyName = "StartNodeKeyMemberPath";
        private const string EndNodeKeyMemberPathPropertyName = "EndNodeKeyMemberPath";
        private const string StartNodeConnectionPointNameMemberPathPropertyName = "StartNodeConnectionPointNameMemberPath";
        private const string EndNodeConnectionPointNameMemberPathPropertyName = "EndNodeConnectionPointNameMemberPath";
        private const string DisplayMemberPathPropertyName = "DisplayMemberPath";

        #endregion // Constants

        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="TargetType"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TargetTypeProperty = DependencyProperty.Register(TargetTypePropertyName, typeof(Type), typeof(ConnectionSourceDefinition), new PropertyMetadata(new PropertyChangedCallback(OnTargetTypeChanged)));

        /// <summary>
        /// Identifies the <see cref="StartNodeMemberPath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StartNodeMemberPathProperty = DependencyProperty.Register(StartNodeMemberPathPropertyName, typeof(string), typeof(ConnectionSourceDefinition), new PropertyMetadata(new PropertyChangedCallback(OnStartNodeMemberPathChanged)));

        /// <summary>
        /// Identifies the <see cref="EndNodeMemberPath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EndNodeMemberPathProperty = DependencyProperty.Register(EndNodeMemberPathPropertyName, typeof(string), typeof(ConnectionSourceDefinition), new PropertyMetadata(new PropertyChangedCallback(OnEndNodeMemberPathChanged)));

        /// <summary>
        /// Identifies the <see cref="StartNodeKeyMemberPath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StartNodeKeyMemberPathProperty = DependencyProperty.Register(StartNodeKeyMemberPathPropertyName, typeof(string), typeof(ConnectionSourceDefinition), new PropertyMetadata(new PropertyChangedCallback(OnStartNodeKeyMemberPathChanged)));

        /// <summary>
        /// Identifies the <see cref="EndNodeKeyMemberPath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EndNodeKeyMemberPathProperty = DependencyProperty.Register(EndNodeKeyMemberPathPropertyName, typeof(string), typeof(ConnectionSourceDefinition), new PropertyMetadata(new PropertyChangedCallback(OnEndNodeKeyMemberPathChanged)));

        /// <summary>
        /// Identifies the <see cref="StartNodeConnectionPointNameMemberPath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StartNodeConnectionPointNameMemberPathProperty = DependencyProperty.Register(StartNodeConnectionPointNameMemberPathPropertyName, typeof(string), typeof(ConnectionSourceDefinition), new PropertyMetadata(new PropertyChangedCallback(OnStartNodeConnectionPointNameMemberPathChanged)));

        /// <summary>
        /// Identifies the <see cref="EndNodeConnectionPointNameMemberPath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EndNodeConnectionPointNameMemberPathProperty = DependencyProperty.Register(EndNodeConnectionPointNameMemberPathPropertyName, typeof(string), typeof(ConnectionSourceDefinition), new PropertyMetadata(new PropertyChangedCallback(OnEndNodeConnectionPointNameMemberPathChanged)));

        /// <summary>
        /// Identifies the <see cref="DisplayMemberPath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register(DisplayMemberPathPropertyName, typeof(string), typeof(ConnectionSourceDefinition), new PropertyMetadata(new PropertyChangedCallback(OnDisplayMemberPathChanged)));
        #endregion //Dependency properties

        #region Public properties

        #region Type
        /// <summary>
        /// Gets/sets the type of the object that we will be sourcing our connections from.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The <see cref="TargetType"/> defines the type for which an object within a <see cref="XamDiagram.DataSource"/> will be used to determine 
        /// the preperties for the <see cref="StartNodeMemberPath"/> and <see cref="EndNodeMemberPath"/> properties so that a starting node and ending node 
        /// can be determined.
        /// </para>
        /// <para class="body">
        /// When set this value will establish the <see cref="System.Type"/> on which to connect any objects within a <see cref="XamDiagram"/> to an 
        /// ending node.  Additionally it will result in a connection element created via data templating and the connections will appear on an
        /// <see cref="XamDiagram"/> between the two elements in a <see cref="NodeDefinition"/>.
        /// </para>
        /// </remarks>
        /// <seealso cref="TargetTypeProperty"/>
        public Type TargetType
        {
            // Reads null until a type is set, because the registration gives no default.
            get
            {
                return (Type)this.GetValue(ConnectionSourceDefinition.TargetTypeProperty);
            }
            // OnTargetTypeChanged runs only when the effective value changes. Assigning the same
            // type again does nothing further.
            set
            {
                this.SetValue(ConnectionSourceDefinition.TargetTypeProperty, value);
            }
        }

        /// <summary>
        /// Connections are derived from this type, so a change rebuilds the diagram's items.
        /// Definitions with no diagram skip the rebuild.
        /// </summary>
        private static void OnTargetTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only on this type, so the cast always matches.
            ConnectionSourceDefinition instance = (ConnectionSourceDefinition)d;

            if (instance.Diagram != null)
            {
                instance.Diagram.InitializeItemsSource();
            }
        }
        #endregion //Type		
        #region StartNodeMemberPath

        /// <summary>
        /// Gets or sets the property path to the objects in the <see cref="XamDiagram.DataSource"/> that will be used to determine which is the start node of the connection to create.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The <see cref="StartNodeMemberPath"/> defines the name of the sub object or property within a source object like a collection or underlying class that 
        /// will be used to find the object specified by the <see cref="StartNodeKeyMemberPath"/> to determine the object which will be represented as the start node for the connection.
        /// </para>
        /// <para class="body">
        /// For example if you have a class named <i>Person</i> with a property named <i>Name</i> there may be a property named <i>Boss</i> which will hold a reference to the person object of their boss.
        /// You would set this property to <i>Boss</i> in that case.  This means each person object would have a property <i>Boss</i> which could hold the object that represents the Boss of that person.
        /// </para>
        /// </remarks>
        /// <seealso cref="StartNodeMemberPathProperty"/>
        public string StartNodeMemberPath
        {
            // Reads null until a path is set.
            get
            {
                return (string)this.GetValue(ConnectionSourceDefinition.StartNodeMemberPathProperty);
            }
            // A new value rebuilds the items through OnStartNodeMemberPathChanged while a diagram
            // is attached.
            set
            {
                this.SetValue(ConnectionSourceDefinition.StartNodeMemberPathProperty, value);
            }
        }

        /// <summary>
        /// The start node is resolved through this path, so a change rebuilds every connection from
        /// the data source.
        /// </summary>
        private static void OnStartNodeMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ConnectionSourceDefinition instance = (ConnectionSourceDefinition)d;

            if (instance.Diagram != null)
            {
                instance.Diagram.InitializeItemsSource();
            }
        }
        #endregion //StartNodeMemberPath

        #region EndNodeMemberPath

        /// <summary>
        /// Gets or sets the property path to the objects in the <see cref="XamDiagram.DataSource"/> that will be used to determine which is the end node of the connection to create.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The <see cref="EndNodeMemberPath"/> defines the name of the sub object or property within a source object like a collection or underlying class that 
        /// will be used to find the object specified by the <see cref="EndNodeKeyMemberPath"/> to determine the object which will be represented as the end node for the connection.
        /// </para>
        /// <para class="body">
        /// For example if you have a class named <i>Person</i> with a property named <i>Name</i> there may be a property named <i>Spouse</i> which will hold a reference to the person object of their spouse
        /// You would set this property to <i>Spouse</i> in that case.  This means each person object would have a property <i>Spouse</i> which could hold the object that represents the spouse of that person.
        /// </para>
        /// </remarks>
        /// <seealso cref="EndNodeMemberPathProperty"/>
        public string EndNodeMemberPath
        {
            // Reads null until a path is set.
            get
            {
                return (string)this.GetValue(ConnectionSourceDefinition.EndNodeMemberPathProperty);
            }
            // A new value rebuilds the items through OnEndNodeMemberPathChanged while a diagram is
            // attached.
            set
            {
                this.SetValue(ConnectionSourceDefinition.EndNodeMemberPathProperty, value);
            }
        }

        /// <summary>
        /// The end node is resolved through this path, so a change rebuilds every connection from
        /// the data source.
        /// </summary>
        private static void OnEndNodeMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ConnectionSourceDefinition instance = (ConnectionSourceDefinition)d;

            if (instance.Diagram != null)
            {
                instance.Diagram.InitializeItemsSource();
            }
        }
        #endregion // EndNodeMemberPath

        #region StartNodeKeyMemberPath

        /// <summary>
        /// Gets or sets the property path to the list of objects in the <see cref="XamDiagram.DataSource"/> that will be used to retreive the start node object for the connection.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The <see cref="StartNodeKeyMemberPath"/> defines the name of the object or property within a list of source objects that 
        /// will be used to find an object specified by the value retreived from <see cref="StartNodeMemberPath"/>/<see cref="StartNodeKeyMemberPath"/>, ultimately determining what object
        /// will be represented as the start node for the connection.
        /// </para>
        /// <para class="body">
        /// For example if you have a class named <i>Person</i> with a property named <i>Name</i> there may be a property named <i>Boss</i> which will hold a reference to the person object of their boss.
        /// You would set this property to <i>Name</i> in that case.  This means each person object would have a property <i>Boss</i> which could hold the property <i>Name</i> of the person
        /// who represents their boss.
        /// </para>
        /// </remarks>
        /// <seealso cref="StartNodeKeyMemberPathProperty"/>
        public string StartNodeKeyMemberPath
        {
            // Reads null until a path is set.
            get
            {
                return (string)this.GetValue(ConnectionSourceDefinition.StartNodeKeyMemberPathProperty);
            }
            // A new value reaches the virtual OnStartNodeKeyMemberPathChanged hook below.
            set
            {
                this.SetValue(ConnectionSourceDefinition.StartNodeKeyMemberPathProperty, value);
            }
        }

        /// <summary>
        /// Forwards to a protected virtual hook so subclasses can react, passing the old and new
        /// paths.
        /// </summary>
        private static void OnStartNodeKeyMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ConnectionSourceDefinition)d).OnStartNodeKeyMemberPathChanged((string)e.OldValue, (string)e.NewValue);
        }

        /// <summary>
        /// Raised when the <see cref="StartNodeKeyMemberPath"/> property is changed.
        /// </summary>
        /// <param name="oldValue">The previous value of <see cref="StartNodeKeyMemberPath"/>.</param>
        /// <param name="newValue">The new value of <see cref="StartNodeKeyMemberPath"/>.</param>
        protected virtual void OnStartNodeKeyMemberPathChanged(string oldValue, string newValue)
        {
            // Only the base version rebuilds the items. An override that does not call base skips
            // the rebuild.
            if (this.Diagram != null)
                this.Diagram.InitializeItemsSource();
        }

        #endregion //StartNodeKeyMemberPath

        #region EndNodeKeyMemberPath
        /// <summary>
        /// Gets or sets the property path to the list of objects in the <see cref="XamDiagram.DataSource"/> that will be used to retreive the end node object for the connection.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The <see cref="EndNodeKeyMemberPath"/> defines the name of the object or property within a list of source objects that 
        /// will be used to find an object specified by the value retreived from <see cref="EndNodeMemberPath"/>/<see cref="EndNodeKeyMemberPath"/>, ultimately determining what object
        /// will be represented as the end node for the connection.
        /// </para>
        /// <para class="body">
        /// For example if you have a class named <i>Person</i> with a property named <i>Name</i> there may be a property named <i>Spouse</i> which will hold a reference to the person object of their spouse.
        /// You would set this property to <i>Name</i> in that case.  This means each person object would have a property <i>Spouse</i> which could hold the property <i>Name</i> of the person
        /// who represents their spouse.
        /// </para>
        /// </remarks>
        /// <seealso cref="EndNodeKeyMemberPathProperty"/>
        public string EndNodeKeyMemberPath
        {
            // Reads null until a path is set.
            get
            {
                return (string)this.GetValue(ConnectionSourceDefinition.EndNodeKeyMemberPathProperty);
            }
            // A new value reaches the virtual OnEndNodeKeyMemberPathChanged hook below.
            set
            {
                this.SetValue(ConnectionSourceDefinition.EndNodeKeyMemberPathProperty, value);
            }
        }

        /// <summary>
        /// Forwards to a protected virtual hook so subclasses can react, passing the old and new
        /// paths.
        /// </summary>
        private static void OnEndNodeKeyMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ConnectionSourceDefinition)d).OnEndNodeKeyMemberPathChanged((string)e.OldValue, (string)e.NewValue);
        }

        /// <summary>
        /// Raised when the <see cref="EndNodeKeyMemberPath"/> property is changed.
        /// </summary>
        /// <param name="oldValue">The previous value of <see cref="EndNodeKeyMemberPath"/>.</param>
        /// <param name="newValue">The new value of <see cref="EndNodeKeyMemberPath"/>.</param>
        protected virtual void OnEndNodeKeyMemberPathChanged(string oldValue, string newValue)
        {
            // Only the base version rebuilds the items. An override that does not call base skips
            // the rebuild.
            if (this.Diagram != null)
                this.Diagram.InitializeItemsSource();
        }
        #endregion // EndNodeKeyMemberPath

        #region StartNodeConnectionPointNameMemberPath

        /// <summary>
        /// Gets or sets the property path to the connection point for the start node object for the connection.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The <b>StartNodeConnectionPointNameMemberPath</b> of the source type referenced by the <see cref="StartNodeMemberPath"/> that has a 
        /// valid <see cref="DiagramConnectionPoint.Name"/> value to identity a valid <see cref="DiagramConnectionPoint"/> instance in that source's 
        /// <see cref="DiagramConnectionPoint.Name"/> collection.
        /// </para>
        /// </remarks>
        /// <seealso cref="StartNodeConnectionPointNameMemberPathProperty"/>
        public string StartNodeConnectionPointNameMemberPath
        {
            // Reads null until a path is set.
            get
            {
                return (string)this.GetValue(ConnectionSourceDefinition.StartNodeConnectionPointNameMemberPathProperty);
            }
            // A new value rebuilds the items through the static callback while a diagram is
            // attached.
            set
            {
                this.SetValue(ConnectionSourceDefinition.StartNodeConnectionPointNameMemberPathProperty, value);
            }
        }

        /// <summary>
        /// Which connection point the start attaches to depends on this path, so a change rebuilds
        /// the items.
        /// </summary>
        private static void OnStartNodeConnectionPointNameMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ConnectionSourceDefinition instance = (ConnectionSourceDefinition)d;

            if (instance.Diagram != null)
            {
                instance.Diagram.InitializeItemsSource();
            }
        }
        #endregion // StartNodeConnectionPointNameMemberPath

        #region EndNodeConnectionPointNameMemberPath

        /// <summary>
        /// Gets or sets the property path to the connection point for the end node object for the connection.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The <b>EndNodeConnectionPointNameMemberPath</b> of the source type referenced by the <see cref="EndNodeMemberPath"/> that has a 
        /// valid <see cref="DiagramConnectionPoint.Name"/> value to identity a valid <see cref="DiagramConnectionPoint"/> instance in that source's 
        /// <see cref="DiagramConnectionPoint.Name"/> collection.
        /// </para>
        /// </remarks>
        /// <seealso cref="EndNodeConnectionPointNameMemberPathProperty"/>
        public string EndNodeConnectionPointNameMemberPath
        {
            // Reads null until a path is set.
            get
            {
                return (string)this.GetValue(ConnectionSourceDefinition.EndNodeConnectionPointNameMemberPathProperty);
            }
            // A new value rebuilds the items through the static callback while a diagram is
            // attached.
            set
            {
                this.SetValue(ConnectionSourceDefinition.EndNodeConnectionPointNameMemberPathProperty, value);
            }
        }

        /// <summary>
        /// Which connection point the end attaches to depends on this path, so a change rebuilds
        /// the items.
        /// </summary>
        private static void OnEndNodeConnectionPointNameMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ConnectionSourceDefinition instance = (ConnectionSourceDefinition)d;

            if (instance.Diagram != null)
            {
                instance.Diagram.InitializeItemsSource();
            }
        }

        #endregion // EndNodeConnectionPointNameMemberPath

        #region DisplayMemberPath

        /// <summary>
        /// Gets or sets the path of the property to use as the visual content of the connection.
        /// </summary>
        /// <seealso cref="DisplayMemberPathProperty"/>
        public string DisplayMemberPath
        {
            // Reads null until a path is set.
            get
            {
                return (string)this.GetValue(ConnectionSourceDefinition.DisplayMemberPathProperty);
            }
            // A new value reaches the virtual OnDisplayMemberPathChanged hook below.
            set
            {
                this.SetValue(ConnectionSourceDefinition.DisplayMemberPathProperty, value);
            }
        }

        /// <summary>
        /// Forwards to a protected virtual hook so subclasses can react, passing the old and new
        /// paths.
        /// </summary>
        private static void OnDisplayMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ConnectionSourceDefinition)d).OnDisplayMemberPathChanged((string)e.OldValue, (string)e.NewValue);
        }

        /// <summary>
        /// Called when the value of the <see cref="DisplayMemberPath"/> property has changed.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        protected virtual void OnDisplayMemberPathChanged(string oldValue, string newValue)
        {
            // A change to what connections display also rebuilds all items. An override that does
            // not call base skips this.
            if (this.Diagram != null)
                this.Diagram.InitializeItemsSource();
        }
        #endregion // DisplayMemberPath
        #endregion //Public properties
    }
}
