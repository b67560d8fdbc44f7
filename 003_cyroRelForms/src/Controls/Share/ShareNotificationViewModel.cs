/*
 * Holds the state of the share notification dialog and turns the user's choice into a
 * ShareNotificationResult. The constructor fills the title, headers and option list from the
 * arguments, with two options for a new share and three for an update. Choosing an option, through
 * OptionCommand or directly, sets Result and then calls the CloseWindow delegate, which must be
 * assigned beforehand, as the window does. Closing without a choice runs
 * CloseWindowCommand_Execute, which applies the selected option with a false result.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Import;
using cyroRel.Utils;
using cyroRel.Common.WPF.Controls.Import;
using cyroRel.Resources;

namespace cyroRel.Forms.Controls.Share
{
    public class ShareNotificationViewModel : ViewModelBase
    {
        private string _title;
        private string _header1;
        private string _header2;
        private ObservableCollection<OneOption> _options;
        private OneOption _selectedOption;
        public ICommand CloseWindowCommand;

        public ShareNotificationArguments Arguments { get;  }
        public ShareNotificationResult Result { get; private set; }
        public Action<bool> CloseWindow { get; set; }
        /// <summary>
        /// Built anew on each read; with null Arguments the count shown is 0.
        /// </summary>
        public OneOption SendToChangedOption => new OneOption(string.Format(Localization.ShareNotification_SendToChangedOption, Arguments?.NumChanged ?? 0), OptionsEnum.SendToChanged);
        /// <summary>
        /// Each read runs NumTotal, which calls FixMaps on the share info.
        /// </summary>
        public OneOption SendToAllOption => new OneOption(string.Format(Localization.ShareNotification_SendToAllOption, Arguments?.NumTotal ?? 0), OptionsEnum.SendToAll);
        public static OneOption DoNotSendOption => new OneOption(Localization.ShareNotification_DoNotSendOption, OptionsEnum.DoNotSend);

        /// <summary>
        ///     Create a viewmodel with a sample
        /// </summary>
        [Obsolete("Design time constructor", true)]
        public ShareNotificationViewModel()
            : this(null, ShareNotificationResult.NotSet)
        {

        }

        /// <summary>
        ///     Create a viewmodel
        /// </summary>
        /// <param name="arguments">Arguments for the viewmodel</param>
        public ShareNotificationViewModel(ShareNotificationArguments arguments)
            :this(arguments, ShareNotificationResult.NotSet)
        {
            // The chained constructor has already run with the null value, which it tolerates
            // through null-conditional reads, so this check comes after the headers are built.
            if (arguments == null)
            {
                throw new ArgumentNullException(nameof(arguments));
            }
        }

        /// <summary>
        ///     Constuctor
        /// </summary>
        private ShareNotificationViewModel(ShareNotificationArguments arguments, ShareNotificationResult result)
        {
            Arguments = arguments;
            Result = result;

            Title = Localization.ShareNotification_Title;
            var createNew = arguments?.CreateNew;
            var shareName = arguments?.ShareName;
            Header2 = Localization.ShareNotification_Header2;
            // createNew is a nullable bool, so null arguments fall to the update branch.
            if (createNew == true)
            {
                Header1 = string.IsNullOrEmpty(shareName) ? Localization.ShareNotification_Header1Create_NoName : string.Format(Localization.ShareNotification_Header1Create_Name, shareName);
                // A new share offers only send-to-all and do-not-send, with send-to-all first.
                Options = new ObservableCollection<OneOption>(new []{SendToAllOption, DoNotSendOption});
            }
            else
            {
                Header1 = string.IsNullOrEmpty(shareName) ? Localization.ShareNotification_Header1_NoName : string.Format(Localization.ShareNotification_Header1_Name, shareName);
                Options = new ObservableCollection<OneOption>(new []{SendToChangedOption, SendToAllOption, DoNotSendOption});
            }
            OptionCommand = new DelegateCommand<object>(OptionCommand_Execute);
            CloseWindowCommand = new DelegateCommand(CloseWindowCommand_Execute);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Header1
        {
            get => _header1;
            set => SetProperty(ref _header1, value);
        }
        public string Header2
        {
            get => _header2;
            set => SetProperty(ref _header2, value);
        }

        public ObservableCollection<OneOption> Options
        {
            get => _options;
            set => SetProperty(ref _options, value);
        }

        public OneOption SelectedOption
        {
            get => _selectedOption;
            set => SetProperty(ref _selectedOption, value);
        }
        
        /// <summary>
        /// Reply to user
        /// </summary>
        public ICommand OptionCommand { get; set; }
        public void OptionCommand_Execute(object param)
        {
            // The command parameter must be a boxed OptionsEnum; any other value makes the cast
            // throw.
            OptionCommand_Execute((OptionsEnum) param, true);
        }

        public void OptionCommand_Execute(OptionsEnum option, bool result)
        {
            Result = OptionToResult(option);
            if (Result == ShareNotificationResult.NotSet)
            {
                // An unknown option leaves Result NotSet, the flag unset and the window open.
                return;
            }

            // Set before closing so a later CloseWindowCommand_Execute does not apply an option a
            // second time.
            ButtonWasPressed = true;
            // The bool becomes the dialog result: true from the option command and Enter, false
            // from Escape or closing.
            CloseWindow.Invoke(result);
        }

        private ShareNotificationResult OptionToResult(OptionsEnum option)
        {
            switch (option)
            {
                case OptionsEnum.SendToAll:
                    return ShareNotificationResult.SendToAll;

                case OptionsEnum.SendToChanged:
                    return ShareNotificationResult.SendToChangedOrAdded;

                case OptionsEnum.DoNotSend:
                    return ShareNotificationResult.DoNotSend;

                default:
                    return ShareNotificationResult.NotSet;
            }
        }

        private bool ButtonWasPressed { get; set; }
        public void CloseWindowCommand_Execute()
        {
            //If we do not press any button the result is cancel
            if (!ButtonWasPressed)
            {
                // The highlighted option is still applied, only with a false result: if
                // send-to-all is selected, Result becomes SendToAll.
                OptionCommand_Execute(SelectedOption.Option, false);
            }
        }
    }
}
