/*
 * View model for a dialog that picks a field and a numeric from-to range and passes it to a search
 * view model as a query string. Setting one bound moves the other when needed, so that from never
 * exceeds to. OK builds the query and then calls CloseWindow.
 */
using cyroRel.API;
using cyroRel.Common.WPF;
using System;
using System.Collections.Generic;
using System.Text;

namespace cyroRel.Forms.ViewModel
{
    class ValueRangeModel : ViewModelBase
    {
        private SearchViewModel _searchViewModel;
        private List<string> _fieldOptions;
        private int _fromValue;
        private int _toValue;
        private string _selection;
        /// <summary>
        /// Must be set before OK runs, because ButtonExecute calls it without a null check.
        /// </summary>
        public Action CloseWindow { get; set; } // Set from calling class

        public DelegateCommand Button_OK { get; set; }

        public ValueRangeModel(SearchViewModel searchViewModel)
        {
            _searchViewModel = searchViewModel;

            // Initialize commands
            Button_OK = new DelegateCommand(ButtonExecute, ButtonCanExecute);

            _fieldOptions = new List<string>();
            _fieldOptions.Add("Number 1");
            _fieldOptions.Add("Number 2");
            _fieldOptions.Add("Number 3");
        }

        public List<string> FieldOptions
        {
            get { return _fieldOptions; }
            set { _fieldOptions = value; }
        }

        public string Selection
        {
            get { return _selection; }
            set { _selection = value; }
        }

        public int FromValue
        {
            get { return _fromValue; }
            set
            {
                try
                {
                    _fromValue = value;

                    // Raising from past to drags to along with it: with to at 5, setting from to 8
                    // makes both 8 and also notifies ToValue.
                    if (_fromValue > _toValue)
                    {
                        _toValue = _fromValue;
                        RaisePropertyChanged("ToValue");
                    }
                }
                catch (Exception)
                {
                    _fromValue = 0;
                }

                RaisePropertyChanged("FromValue");
            }
        }

        public int ToValue
        {
            get { return _toValue; }
            set
            {
                try
                {
                    _toValue = value;

                    // Lowering to below from drags from down with it: with from at 8, setting to
                    // to 3 makes both 3.
                    if (_fromValue > _toValue)
                    {
                        _fromValue = _toValue;
                        RaisePropertyChanged("FromValue");
                    }
                }
                catch (Exception)
                {
                    _toValue = _fromValue;
                }

                RaisePropertyChanged("ToValue");
            }
        }

        public void ButtonExecute()
        {
            // With Selection Number 2, from 3 and to 7 the query is Range:{Number 2;3;7}; a null
            // selection leaves the first part empty.
            StringBuilder sb = new StringBuilder("Range:{");
            sb.Append(_selection);
            sb.Append(";");
            sb.Append(_fromValue.ToString());
            sb.Append(";");
            sb.Append(_toValue.ToString());
            sb.Append("}");
            _searchViewModel.addSearchQuery(sb.ToString());

            CloseWindow();
        }

        public bool ButtonCanExecute()
        {
            return true;
        }
    }
}
