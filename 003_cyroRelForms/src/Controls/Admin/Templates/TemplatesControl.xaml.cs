using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Admin.Templates
{
    /// <summary>
    /// Interaction logic for TemplatesControl.xaml
    /// </summary>
    public partial class TemplatesControl : UserControl
    {
        /// <summary>
        /// Hosts the template administration view and has no logic beyond loading its markup.
        /// </summary>
        public TemplatesControl()
        {
            InitializeComponent();
        }
    }
}
