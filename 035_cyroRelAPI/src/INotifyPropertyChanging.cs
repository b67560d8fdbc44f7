using System.ComponentModel;

namespace cyroRel.API
{
    /// <summary>
    /// Describes a notify property changing interface
    /// </summary>
    /// <typeparam name="T">the generic property type to provide common values for ths change event</typeparam>
    public interface INotifyPropertyChanging<T> : INotifyPropertyChanging
    {
        /// <summary>
        /// An event that notifies about a property changing event.
        /// </summary>
        event PropertyChangingEventHandler<T> PropertyChanging;
    }
}
