using System.Windows;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// Provides ConnectionStyle for the XamDiagram.
    /// </summary>
    public abstract class ConnectionDefinitionBase : FrameworkElement
    {
        /// <summary>
        /// Name passed to DependencyProperty.Register below. It must match the CLR property name
        /// for XAML and bindings to resolve the property.
        /// </summary>
        private const string ConnectionStylePropertyName = "ConnectionStyle";

        /// <summary>
        /// Returns or sets the Style for the connection between ConnectionPoints.
        /// </summary>
        public Style ConnectionStyle
        {
            get { return (Style)this.GetValue(ConnectionStyleProperty); }
            set { this.SetValue(ConnectionStyleProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ConnectionStyle"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ConnectionStyleProperty = DependencyProperty.Register(ConnectionStylePropertyName, typeof(Style), typeof(ConnectionDefinitionBase), new PropertyMetadata(OnConnectionStyleChanged));

        /// <summary>
        /// Shared change callback. A new connection style is not applied to existing connections in
        /// place. It triggers a full rebuild of the owning diagram from its items source.
        /// </summary>
        private static void OnConnectionStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The local named diagram is the connection definition itself, not the XamDiagram.
            var diagram = (ConnectionDefinitionBase)d;
            // Diagram stays null until this definition is assigned to a XamDiagram. Until then a
            // style change only stores the value and rebuilds nothing.
            if (diagram.Diagram is not null)
            {
                diagram.Diagram.InitializeItemsSource();
            }
        }

        /// <summary>
        /// Property representing the XamDiagram that this connection is assigned to.
        /// </summary>
        internal XamDiagram? Diagram { get; set; }

        /// <summary>
        /// Initializes a new instance of <see cref="ConnectionDefinitionBase"/>
        /// </summary>
        protected ConnectionDefinitionBase()
        {
        }
    }
}
