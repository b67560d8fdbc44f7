/*
 * Provides the view model for a text input on the search form. It exposes the entered Text,
 * reports the not-empty message when the field is required and the text is null or empty, and, on
 * Return, publishes a SearchFormTryFireSearch event unless the form config turns that off.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Prism.Events;
using Serilog;
using Nornenia.Unify.Common;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Display;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Controls.SearchFormWizard;
using cyroRel.Forms.Controls.Settings;
using cyroRel.Resources;


namespace cyroRel.Forms.Controls.Display
{
    public class TextBoxViewModel : ValidatingDisplayViewModelBase<string>
    {
        public SearchFormConfig Config { get; }
        public TextBoxViewModel(SearchFormConfig config, SearchFormAttribute attribute = null) : base(attribute)
        {
            this.Config = config;
            // The attribute, which may be null, is passed to the base constructor and decides
            // whether the field is required and what name the validation message shows.
            ReturnPressed = new DelegateCommand(ReturnPressed_Execute);
        }

        public ICommand ReturnPressed { get; set; }
        public void ReturnPressed_Execute()
        {
            // A missing Config counts as enabled, so without a config Return always publishes the
            // event. The event carries a null payload.
            if (Config?.FireSearchFormTryFireSearchOnTextBoxViewModelEnterPressed ?? true)
                _eventAggregator.GetEvent<SearchFormTryFireSearch>().Publish(null);
        }

        private string _text;
        public string Text
        {
            get { return _text; }
            set { SetProperty(ref _text, value); }
        }

        /// <summary>
        /// The columnName is ignored; only Text is checked. Both null and empty text produce
        /// ValidateNotEmptyMessage.
        /// </summary>
        protected override string ValidateInputIfRequiredField(string columnName)
        {
            if (string.IsNullOrEmpty(Text)) return ValidateNotEmptyMessage;
            return null;
        }
    }
}
