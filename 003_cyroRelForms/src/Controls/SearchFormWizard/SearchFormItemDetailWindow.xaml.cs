/*
 * Code-behind for a WPF window whose content and layout come entirely from its XAML part.
 */
using System.Windows;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    /// <summary>
    /// Interaction logic for SearchFormItemDetailWindow.xaml
    /// </summary>
    public partial class SearchFormItemDetailWindow
    {
        #region Constructors

        public SearchFormItemDetailWindow()
        {
            // Loads the XAML-defined content; named elements stay unset until this runs.
            this.InitializeComponent();
        }

        #endregion
    }
}
