/*
 * Dialog that shows a SearchFormAttributeWizardViewModel and lets its commands close the window.
 * The constructor installs Save_Click and Close_Click as the view model's code-behind callbacks;
 * they set DialogResult to true or false and then close.
 */
using System.Windows;
using cyroRel.Forms.Controls.SearchFormWizard;

namespace cyroRel.Forms.Controls.Search.SearchFormWizard
{
    /// <summary>
    /// Interaction logic for SearchFormAttributeDetailWindow.xaml
    /// </summary>
    public partial class SearchFormAttributeDetailWindow : Window
    {
        private SearchFormAttributeWizardViewModel ViewModel
        {
            get { return DataContext as SearchFormAttributeWizardViewModel; }
            set { DataContext = value; }
        }

        public SearchFormAttributeDetailWindow(SearchFormAttributeWizardViewModel attribute)
        {
            InitializeComponent();
            // The view model's commands call these callbacks only if they are non-null, so the
            // callbacks are assigned before the view model becomes the DataContext.
            attribute.Save_Click_CodeBehind = Save_Click;
            attribute.Close_Click_CodeBehind = Close_Click;
            ViewModel = attribute;
        }

        private void Save_Click()
        {
            DialogResult = true;
            Close();
        }

        private void Close_Click()
        {
            DialogResult = false;
            Close();
        }
    }
}
