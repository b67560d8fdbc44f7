/*
 * Free-text search box: an empty label, a text box and a clear button. Each text change restarts a
 * 250 ms DispatcherTimer. Value is set to the text only after typing pauses that long.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Search;
using cyroRel.Resources;
#pragma warning disable 0108

namespace cyroRel.Forms.Controls.Display {
    public class DisplaySearchBox2ViewModel : DisplayMultipleFieldViewModelString {

        private readonly DispatcherTimer _SAYTDelaySearchBox = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };

        private readonly TextBoxViewModel _tbVM;

        public DisplaySearchBox2ViewModel(SearchFormConfig config) : base(true)
        {
            _SAYTDelaySearchBox.Tick += _SAYTDelaySearchBox_Tick;
            _tbVM = new TextBoxViewModel(config);

            var clearVM = new ClearButtonViewModel(() =>{
                _tbVM.Text="";
            });
            _tbVM.OnPropertyChanged(() => _tbVM.Text, (object text) => {
                // Whitespace-only text counts as empty for the clear button.
                if(((string)text).Trim() == ""){
                    clearVM.ClearVisibility = Visibility.Hidden;
                }else{
                    clearVM.ClearVisibility = Visibility.Visible;
                }
                // Stopping before Start restarts the interval, so rapid keystrokes keep postponing
                // the tick.
                if (_SAYTDelaySearchBox.IsEnabled) {
                    _SAYTDelaySearchBox.Stop();
                }
                _SAYTDelaySearchBox.Start();
            });

            Add(new LabelViewModel(""));
            Add(_tbVM);
            ClearButtonVM = clearVM;
        }

        private void _SAYTDelaySearchBox_Tick(object sender, EventArgs e) {
            (sender as DispatcherTimer).Stop();
            Value = _tbVM.Text;
        }

        public override void Prefill(string prefill, out string processed){
            // Setting Text goes through the timer like typing. The whole prefill string is
            // reported as consumed.
            _tbVM.Text = prefill;
            processed = prefill;
        }
    }
}
