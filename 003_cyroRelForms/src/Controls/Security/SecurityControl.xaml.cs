using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Security
{
    /// <summary>
    /// Interaction logic for SecurityControl.xaml
    /// </summary>
    public partial class SecurityControl : UserControl
    {
        public SecurityControl()
        {
            InitializeComponent();
        }
    }
}
