/*
 * Creates an Infragistics XamComboEditor for an ItemForm column, bound two-way to Path and filled
 * from ItemsSource using DisplayPath and ValuePath. The constructor loads defaults from the
 * ComboBox entries of the Defaults table, and callers set the remaining properties before
 * CreateControl runs. Selection changes go through ctl_SelectionChanged to the optional
 * SelectionChanged callback. ControlCreated lets the caller adjust each editor after it is built.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using Infragistics;
using Infragistics.Controls.Editors;
using cyroRel.Plugins.WPF.WpfHelpers;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
  public class igComboEditorFactory : BaseColumnFactory
  {
    public string DisplayPath { get; set; }

    public string ValuePath { get; set; }

    public IEnumerable ItemsSource { get; set; }

    public Action<object> SelectionChanged { get; set; }

    public Action<XamComboEditor> ControlCreated { get; set; }

    public bool IsMultiple { get; set; }

    public bool UseContains { get; set; }

    public igComboEditorFactory()
    {
      this.StyleName = mGlobal.Defaults["Form.Column.ComboBox.StyleName"] as string;
      this.Height = (double) mGlobal.Defaults["Form.Column.ComboBox.Height"];
      this.Width = (int) mGlobal.Defaults["Form.Column.ComboBox.Width"];
      this.SuppressHeading = (bool) mGlobal.Defaults["Form.Column.ComboBox.SuppressHeading"];
      this.Stretch = (bool) mGlobal.Defaults["Form.Column.ComboBox.Stretch"];
      this.IsRequired = (bool) mGlobal.Defaults["Form.Column.ComboBox.IsRequired"];
      this.IsReadonly = (bool) mGlobal.Defaults["Form.Column.ComboBox.IsReadonly"];
      this.DisplayPath = mGlobal.Defaults["Form.Column.ComboBox.DisplayPath"] as string;
      this.ValuePath = mGlobal.Defaults["Form.Column.ComboBox.ValuePath"] as string;
    }

    public override FrameworkElement CreateControl(ItemForm form)
    {
      XamComboEditor element = new XamComboEditor();
      // In multiple mode checkboxes are shown, and the binding below targets SelectedValues
      // instead of SelectedValue.
      element.AllowMultipleSelection = this.IsMultiple;
      element.CheckBoxVisibility = this.IsMultiple ? Visibility.Visible : Visibility.Collapsed;
      element.SelectionChanged += new EventHandler<SelectionChangedEventArgs>(this.ctl_SelectionChanged);
      if (form.ShowTooltips)
        element.ToolTip = this.Header;
      // If either the factory or the whole form is read-only, the editor is disabled and taken out
      // of the tab order.
      if (this.IsReadonly || form.IsReadOnly)
      {
        element.IsHitTestVisible = false;
        element.IsTabStop = false;
        element.IsEnabled = false;
      }
      Binding binding = new Binding();
      binding.Mode = BindingMode.TwoWay;
      binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
      if (!string.IsNullOrEmpty(this.Path))
        binding.Path = new PropertyPath(this.Path);
      // The rule's message uses Path as the field title, not Header.
      if (this.IsRequired)
        binding.ValidationRules.Add(new ComboRequiredValidation(this.Path));
      if (binding.ValidationRules.Count > 0)
      {
        binding.ValidatesOnDataErrors = true;
        binding.NotifyOnValidationError = true;
      }
      element.SetBinding(this.IsMultiple ? XamComboEditor.SelectedValuesProperty : XamComboEditor.SelectedValueProperty, binding);
      if (!string.IsNullOrEmpty(this.StyleName))
      {
        object obj = form.TryFindResource(this.StyleName);
        element.Style = obj as Style;
      }
      // Stretch only applies when MaxWidth is NaN, and then Width becomes a minimum: Width 200
      // lets the combo grow past 200 but never shrink below it. Any MaxWidth value forces a fixed
      // left-aligned width.
      if (this.Stretch && double.IsNaN(this.MaxWidth))
      {
        element.HorizontalAlignment = HorizontalAlignment.Stretch;
        if (!double.IsNaN(this.Width))
          element.MinWidth = this.Width;
      }
      else
      {
        element.HorizontalAlignment = HorizontalAlignment.Left;
        element.Width = this.Width;
        element.MaxWidth = this.MaxWidth;
      }
      element.ItemsSource = this.ItemsSource;
      element.DisplayMemberPath = this.DisplayPath;
      element.SelectedValuePath = this.ValuePath;
      element.OpenDropDownOnTyping = true;
      // UseContains filters the list by case-insensitive substring on DisplayPath, so typing 'an'
      // keeps 'Banana' and 'ANT'.
      if (this.UseContains)
      {
        ComboItemFilter fi = new ComboItemFilter()
        {
          FieldName = this.DisplayPath
        };
        fi.Conditions.Add(new ComparisonCondition()
        {
          CaseSensitive = new bool?(false),
          Operator = ComparisonOperator.Contains
        });
        element.ItemFilters.Add(fi);
      }
      element.Foreground = SystemColors.ControlTextBrush;
      element.Height = this.Height;
      // Tag holds the binding so it can be reached from the control.
      element.Tag = binding;
      WpfStuff.SetIGBorderStyle(element, "borderEditMode");
      // Runs after every setting above, so the callback sees the finished editor and can override
      // any of it.
      Action<XamComboEditor> controlCreated = this.ControlCreated;
      if (controlCreated != null)
        controlCreated(element);
      return element;
    }

    /// <summary>
    /// Passes only the sender to the callback; the event arguments are dropped.
    /// </summary>
    public void ctl_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      Action<object> selectionChanged = this.SelectionChanged;
      if (selectionChanged == null)
        return;
      selectionChanged(sender);
    }
  }
}
