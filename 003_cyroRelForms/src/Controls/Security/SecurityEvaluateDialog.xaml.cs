/*
 * Code-behind that loads its XAML components and keeps a Text string in a plain field, with no
 * change notification.
 */
namespace cyroRel.Forms.Controls.Security
{
    public partial class SecurityEvaluateDialog
    {
        private string _text; 

        public SecurityEvaluateDialog() => InitializeComponent();

        public string Text
        {
            get => _text;
            set => _text = value;            
        }      
    }
}
