/*
 * Display item holding one label text. Assigning Label goes through SetProperty, so bound views
 * see the change.
 */
namespace cyroRel.Forms.Controls.Display
{
    public class LabelViewModel : DisplayViewModelBase, IDisplayViewModel
    {
        private string _label;

        public LabelViewModel(string label)
        {
            _label = label;
        }

        public string Label
        {
            get { return _label; }
            set { SetProperty(ref _label, value); }
        }
    }
}
