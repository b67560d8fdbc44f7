namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// Enum that defines the methods through which a container should populate its children.
    /// </summary>
    internal enum ConnectionOrigin
    {
        /// <summary>
        /// None means no source has been chosen yet.
        /// </summary>
        None,
        Children,
        ChildKeys,
        ConnectionsSource,
    }
}
