// Stand-in for the Infragistics WPF XamComboEditor (Infragistics.WPF.Controls.Editors.XamComboEditor), not served by any registry.
// Only the members the product uses; selection, item filters and multi-selection work for real, there is no visual template.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Editors")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Editors.Primitives")]

namespace Infragistics.Controls.Editors
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(IList<object> removedItems, IList<object> addedItems)
        {
            this.RemovedItems = removedItems;
            this.AddedItems = addedItems;
        }

        public IList<object> AddedItems { get; }
        public IList<object> RemovedItems { get; }
    }

    /// <summary>An item of a combo editor: wraps one data item.</summary>
    public class ComboEditorItem : INotifyPropertyChanged
    {
        private bool isSelected;

        public ComboEditorItem(object data)
        {
            this.Data = data;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Data { get; }

        public bool IsSelected
        {
            get => this.isSelected;
            set
            {
                if (this.isSelected == value)
                    return;
                this.isSelected = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.IsSelected)));
            }
        }

        public bool IsVisible { get; internal set; } = true;
    }

    /// <summary>A filter on one field of the items: the conditions the typed text is compared with.</summary>
    public class ComboItemFilter
    {
        public string FieldName { get; set; }
        public Infragistics.ConditionCollection Conditions { get; } = new Infragistics.ConditionCollection();
    }

    public class ItemFilterCollection : ObservableCollection<ComboItemFilter> { }

    /// <summary>A drop-down list editor with single or multiple selection.</summary>
    public class XamComboEditor : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(XamComboEditor), new PropertyMetadata(null, (d, e) => ((XamComboEditor)d).OnItemsSourceChanged()));
        public static readonly DependencyProperty DisplayMemberPathProperty =
            DependencyProperty.Register(nameof(DisplayMemberPath), typeof(string), typeof(XamComboEditor), new PropertyMetadata(null));
        public static readonly DependencyProperty SelectedValuePathProperty =
            DependencyProperty.Register(nameof(SelectedValuePath), typeof(string), typeof(XamComboEditor), new PropertyMetadata(null));
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(XamComboEditor), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((XamComboEditor)d).SelectFromProperty(e.NewValue == null ? new object[0] : new[] { e.NewValue })));
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register(nameof(SelectedItems), typeof(ObservableCollection<object>), typeof(XamComboEditor), new PropertyMetadata(null));
        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register(nameof(SelectedValue), typeof(object), typeof(XamComboEditor), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((XamComboEditor)d).SelectByValues(e.NewValue == null ? new object[0] : new[] { e.NewValue })));
        public static readonly DependencyProperty SelectedValuesProperty =
            DependencyProperty.Register(nameof(SelectedValues), typeof(IList), typeof(XamComboEditor), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((XamComboEditor)d).SelectByValues(((IList)e.NewValue)?.Cast<object>().ToArray() ?? new object[0])));
        public static readonly DependencyProperty AllowMultipleSelectionProperty =
            DependencyProperty.Register(nameof(AllowMultipleSelection), typeof(bool?), typeof(XamComboEditor), new PropertyMetadata(null));
        public static readonly DependencyProperty CheckBoxVisibilityProperty =
            DependencyProperty.Register(nameof(CheckBoxVisibility), typeof(Visibility), typeof(XamComboEditor), new PropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register(nameof(IsEditable), typeof(bool), typeof(XamComboEditor), new PropertyMetadata(true));
        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register(nameof(IsDropDownOpen), typeof(bool), typeof(XamComboEditor), new PropertyMetadata(false));
        public static readonly DependencyProperty OpenDropDownOnTypingProperty =
            DependencyProperty.Register(nameof(OpenDropDownOnTyping), typeof(bool), typeof(XamComboEditor), new PropertyMetadata(true));
        public static readonly DependencyProperty EditAreaBackgroundProperty =
            DependencyProperty.Register(nameof(EditAreaBackground), typeof(Brush), typeof(XamComboEditor), new PropertyMetadata(null));

        private bool updatingSelection;

        public XamComboEditor()
        {
            this.SetValue(SelectedItemsProperty, new ObservableCollection<object>());
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public IEnumerable ItemsSource { get => (IEnumerable)this.GetValue(ItemsSourceProperty); set => this.SetValue(ItemsSourceProperty, value); }
        public string DisplayMemberPath { get => (string)this.GetValue(DisplayMemberPathProperty); set => this.SetValue(DisplayMemberPathProperty, value); }
        public string SelectedValuePath { get => (string)this.GetValue(SelectedValuePathProperty); set => this.SetValue(SelectedValuePathProperty, value); }
        public object SelectedItem { get => this.GetValue(SelectedItemProperty); set => this.SetValue(SelectedItemProperty, value); }
        /// <summary>Assigning selects the given items (copied into the editor's own collection), as the product's callers do.</summary>
        public ObservableCollection<object> SelectedItems { get => (ObservableCollection<object>)this.GetValue(SelectedItemsProperty); set => this.SetSelection(value?.ToList() ?? new List<object>()); }
        public object SelectedValue { get => this.GetValue(SelectedValueProperty); set => this.SetValue(SelectedValueProperty, value); }
        public IList SelectedValues { get => (IList)this.GetValue(SelectedValuesProperty); set => this.SetValue(SelectedValuesProperty, value); }
        public bool? AllowMultipleSelection { get => (bool?)this.GetValue(AllowMultipleSelectionProperty); set => this.SetValue(AllowMultipleSelectionProperty, value); }
        public Visibility CheckBoxVisibility { get => (Visibility)this.GetValue(CheckBoxVisibilityProperty); set => this.SetValue(CheckBoxVisibilityProperty, value); }
        public bool IsEditable { get => (bool)this.GetValue(IsEditableProperty); set => this.SetValue(IsEditableProperty, value); }
        /// <summary>
        /// In this stub, setting IsDropDownOpen only stores the value, and no drop-down opens or
        /// closes. The Infragistics XamComboEditor shows or hides its drop-down list when this
        /// property changes.
        /// </summary>
        public bool IsDropDownOpen { get => (bool)this.GetValue(IsDropDownOpenProperty); set => this.SetValue(IsDropDownOpenProperty, value); }
        /// <summary>
        /// In this stub, OpenDropDownOnTyping is only stored, since there is no edit area to type
        /// into. The Infragistics XamComboEditor opens its drop-down when the user types while this
        /// is true.
        /// </summary>
        public bool OpenDropDownOnTyping { get => (bool)this.GetValue(OpenDropDownOnTypingProperty); set => this.SetValue(OpenDropDownOnTypingProperty, value); }
        public Brush EditAreaBackground { get => (Brush)this.GetValue(EditAreaBackgroundProperty); set => this.SetValue(EditAreaBackgroundProperty, value); }

        /// <summary>One item per data item of ItemsSource.</summary>
        public ObservableCollection<ComboEditorItem> Items { get; } = new ObservableCollection<ComboEditorItem>();

        public ItemFilterCollection ItemFilters { get; } = new ItemFilterCollection();

        /// <summary>Shows only the items whose filter fields pass the conditions for <paramref name="text"/>.</summary>
        public void ApplyItemFilters(string text)
        {
            foreach (var item in this.Items)
            {
                item.IsVisible = string.IsNullOrEmpty(text) || this.ItemFilters.Count == 0 || this.ItemFilters.Any(f =>
                {
                    object v = GetPathValue(item.Data, f.FieldName);
                    return f.Conditions.OfType<ComparisonCondition>().All(c =>
                    {
                        c.FilterValue = text;
                        return c.IsMatch(v);
                    });
                });
            }
        }

        protected virtual void OnSelectionChanged(IList<object> previouslySelected, IList<object> newlySelected)
        {
            var removed = previouslySelected.Except(newlySelected).ToList();
            var added = newlySelected.Except(previouslySelected).ToList();
            this.SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(removed, added));
        }

        private void OnItemsSourceChanged()
        {
            var previous = this.SelectedItems.ToList();
            this.Items.Clear();
            if (this.ItemsSource != null)
            {
                foreach (var data in this.ItemsSource)
                    this.Items.Add(new ComboEditorItem(data));
            }

            this.SetSelection(previous.Where(p => this.Items.Any(i => Equals(i.Data, p))).ToList());
        }

        private void SelectFromProperty(IEnumerable<object> items)
        {
            if (!this.updatingSelection)
                this.SetSelection(items.ToList());
        }

        private void SelectByValues(IEnumerable<object> values)
        {
            if (this.updatingSelection)
                return;
            var list = values.ToList();
            this.SetSelection(this.Items.Where(i => list.Any(v => Equals(v, GetPathValue(i.Data, this.SelectedValuePath)))).Select(i => i.Data).ToList());
        }

        private void SetSelection(IList<object> selection)
        {
            if (this.AllowMultipleSelection != true && selection.Count > 1)
                selection = new List<object> { selection[selection.Count - 1] };
            var previous = this.SelectedItems.ToList();
            this.updatingSelection = true;
            try
            {
                this.SelectedItems.Clear();
                foreach (var s in selection)
                    this.SelectedItems.Add(s);
                foreach (var item in this.Items)
                    item.IsSelected = selection.Contains(item.Data);
                this.SelectedItem = selection.FirstOrDefault();
                this.SelectedValue = GetPathValue(this.SelectedItem, this.SelectedValuePath);
                this.SelectedValues = selection.Select(s => GetPathValue(s, this.SelectedValuePath)).ToList();
            }
            finally
            {
                this.updatingSelection = false;
            }

            if (!previous.SequenceEqual(selection))
                this.OnSelectionChanged(previous, selection);
        }

        private static object GetPathValue(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
                return item;
            object current = item;
            foreach (var part in path.Split('.'))
            {
                if (current == null)
                    return null;
                current = TypeDescriptor.GetProperties(current)[part]?.GetValue(current);
            }

            return current;
        }
    }
}

namespace Infragistics.Controls.Editors
{
    /// <summary>The text box of a combo editor's edit area.</summary>
    public class SpecializedTextBox : System.Windows.Controls.TextBox
    {
    }
}
