/*
 * Code-behind of a user control declared in XAML; the constructor builds the XAML content and sets
 * the tooltip of the pick-file button.
 */
using System.Windows;
using System.Windows.Controls;
using cyroRel.Plugins.Helpers;
using Microsoft.Win32;
using Nornenia.Unify.COP.Models;
using System.Windows.Controls.Primitives;
using Nornenia.Unify.Common;
using System.Drawing.Imaging;
using Nornenia.Unify.COP.Common;
using Nornenia.Unify.COP;
using log4net;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Interaction logic for ImageSelector.xaml
    /// </summary>
    public partial class ImageSelector : UserControl
    {
        public ImageSelector()
        {
            // Must run first: it creates PickFileButtonText from the XAML, and the next line uses
            // it.
            InitializeComponent();

            PickFileButtonText.ToolTip = "Browse Image";
        }

        private void PickFileButton_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
