/*
 * Adds INotifyDataErrorInfo to ViewModelBase by keeping error messages per property in a
 * ValueChangedDictionary and raising ErrorsChanged whenever a property's message list actually
 * changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace cyroRel.Utils
{
    [DataContract]
    public class ValidatingViewModelBase : ViewModelBase, INotifyDataErrorInfo, INotifyDataErrorInfoHandler
    {
        [Browsable(false)]
        public ValueChangedDictionary<string, string> Errors { get; private set; }
        [Browsable(false)]
        public bool HasErrors => Errors?.Count > 0;

        public event System.EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public ValidatingViewModelBase()
        {
            Errors = new ValueChangedDictionary<string, string>();
            Errors.ValueChanged += (s, e) => RaiseErrorsChanged(e?.Key);
        }

        /// <summary>
        /// DataContract deserialization does not run the constructor, so the dictionary and its
        /// handler are rebuilt here when missing.
        /// </summary>
        [OnDeserialized]
        private void onDeserialized(StreamingContext ctx)
        {
            if (Errors == null)
            {
                Errors = new ValueChangedDictionary<string, string>();
                Errors.ValueChanged += (s, e) => RaiseErrorsChanged(e?.Key);
            }
        }

        /// <summary>
        /// A null name or a missing dictionary yields an empty list; unknown names get the
        /// dictionary's empty collection.
        /// </summary>
        public System.Collections.IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == null
                || Errors == null)
                return new string[] { };

            var errors = Errors[propertyName];
            return errors ?? new string[] { };
        }

        protected void RaiseErrorsChanged([CallerMemberName]string propertyName = null)
        {
            // The event is handed to DispatcherHelper.InvokeUi instead of being invoked here.
            DispatcherHelper.InvokeUi(() => this.ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName)));
        }
    }
}
