/*
 * Base for display view models that take part in WPF IDataErrorInfo validation. The indexer
 * consults the subclass's ValidateInputIfRequiredField only when the field is required, and
 * returns null otherwise. Error is always null, so errors show only per property. Subclasses build
 * their messages from ValidateNotEmptyMessage, which names the field when a name is known.
 */
using System.ComponentModel;
using Prism.Events;
using Nornenia.Unify.Common;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Controls.SearchFormWizard;
using cyroRel.Resources;

namespace cyroRel.Forms.Controls.Display
{
    public abstract class ValidatingDisplayViewModelBase<T> : DisplayViewModelBase<T>, IValidationDisplayViewModel, IDataErrorInfo
    {
        protected ValidatingDisplayViewModelBase(bool requiredField, string validatingFieldName)
        {
            RequiredField = requiredField;
            this.ValidatingFieldName = validatingFieldName;
        }

        /// <summary>The display of one search form attribute: required as the attribute says, messages name its caption.</summary>
        protected ValidatingDisplayViewModelBase(SearchFormAttribute attribute)
            : this(attribute?.RequiredField ?? false, attribute?.Caption)
        {
        }

        /// <summary>
        /// Fixed at construction. With a null attribute it is false, so such a display never
        /// reports an error.
        /// </summary>
        bool RequiredField { get; }
        protected string ValidatingFieldName { get; }


        /// <summary>
        /// Gives callers through IValidationDisplayViewModel the same result as the IDataErrorInfo
        /// indexer.
        /// </summary>
        public string ValidateInputIfRequired(string columnName)
        {
            return this[columnName];
        }

        public string Error
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Null means valid. The subclass's message is passed through unchanged, and a non-required
        /// field is always valid whatever its content.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (RequiredField)
                {
                    var objectError = ValidateInputIfRequiredField(columnName);
                    if (objectError == null) return null;
                    return objectError;
                }
                return null;
            }
        }

        protected abstract string ValidateInputIfRequiredField(string columnName);

        protected string ValidateNotEmptyMessage
        {
            get
            {
                // Without a field name, for example when the attribute was null or had no caption,
                // the generic message is used. Otherwise the name is formatted into the format
                // string.
                if (string.IsNullOrEmpty(ValidatingFieldName))
                    return Localization.SearchForm_ValidateNotEmpty;
                return string.Format(Localization.SearchForm_ValidateNotEmptyFormat, ValidatingFieldName);
            }
        }
    }
}
