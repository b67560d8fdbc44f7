/*
 * Code-behind for the form result selection view, linking list events to a
 * FormResultSelectionViewModel taken from the DataContext. Double-clicking an available field runs
 * the view model's Add command, and double-clicking a selected attribute runs its Details command.
 * Whenever the data context changes, the list box's update trigger is set to call OnUpdateLayout
 * on the context.
 */
using cyroRel.Common.WPF;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using cyroRel.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    /// <summary>
    /// Interaction logic for FormResultSelectionControl.xaml
    /// </summary>
    public partial class FormResultSelectionControl : UserControl
    {
        public FormResultSelectionControl()
        {
            InitializeComponent();

            DataContextChanged += FormFieldSelectionControl_DataContextChanged;
            Loaded += FormFieldSelectionControl_Loaded;
        }

        private void FormFieldSelectionControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so it runs at most once and does nothing else.
            Loaded -= FormFieldSelectionControl_Loaded;
        }

        private void FormFieldSelectionControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The lambda reads Context only when the trigger fires, so it always uses the data
            // context current at that moment.
            searchFormListBox.UpdateTrigger = new Action(() => Context.OnUpdateLayout());
        }

        public FormResultSelectionViewModel? Context => DataContext as FormResultSelectionViewModel;

        private void ListBoxItem_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender is ListBoxItem item && item.Content is FormFieldViewModel formField)
            {
                Context.Add.Execute(formField);
            }
        }

        private void SearchFormItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is ListBoxItem item && item.Content is SearchFormAttributeWizardViewModel formField)
            {
                Context.Details.Execute(formField);
            }
        }
    }
}
