/*
 * Code-behind for the buttons control: after loading its markup it sets a new
 * FieldViewSettingsButtonsViewModel as DataContext, and ViewModel reads and writes that same
 * DataContext, casting on read.
 */
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.FieldSelection
{
    /// <summary>
    /// Interaction logic for FieldViewSettingsButtonsControl.xaml
    /// </summary>
    public partial class FieldViewSettingsButtonsControl : UserControl
    {
        /// <summary>
        /// ViewModel
        /// </summary>
        public FieldViewSettingsButtonsViewModel ViewModel
        {
            get { return (FieldViewSettingsButtonsViewModel)DataContext; }
            set { DataContext = value; }
        }

        public FieldViewSettingsButtonsControl()
        {
            InitializeComponent();
            ViewModel = new FieldViewSettingsButtonsViewModel();
        }
    }
}
