// Stand-in for the Infragistics WPF XamPropertyGrid, not served by any registry.
// Generates the property items of the selected object through TypeDescriptor for real; there is no visual template.
namespace Infragistics.Controls.Editors
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public class PropertyGenerationOptions
    {
        public bool IncludeNonBrowsable { get; set; }
    }

    /// <summary>One property of the selected object.</summary>
    public class PropertyGridPropertyItem : INotifyPropertyChanged
    {
        private readonly object owner;
        private readonly PropertyDescriptor descriptor;

        public PropertyGridPropertyItem(object owner, PropertyDescriptor descriptor)
        {
            this.owner = owner;
            this.descriptor = descriptor;
            this.PropertyName = descriptor.Name;
            this.DisplayName = descriptor.DisplayName;
            this.Description = descriptor.Description;
            this.Category = descriptor.Category;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string PropertyName { get; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public Type PropertyType => this.descriptor.PropertyType;
        public bool IsReadOnly => this.descriptor.IsReadOnly;

        public object Value
        {
            get => this.descriptor.GetValue(this.owner);
            set
            {
                this.descriptor.SetValue(this.owner, value);
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Value)));
            }
        }
    }

    /// <summary>Makes the property items of an object from its TypeDescriptor properties.</summary>
    public class TypeDescriptorPropertyGenerator
    {
        public virtual List<PropertyGridPropertyItem> GenerateProperties(object forObject, PropertyGenerationOptions generationOptions, PropertyGridPropertyItem forPropertyItem)
        {
            var result = new List<PropertyGridPropertyItem>();
            if (forObject == null)
                return result;
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(forObject))
            {
                if (pd.IsBrowsable || generationOptions?.IncludeNonBrowsable == true)
                    result.Add(new PropertyGridPropertyItem(forObject, pd));
            }

            return result;
        }
    }

    public class PropertyGridEditorDefinition : DependencyObject
    {
        public string PropertyName { get; set; }
        public Type TargetType { get; set; }
        public DataTemplate EditTemplate { get; set; }
    }

    public class PropertyGridEditorDefinitionCollection : ObservableCollection<PropertyGridEditorDefinition> { }

    public class PropertyItemEventArgs : EventArgs
    {
        public PropertyItemEventArgs(PropertyGridPropertyItem propertyItem) => this.PropertyItem = propertyItem;

        public PropertyGridPropertyItem PropertyItem { get; }
    }

    public class SelectedObjectsChangedEventArgs : EventArgs
    {
        public SelectedObjectsChangedEventArgs(object oldValue, object newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public object OldValue { get; }
        public object NewValue { get; }
    }

    /// <summary>Shows and edits the properties of <see cref="SelectedObject"/>.</summary>
    public class XamPropertyGrid : Control
    {
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register(nameof(SelectedObject), typeof(object), typeof(XamPropertyGrid), new PropertyMetadata(null, (d, e) => ((XamPropertyGrid)d).OnSelectedObjectChanged(e.OldValue, e.NewValue)));

        public XamPropertyGrid()
        {
            this.EditorDefinitions = new PropertyGridEditorDefinitionCollection();
        }

        public event EventHandler<PropertyItemEventArgs> PropertyItemValueChanged;
        public event EventHandler<SelectedObjectsChangedEventArgs> SelectedObjectsChanged;

        public object SelectedObject { get => this.GetValue(SelectedObjectProperty); set => this.SetValue(SelectedObjectProperty, value); }

        public TypeDescriptorPropertyGenerator PropertyGenerator { get; set; } = new TypeDescriptorPropertyGenerator();

        public PropertyGenerationOptions PropertyGenerationOptions { get; set; } = new PropertyGenerationOptions();

        public PropertyGridEditorDefinitionCollection EditorDefinitions { get; }

        public ObservableCollection<PropertyGridPropertyItem> Properties { get; } = new ObservableCollection<PropertyGridPropertyItem>();

        /// <summary>Builds the property items of the selected object again.</summary>
        public void RegenerateProperties()
        {
            foreach (var p in this.Properties)
                p.PropertyChanged -= this.OnItemPropertyChanged;
            this.Properties.Clear();
            var generator = this.PropertyGenerator ?? new TypeDescriptorPropertyGenerator();
            foreach (var item in generator.GenerateProperties(this.SelectedObject, this.PropertyGenerationOptions, null))
            {
                item.PropertyChanged += this.OnItemPropertyChanged;
                this.Properties.Add(item);
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PropertyGridPropertyItem.Value))
                this.PropertyItemValueChanged?.Invoke(this, new PropertyItemEventArgs((PropertyGridPropertyItem)sender));
        }

        private void OnSelectedObjectChanged(object oldValue, object newValue)
        {
            this.RegenerateProperties();
            this.SelectedObjectsChanged?.Invoke(this, new SelectedObjectsChangedEventArgs(oldValue, newValue));
        }
    }
}
