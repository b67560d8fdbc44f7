/*
 * Backs a dialog that adds an external user to an item. Name and Email are bound from the view and
 * checked through the IDataErrorInfo indexer, and the result of that check enables or disables the
 * OK command. On OK the email is checked against the item, the user is created and stored on the
 * owning window, and the window closes through the CloseWindowOK delegate that the window assigns.
 * Cancel closes through CloseWindow. Both delegates must be assigned before either command runs,
 * because they are invoked without a null check.
 */
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.Classification;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel;
using System.Linq;

namespace cyroRel.Forms.Controls.AddExternalUser
{
    public class AddExternalUserViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Owning window; it receives the created user and owns the failure message boxes.
        /// </summary>
        readonly AddExternalUserWindow _window;

        public DelegateCommand Button_OK { get; }

        public DelegateCommand Button_Cancel { get; }

        /// <summary>
        /// Field closing the window
        /// </summary>
        public Action CloseWindow { get; set; }

        /// <summary>
        /// Field closing the window with OK
        /// </summary>
        public Action CloseWindowOK { get; set; }

        /// <summary>
        /// Item the user is added to; it is passed unchanged to both provider calls.
        /// </summary>
        private readonly string _itemUri;

        /// <summary>
        /// Per-field results from the indexer. Both start false, so IsValid stays false until WPF
        /// has validated each field at least once.
        /// </summary>
        private bool _isEmailValid;

        private bool _isNameValid;

        private string _email;

        private string _name;
        private bool _isValid;

        public AddExternalUserViewModel(AddExternalUserWindow window, string itemUri)
        {
            _window = window;
            _itemUri = itemUri;

            // Set up command buttons
            Button_OK = new DelegateCommand(
                Button_OK_Execute,
                Button_OK_CanExecute
                );

            Button_Cancel = new DelegateCommand(
                Button_Cancel_Execute,
                Button_Cancel_CanExecute
                );
        }

        /// <summary>
        /// Runs both provider calls one after the other and reads their results directly. The user
        /// is created only when the email check succeeded and returned false, which the code treats
        /// as the email not existing yet. A failed check, an existing email, or a failed or null
        /// create each end in a message and leave the window open.
        /// </summary>
        public void Button_OK_Execute()
        {
            var uniqueResult = AsyncHelpers.RunSync(() =>
            {
                return _hierarchyProvider.User_IsEmailUniqueForCreateAsync(_itemUri, Email);
            });

            if (uniqueResult.IsSuccess)
            {
                // A true Result is handled as the email already existing and is shown as a warning
                // below.
                if (!uniqueResult.Result)
                {
                    var userResult = AsyncHelpers.RunSync(() =>
                    {
                        return _hierarchyProvider.User_AddExternalAsync(_itemUri, Email, Name);
                    });

                    if (userResult.IsSuccess && userResult.Result != null)
                    {
                        // Set before closing, so the window already holds the user when its dialog
                        // result becomes true.
                        _window.CreatedUser = userResult.Result;
                        Helper.CurrentDispatcher.Invoke(() =>
                        {
                            CloseWindowOK();
                        });
                    }
                    else
                    {
                        CommonService.MessageBoxHelper.ShowFailure(_window, Localization.AddExternalUser_ErrorCreateUser);
                    }
                }
                else
                {
                    Helper.ShowMessageBoxWarningOK(Localization.AddExternalUser_EmailExists);
                }
            }
            else
            {
                CommonService.MessageBoxHelper.ShowFailure(_window, Localization.AddExternalUser_ErrorEmailUnique);
            }
        }

        /// <summary>
        /// Mirrors IsValid; the IsValid setter raises CanExecuteChanged, so the button re-checks
        /// this whenever validation changes.
        /// </summary>
        public bool Button_OK_CanExecute()
        {
            return IsValid;
        }

        public void Button_Cancel_Execute()
        {
            Helper.CurrentDispatcher.Invoke(() =>
            {
                CloseWindow();
            });
        }

        public bool Button_Cancel_CanExecute()
        {
            return true;
        }

        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        /// <summary>
        /// Combined validation state. CanExecuteChanged is raised only on an actual change, not on
        /// every indexer call.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            set
            {
                if (SetProperty(ref _isValid, value))
                {
                    Button_OK.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// This is a prebuilt interface member from the IDataErrorInfo Interface, this should not
        /// be removed even though it looks silly and useless because when it is removed the binding fails with an unkown Error
        /// </summary>
        [Obsolete("Not used in WPF!", true)]
        public string Error
        {
            // Always null; errors are reported only per column through the indexer below.
            get { return null; }
        }

        /// <summary>
        /// Property that validated the input fields
        /// </summary>
        /// <param name="columnName">The Columnm member name</param>
        /// <returns>Returns the error as a markup string</returns>
        public string this[string columnName]
        {
            get
            {
                // Called by WPF for each bound property that has validation enabled. It updates
                // only the flag of the named field, then recomputes IsValid from both flags, and
                // returns an empty string when the field is valid. For example, Name "Ann" with
                // Email "ann", which does not match the regex, gives an Email error built from
                // ValidationError_EmailInvalid and keeps OK disabled.
                string errorLabelData = string.Empty;

                // Any other property name leaves both flags as they are but still recomputes
                // IsValid.
                switch (columnName)
                {
                    case "Name":
                        if (string.IsNullOrWhiteSpace(Name))
                        {
                            _isNameValid = false;
                            errorLabelData = Localization.ValidationError_FieldEmpty;
                        }
                        else
                        {
                            _isNameValid = true;
                        }

                        break;

                    case "Email":
                        if (string.IsNullOrWhiteSpace(Email))
                        {
                            _isEmailValid = false;
                            errorLabelData = Localization.ValidationError_FieldEmpty;
                        }
                        else if (!ElementAttribute.EmailAddressRegex.IsMatch(Email))
                        {
                            _isEmailValid = false;
                            errorLabelData = string.Format(Localization.ValidationError_EmailInvalid, Email);
                        }
                        else
                        {
                            _isEmailValid = true;
                        }

                        break;
                }

                IsValid = _isNameValid && _isEmailValid;

                return errorLabelData;
            }
        }
    }
}
