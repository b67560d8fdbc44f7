// Stand-in for Infragistics WPF core internals (InfragisticsWPF, Infragistics.Windows.Internal), not served by any registry.
// Written minimally for the repo's Infragistics fragments (071, 069, 068).
namespace Infragistics.Windows.Internal
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Threading;

    /// <summary>Watches a property (path) of an object through a binding and calls back when its value changes.</summary>
    public class PropertyValueTracker : DependencyObject
    {
        public delegate void PropertyValueChangedHandler();

        private static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register("Target", typeof(object), typeof(PropertyValueTracker), new PropertyMetadata(null, OnTargetChanged));

        private readonly PropertyValueChangedHandler handler;
        private readonly bool asyncCallback;
        private DispatcherOperation pending;

        public PropertyValueTracker(object source, string propertyPath, PropertyValueChangedHandler handler)
            : this(source, propertyPath, handler, false)
        {
        }

        public PropertyValueTracker(object source, string propertyPath, PropertyValueChangedHandler handler, bool asyncCallback)
            : this(source, new PropertyPath(propertyPath), handler, asyncCallback)
        {
        }

        public PropertyValueTracker(object source, DependencyProperty property, PropertyValueChangedHandler handler, bool asyncCallback)
            : this(source, new PropertyPath(property), handler, asyncCallback)
        {
        }

        private PropertyValueTracker(object source, PropertyPath path, PropertyValueChangedHandler handler, bool asyncCallback)
        {
            this.handler = handler;
            this.asyncCallback = asyncCallback;
            this.Source = source;
            BindingOperations.SetBinding(this, TargetProperty, new Binding { Source = source, Path = path, Mode = BindingMode.OneWay });
        }

        public object Source { get; }

        public object Target => this.GetValue(TargetProperty);

        private static void OnTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var t = (PropertyValueTracker)d;
            if (t.handler == null)
                return;
            if (!t.asyncCallback)
            {
                t.handler();
                return;
            }

            if (t.pending == null || t.pending.Status != DispatcherOperationStatus.Pending)
                t.pending = t.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => t.handler()));
        }
    }

    /// <summary>A value that raises PropertyChanged when it changes.</summary>
    public class SimpleValueHolder<T> : INotifyPropertyChanged
    {
        private T value;

        public SimpleValueHolder(T value) => this.value = value;

        public event PropertyChangedEventHandler PropertyChanged;

        public T Value
        {
            get => this.value;
            set
            {
                if (Equals(this.value, value))
                    return;
                this.value = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Value)));
            }
        }
    }

    /// <summary>Supplies the property descriptors of a data source's items.</summary>
    public class PropertyDescriptorProvider
    {
        public PropertyDescriptorProvider(object key, PropertyDescriptorCollection properties)
        {
            this.Key = key;
            this.Properties = properties;
        }

        public object Key { get; }
        public object Source => this.Key;
        public string Name => this.Key as string ?? (this.Key as Type)?.Name;
        public PropertyDescriptorCollection Properties { get; }
    }
}
