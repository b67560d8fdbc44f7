/*
 * Backs a small dialog that turns a date range into a search query string and hands that string to
 * a SearchViewModel. Choosing a preset option sets a range ending now, rebuilds the string and
 * notifies the bound properties. The set-prefixed date properties also rebuild the string, while
 * the plain date properties only adjust the range. Every date setter keeps start no later than end
 * by moving the other bound. Running the command sends the current string to the search model and
 * closes the window.
 */
using cyroRel.Common.WPF;
using System;
using System.Collections.Generic;
using System.Text;
namespace cyroRel.Forms.ViewModel
{
    class DateSearchboxModel : ViewModelBase
    {
        private SearchViewModel _searchViewModel;
        public DelegateCommand Button_DoIt { get; set; }
        public Action CloseWindow { get; set; }
        private String _testField;
        private String _selectedOption;
        private List<String> _dateOptions;
        private DateTime _startTime;
        private DateTime _endTime;
        private String _dateFormat;
        /// <summary>
        /// Holds the builder from the last reloadString call; each call replaces it.
        /// </summary>
        public StringBuilder MyStringBuilder;

        public DateSearchboxModel(SearchViewModel searchViewModel)
        {
            _startTime = DateTime.Now;
            _endTime = DateTime.Now;
            _searchViewModel = searchViewModel;
            Button_DoIt = new DelegateCommand(testExecute, Button_DoIt_CanExecute);

            // Day.month.year pattern used for both bounds of the query string.
            _dateFormat = "dd.MM.yyyy";
            _dateOptions = new List<string>();
            // These texts are matched literally by the SelectedOption switch, so a changed text
            // needs a matching change to its case label.
            _dateOptions.Add("yesterday");
            _dateOptions.Add("last week");
            _dateOptions.Add("last month");
        }
        public bool Button_DoIt_CanExecute()
        {
            return true;
        }
        public void testExecute()
        {
            // Sends the query text as it stands; it stays null until reloadString or the testField
            // setter has run.
            _searchViewModel.addSearchQuery(_testField);
            CloseWindow();
        }


        #region Properties
        public List<String> DateOptions
        {
            get { return _dateOptions; }
            set { _dateOptions = value; }
        }

        public String SelectedOption
        {
            get { return _selectedOption; }
            set
            {
                _selectedOption = value;
                // Example: "last week" sets end to now and start to seven days earlier, then
                // builds "Date:{start;end}". Any text without a case label leaves the range and
                // the string unchanged.
                switch (_selectedOption)
                {
                    case "yesterday":
                        _endTime = DateTime.Now;
                        RaisePropertyChanged("endTime");
                        _startTime = _endTime.AddDays(-1);
                        RaisePropertyChanged("startTime");
                        reloadString();
                        // reloadString writes _testField directly, so this notification is what
                        // refreshes the bound text.
                        RaisePropertyChanged("testField");
                        break;
                    case "last week":
                        _endTime = DateTime.Now;
                        RaisePropertyChanged("endTime");
                        _startTime = _endTime.AddDays(-7);
                        RaisePropertyChanged("startTime");
                        reloadString();
                        RaisePropertyChanged("testField");
                        break;
                    case "last month":
                        _endTime = DateTime.Now;
                        RaisePropertyChanged("endTime");
                        _startTime = _endTime.AddMonths(-1);
                        RaisePropertyChanged("startTime");
                        reloadString();
                        RaisePropertyChanged("testField");
                        break;
                    default:
                        break;
                }
            }
        }
        public String testField
        {
            get { return _testField; }
            set
            {
                _testField = value;
                Button_DoIt.RaiseCanExecuteChanged();
            }

        }
        public DateTime startTime

        {
            get { return _startTime; }
            set
            {
                _startTime = value;
                Button_DoIt.RaiseCanExecuteChanged();
                // Pulls end up to start when start passes it. This setter does not rebuild the
                // query string.
                if (_endTime < _startTime)
                {
                    _endTime = _startTime;
                    RaisePropertyChanged("endTime");
                }
            }
        }

        /// <summary>
        /// Applies the same ordering rule as startTime, then also rebuilds the query string and
        /// notifies testField.
        /// </summary>
        public DateTime setStartTime

        {
            get { return _startTime; }
            set
            {
                _startTime = value;
                Button_DoIt.RaiseCanExecuteChanged();
                if (_endTime < _startTime)
                {
                    _endTime = _startTime;
                    RaisePropertyChanged("endTime");
                }
                reloadString();
                RaisePropertyChanged("testField");
            }
        }
        public void reloadString()
        {
            // Builds "Date:{" + start + ";" + end + "}" using _dateFormat and writes the field
            // without going through the testField setter.
            MyStringBuilder = new StringBuilder("Date:{");
            MyStringBuilder.Append(_startTime.ToString(_dateFormat));
            MyStringBuilder.Append(";");
            MyStringBuilder.Append(_endTime.ToString(_dateFormat));
            MyStringBuilder.Append("}");
            _testField = MyStringBuilder.ToString();

        }
        public DateTime endTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                Button_DoIt.RaiseCanExecuteChanged();
                // Setting end before start drags start down to the same value, so the range never
                // inverts.
                if (value < _startTime)
                {
                    _startTime = value;
                    RaisePropertyChanged("startTime");
                }
            }
        }
        /// <summary>
        /// Applies the endTime rule, then also rebuilds the query string and notifies testField.
        /// </summary>
        public DateTime setEndTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                Button_DoIt.RaiseCanExecuteChanged();
                if (_endTime < _startTime)
                {
                    _startTime = _endTime;
                    RaisePropertyChanged("startTime");
                }
                reloadString();
                RaisePropertyChanged("testField");
            }
        }
        #endregion

    }
}
