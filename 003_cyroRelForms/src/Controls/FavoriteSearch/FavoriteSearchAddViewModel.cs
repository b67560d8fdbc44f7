using cyroRel.Common.WPF;
using System;
using System.ComponentModel;
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.FavoriteSearch
{
    /// <summary> Represents the ViewModel of <see cref="FavoriteSearchAddWindow"/></summary>
    public class FavoriteSearchAddViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Props
        /// <summary> Represents the delegate command for the button OK. </summary>
        public DelegateCommand Button_OK { get; set; }

        /// <summary> Represents the delegate command for the button cancel. </summary>
        public DelegateCommand Button_Cancel { get; set; }

        /// <summary> Represents the closing of the window. </summary>
        public Action CloseWindow { get; set; }

        /// <summary> Represents the closing of the window in case of success. </summary>
        public Action CloseWindowOK { get; set; }
        #endregion
        #region Parameters
        private SearchQuery _searchQuery;
        private string _name;
        private bool _isValid = true;
        #endregion

        #region Constructors
        /// <summary> Constructor of the FavoriteSearchAddViewModel. </summary>
        public FavoriteSearchAddViewModel(SearchQuery toAddToFavorites)
        {
            //initialize delegates commands
            Button_OK = new DelegateCommand(Button_OK_Execute, Button_OK_CanExecute);
            Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute );

            // The favourite's name defaults to the search text and can be edited.
            Name = toAddToFavorites.SearchText;

            _searchQuery = toAddToFavorites;
        }
        #endregion

        #region Methods
        #region ButtonMethods
        /// <summary>
        /// Can execute method of the button cancel to determine if the button is enabled or disabled. 
        /// </summary>
        /// <returns> Represents true or false depending on the status of the button. </returns>
        private bool Button_Cancel_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Execute method of the button cancel. 
        /// </summary>
        private void Button_Cancel_Execute()
        {
            // Runs the close on the UI dispatcher, so the command can be triggered from any
            // thread.
            Helper.CurrentDispatcher.Invoke(() =>
            {
                CloseWindow();
                return;
            });
        }

        /// <summary>
        /// Can execute method of the button OK to determine if the button is enabled or disabled. 
        /// </summary>
        /// <returns> Represents true or false depending on the status of the button. </returns>
        private bool Button_OK_CanExecute()
        {
            // IsValid is updated by the IDataErrorInfo indexer when the binding validates Name.
            return IsValid;
        }

        /// <summary>
        /// Execute method of the button OK. 
        /// </summary>
        private void Button_OK_Execute()
        {
            // The query is stored as JSON under the entered name before the dialog closes with
            // true.
            _hierarchyProvider.FavoriteSearchesCache.AddSearchTerm(SerializationHelper.ToJSONSearchQuery(_searchQuery), this.Name);

            Helper.CurrentDispatcher.Invoke(() =>
            {
                CloseWindowOK();
                return;
            }
            );
        }

        #endregion
        #region Name Property
        /// <summary> Represents the Name property. </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                SetProperty(ref _name, value);
            }
        }
        #endregion

        #region IsValid Property
        /// <summary> Represents the IsValid property. </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                //Wenn sich der Wert geändert hat, dann Property aktualisieren.
                if (value != _isValid)
                {
                    _isValid = value;
                    Button_OK.RaiseCanExecuteChanged();
                }
            }
        }

        #endregion

        #region IDataErrorInfo Interface
        /// <summary> 
        /// Error property of the IDataErrorInfo interface. 
        /// It is not used in WPF so it is obsolete and throws an error if used. 
        /// </summary>
        [Obsolete("Not used in WPF!", true)]
        public string Error
        {
            get { return null; }
        }

        /// <summary> 
        /// Indexer of the IDataErrorInfo interface. Used to validate all the user input fields.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                var result = string.Empty;

                // Only "Name" is validated; null, empty or whitespace names are rejected.
                // Validating any other column resets IsValid to true.
                if ((columnName == "Name") && string.IsNullOrWhiteSpace(Name))
                {
                    result = cyroRel.Resources.Localization.ValidationError_FieldEmpty;
                    IsValid = false;
                }

                // Any column that validates without an error sets IsValid back to true.
                if (result == string.Empty)
                    IsValid = true;

                return result;
            }
        }
        #endregion
        #endregion
    }
}
