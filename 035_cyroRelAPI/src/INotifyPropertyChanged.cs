using System.ComponentModel;

namespace cyroRel.API
{
    /// <summary>
    /// Describes a notify property changed interface
    /// </summary>
    /// <typeparam name="T">the generic property type to provide common values for ths change event</typeparam>
    public interface INotifyPropertyChanged<T> : INotifyPropertyChanged
    {
        /// <summary>
        /// An event that notifies about a property changed event.
        /// </summary>
        event PropertyChangedEventHandler<T> PropertyChanged;
    }
}
