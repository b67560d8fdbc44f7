// Stand-in for Infragistics WPF core base classes (InfragisticsWPF), not served by any registry.
namespace Infragistics
{
    using System.ComponentModel;
    using System.Windows;

    /// <summary>A DependencyObject that raises PropertyChanged.</summary>
    public abstract class DependencyObjectNotifier : DependencyObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected internal void RaisePropertyChangedEvent(string propertyName)
        {
            this.OnPropertyChanged(propertyName);
        }
    }

    /// <summary>A plain object that raises PropertyChanged.</summary>
    public abstract class PropertyChangeNotifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected internal void RaisePropertyChangedEvent(string propertyName)
        {
            this.OnPropertyChanged(propertyName);
        }
    }
}

namespace Infragistics.Windows.Selection
{
    /// <summary>An item that the selection strategy can select.</summary>
    public interface ISelectableItem
    {
        bool IsSelectable { get; }
        bool IsSelected { get; }
        bool IsTabStop { get; }
    }
}
