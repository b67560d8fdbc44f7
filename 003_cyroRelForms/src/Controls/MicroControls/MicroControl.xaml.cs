/*
 * Code-behind for a plain user control; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows;

namespace cyroRel.Forms.Controls.MicroControls
{
    /// <summary>
    /// Interaction logic for MicroControl.xaml
    /// </summary>
    public partial class MicroControl : UserControl
    {
        public MicroControl()
        {
            InitializeComponent();
        }
    }
}
