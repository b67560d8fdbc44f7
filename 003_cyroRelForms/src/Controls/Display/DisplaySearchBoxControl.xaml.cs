/*
 * Code-behind that loads the control's XAML content on construction.
 */
namespace cyroRel.Forms.Controls.Display {
    public partial class DisplaySearchBoxControl{
        public DisplaySearchBoxControl()
        {
            InitializeComponent();
        }
    }
}
