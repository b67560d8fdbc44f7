/*
 * Code-behind for the form field selection control, together with four Prism events that carry no
 * payload and signal filter, search scope, form field and layout changes. On load it focuses the
 * name box and selects the first search context if none is selected. Double-clicks on list items
 * are routed to the Add or Details command of the FormFieldSelectionViewModel found in
 * DataContext.
 */
using Prism.Events;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    public class FormFieldsFilterChangedEvent : PubSubEvent { }

    public class SelectedSearchScopeChangedEvent : PubSubEvent { }

    public class SearchFormFieldsChangedEvent : PubSubEvent { }

    public class UpdateLayoutEvent : PubSubEvent { }

    public partial class FormFieldSelectionControl : UserControl
    {
        public FormFieldSelectionControl()
        {
            InitializeComponent();

            DataContextChanged += FormFieldSelectionControl_DataContextChanged;
            Loaded += FormFieldSelectionControl_Loaded;
        }

        private void FormFieldSelectionControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.nameTextBox.Focus();
            // Unsubscribes here, so focusing and picking a default happen only on the first Loaded
            // and not each time the control re-enters the visual tree.
            Loaded -= FormFieldSelectionControl_Loaded;
            if (cbSearchContext.SelectedItem == null)
                cbSearchContext.SelectedIndex = 0;
        }

        private void FormFieldSelectionControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The lambda reads Context when the trigger fires, not when it is assigned, so it
            // calls OnUpdateLayout on whichever DataContext is current at that moment.
            searchFormListBox.UpdateTrigger = () => Context.OnUpdateLayout();
        }

        public FormFieldSelectionViewModel Context
        {
            get { return DataContext as FormFieldSelectionViewModel; }
        }

        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is ListBoxItem item)
            {
                if (item.Content is FormFieldViewModel formField)
                {
                    // Double-clicking a field item adds that field through the view model's Add
                    // command.
                    Context.Add.Execute(formField);
                }
            }
        }

        private void SearchFormItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is ListBoxItem item)
            {
                if (item.Content is SearchFormAttributeWizardViewModel attribute)
                {
                    // Double-clicking an entry already in the search form opens its details
                    // through the Details command.
                    Context.Details.Execute(attribute);
                }
            }
        }
    }
}
