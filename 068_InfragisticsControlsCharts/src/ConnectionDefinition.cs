using System;
using System.Linq;
using System.Windows;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// Defines a mapping from a given type from a data source as a connection.
    /// </summary>
    /// <remarks>
    /// <para class="body">
    /// A <see cref="ConnectionDefinition"/> is used to map a given type from a data source as a connection on a diagram.
    /// The start and end points as well as paths of the connecting lines will be automatically generated.
    /// </para>
    /// <para class="body">
    /// Within a <see cref="ConnectionDefinitionCollection"/> the <see cref="ConnectionDefinition"/> instances allow you to define a series of start and end node types for which
    /// the system will automatically generate connections between nodes in the <see cref="NodeDefinitionCollection"/> and <see cref="ConnectionDefinitionCollection"/>
    /// collections of a <see cref="XamDiagram"/>.
    /// </para>
    /// <para class="body">
    /// This instance of a connection definition will be used to automatically generate a single connection between objects of the <i>StartTargetType</i> and <i>EndTargetType</i>
    /// types.  This type of connection mapping may be useful to avoid repeating a series of NodeDefinition/ConnectionDefinition/NodeDefinition that may be
    /// found in other <see cref="ConnectionSourceDefinition"/> instances.  So for example you can define a creation chart as a series of 3 person nodes as a source target
    /// (Parent-Child definition), followed by 2 marriange connections between parents, and then followed by many other parent-child connections from each specific parent and their children.
    /// This allows very complex organization charts to be easily defined.
    /// </para>
    /// <para class="body">
    /// Note: that when the source data generates connections the actual node object will be used.  So in the customer type example noted above
    /// the the person customer object would be used as both the start and end nodes.  The use of node cloning, which would have one data item be
    /// the source of two visual nodes would require the use of a custom factory such as <see cref="ManualDiagramObjectFactory"/>.
    /// </para>
    /// <para class="body">
    /// Note: In the connection definition there are two members named <see cref="StartTargetType"/> and <see cref="EndTargetType"/>.  In the source
    /// definition definition the properties are named <see cref="ConnectionSourceDefinition.TargetType"/>.  It is important to note these differences when binding
    /// and setting values from code.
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
    ///     ConnectionDefinition marriageConnection = new ConnectionDefinition
    ///     {
    ///         StartTargetType = typeof(Person),
    ///         EndTargetType = typeof(Person)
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
    ///                                                       {
    ///                                                             .StartTargetType = GetType(Person),
    ///                                                             .EndTargetType = GetType(Person)
    ///                                                         }
    ///       
    ///     Dim personNode As NodeDefinition  = New NodeDefinition With { .TargetType = GetType(Person) }
    ///   
    ///     xamDiagram.ConnectionDefinitions.Add(marriageConnection)
    ///     xamDiagram.NodeDefinitions.Add(personNode);
    ///     xamDiagram.DataSource = oPeople
    /// 
    /// End Sub
    /// 
    /// </code>
    /// <para class="body">
    /// The XAML required to generate the <see cref="XamDiagram"/> and define the various connections would be:-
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
    /// <seealso cref="ConnectionSourceDefinition"/>
    /// <seealso cref="ConnectionDefinitionCollection"/>
    /// <seealso cref="NodeDefinition"/>
    public class ConnectionDefinition : ConnectionDefinitionBase
    {
        #region Constants

        /// <summary>
        /// Registration names. Each must equal its CLR property's name for XAML and bindings to
        /// resolve the property.
        /// </summary>
        private const string StartTargetTypePropertyName = "StartTargetType";
        private const string EndTargetTypePropertyName = "EndTargetType";

        #endregion

        #region Dependency properties
        /// <summary>
        /// Identifies the <see cref="StartTargetType"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StartTargetTypeProperty = DependencyProperty.Register(ConnectionDefinition.StartTargetTypePropertyName, typeof(Type), typeof(ConnectionDefinition));

        /// <summary>
        /// Identifies the <see cref="EndTargetType"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EndTargetTypeProperty = DependencyProperty.Register(ConnectionDefinition.EndTargetTypePropertyName, typeof(Type), typeof(ConnectionDefinition));
        #endregion

        #region Public properties

        #region Type
        /// <summary>
        /// Gets/sets the type of the starting node for which data objects instances of the connection will be sourced.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The <see cref="StartTargetType"/> defines the type for which an object within a <see cref="XamDiagram.DataSource"/> will be used to determine 
        /// which node to connect to its end target type via a connection on an <see cref="XamDiagram"/>.
        /// </para>
        /// <para class="body">
        /// When set this value will establish the <see cref="System.Type"/> on which to connect any objects within a <see cref="XamDiagram"/> to its 
        /// <see cref="EndTargetType"/>.  Additionally it will result in a connection element created via data templating and the connections will appear on an
        /// <see cref="XamDiagram"/> between the two elements in a <see cref="NodeDefinition"/>.
        /// </para>
        /// <para class="body">
        /// The <see cref="StartTargetType"/> property is used to determine the starting node to use for a conection.  The EndTargetType
        /// will be used to determine the end node to use for the connection.  The identifier for a NodeLink will simply be the start position followed by the end position (objects).
        /// This allows for 2 connections between two nodes to occur with the start point and end point reversed.
        /// </para>
        /// </remarks>
        /// <seealso cref="StartTargetTypeProperty"/>
        public Type StartTargetType
        {
            // Registered without metadata, so an unset value reads as null and no change callback
            // runs.
            get
            {
                // A null result means no start type is set.
                return (Type)this.GetValue(ConnectionDefinition.StartTargetTypeProperty);
            }
            // Unlike the paths of ConnectionSourceDefinition, changing this value does not make
            // the diagram rebuild its items.
            set
            {
                // A local value set here overrides style values and replaces a one-way binding on
                // the property.
                this.SetValue(ConnectionDefinition.StartTargetTypeProperty, value);
            }
        }

        /// <summary>
        /// Gets/sets the type of the ending node for which data objects instances of the connection will be sourced.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The <see cref="EndTargetType"/> defines the type for which an object within a <see cref="XamDiagram.DataSource"/> will be used to determine 
        /// which node to connect to with its starting target type via a connection on an <see cref="XamDiagram"/>.
        /// </para>
        /// <para class="body">
        /// When set this value will establish the <see cref="System.Type"/> on which to connect any objects within a <see cref="XamDiagram"/> to its 
        /// <see cref="StartTargetType"/>.  Additionally it will result in a connection element created via data templating and the connections will appear on an
        /// <see cref="XamDiagram"/> between the two elements in a <see cref="NodeDefinition"/>.
        /// </para>
        /// <para class="body">
        /// The <see cref="EndTargetType"/> property is used to determine the starting node to use for a conection.  The EndTargetType
        /// will be used to determine the end node to use for the connection.  The identifier for a NodeLink will simply be the start position followed by the end position (objects).
        /// This allows for 2 connections between two nodes to occur with the start point and end point reversed.
        /// </para>
        /// </remarks>
        /// <seealso cref="EndTargetTypeProperty"/>
        public Type EndTargetType
        {
            // Like StartTargetType: default null, no change callback.
            get
            {
                // A null result means no end type is set.
                return (Type)this.GetValue(ConnectionDefinition.EndTargetTypeProperty);
            }
            // Start and end may name the same type, which makes connections between items of one
            // type.
            set
            {
                // The diagram is not rebuilt by this assignment.
                this.SetValue(ConnectionDefinition.EndTargetTypeProperty, value);
            }
        }

        #endregion //Type
        #endregion // Public properties

    }
}
