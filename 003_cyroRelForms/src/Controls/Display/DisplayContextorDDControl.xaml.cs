/*
 * A combo editor user control whose DataContext is a DisplayContextorDDViewModel. On key presses
 * it finds the editor's inner SpecializedTextBox and binds its Text two-way to the view model's
 * ComboBoxTypedText, so typed text reaches the view model as each character changes. When the
 * editor loads with nothing selected, it copies that stored text back into the textbox. When
 * exactly one item is selected and the editor is not editable, it replaces the content of the
 * multi-select panel with a single TextBlock showing the item's Value.
 */
using cyroRel.Forms.Controls.Display;
using cyroRel.Forms.Controls.SearchForm;
using Infragistics.Controls.Editors;
using Infragistics.Controls.Editors.Primitives;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Serilog;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace cyroRel.Forms.Controls.Display;
/// <summary>
/// Interaction logic for DisplayContextorDDControl.xaml
/// </summary>
public partial class DisplayContextorDDControl : UserControl
{
    public DisplayContextorDDControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The getter returns null whenever DataContext is not a DisplayContextorDDViewModel, because
    /// it uses an "as" cast.
    /// </summary>
    public DisplayContextorDDViewModel Context
    {
        get => DataContext as DisplayContextorDDViewModel; set => DataContext = value;
    }

    /// <summary>
    /// Depth-first search that compares exact runtime types, so subclasses do not match. It tests
    /// the parent first, then each child before going down into that child, and returns the first
    /// hit or null.
    /// </summary>
    public DependencyObject FindChild(DependencyObject parent, Type type)
    {
        if (parent.GetType() == type)
            return parent;

        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            DependencyObject child = VisualTreeHelper.GetChild(parent, i);

            if (child.GetType() == type)
                return child;

            // The recursive call checks this child's type again before searching its descendants.
            child = FindChild(child, type);

            if (child is not null)
                return child;
        }

        return null;
    }

    private void comboEditor_KeyDown(object sender, KeyEventArgs e)
    {
        //START: Skip navigation and Enter keys
        if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Enter)
            return;
        //END: Skip navigation and Enter keys

        //START: Binding for editor textbox
        var txtBox = FindChild(this, typeof(SpecializedTextBox)) as SpecializedTextBox;

        // The binding is attached only once. After that a binding expression exists, so later key
        // presses skip this block and the source never changes.
        if (txtBox is not null && BindingOperations.GetBindingExpression(txtBox, TextBox.TextProperty) is null)
        {
            // With PropertyChanged as the trigger, each keystroke writes ComboBoxTypedText at once
            // rather than waiting for focus loss.
            var bd = new Binding
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Source = Context,
                Path = new(nameof(Context.ComboBoxTypedText))
            };
            BindingOperations.SetBinding(txtBox, TextBox.TextProperty, bd);
        }
        //END: Binding for editor textbox
    }

    private void comboEditor_SelectionChanged(object sender, Infragistics.Controls.Editors.SelectionChangedEventArgs e)
    {
        //START: Show textbox if one item is selected
        if (comboEditor.SelectedItems.Count == 1 && !comboEditor.IsEditable)
        {
            // The handler already runs on the UI thread, so Dispatcher.Invoke runs the delegate
            // synchronously there.
            Dispatcher.Invoke(() =>
            {
                var spoint = Infragistics.Windows.Utilities.GetDescendantFromName(comboEditor, "MultiSelectContentPanel") as StackPanel;
                var selectedContextor = comboEditor.SelectedItems.FirstOrDefault() as ContextorValueViewModel;

                if (spoint is not null && selectedContextor is not null)
                {
                    // Clearing first leaves the TextBlock as the only child, in place of whatever
                    // the editor had shown for the selection.
                    spoint.Children.Clear();
                    TextBlock tb = new TextBlock { Text = selectedContextor.Value.ToString() };
                    spoint.Children.Add(tb);
                }

            });
        }
        //END: Show textbox if one item is selected
    }

    private void ComboEditor_Loaded(object sender, RoutedEventArgs e)
    {
        //START: Fill editor textbox with the typed value of search form
        var txtBox = FindChild(this, typeof(SpecializedTextBox)) as SpecializedTextBox;
        // This fill happens only when no items are selected, so a restored selection is never
        // covered by stale typed text.
        if (txtBox is not null && Context is not null && comboEditor.SelectedItems.Count == 0)
        {
            txtBox.Text = Context.ComboBoxTypedText;
        }
        //END: Fill editor textbox with the typed value of search form
    }
}
