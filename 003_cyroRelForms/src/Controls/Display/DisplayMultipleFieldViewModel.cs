namespace cyroRel.Forms.Controls.Display
{
    using Nornenia.Unify.Common;
    using Nornenia.Unify.Common.Search;
    using Prism.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Used to display a Label followed by another type such as DisplayStringViewModel.
    /// </summary>
    public class DisplayMultipleFieldViewModelString : DisplayMultipleFieldViewModel<string>
    {
        public DisplayMultipleFieldViewModelString(bool isHorizontal = false)
            : base(isHorizontal, false, null)
        {
        }

        /// <summary>
        /// Iterate the multiple fields calling Prefill on each one.
        /// </summary>
        /// <param name="prefill">Search form attributes prefill values.</param>
        /// <param name="processed">Concatenated processed values of the fields.</param>
        public override void Prefill(string prefill, out string processed)
        {
            // The processed strings of each child are appended in display order with no separator,
            // for example "ab" from "a" and "b".
            var result = new System.Text.StringBuilder();

            // Only children typed for string values take part. Labels and other types are skipped.
            var toProcess = DisplayFields.Where(x => x is DisplayViewModelBase<string>);
            var fieldsToProcess = toProcess.Cast<DisplayViewModelBase<string>>().ToList();
            foreach (var f in fieldsToProcess)
            {
                // Every child receives the same full prefill input, not what earlier children left
                // unused.
                f.Prefill(prefill, out string processedResult);
                result.Append(processedResult);
            }
            processed = result.ToString();
        }
    }

    /// <summary>
    /// Used to display a Label followed by another type such as DisplayStringViewModel.
    /// </summary>
    public class DisplayMultipleFieldViewModelSA : DisplayMultipleFieldViewModel<List<SearchParam>>
    {
        public DisplayMultipleFieldViewModelSA(bool isHorizontal, SearchFormAttribute attribute)
            : base(isHorizontal, attribute)
        {
        }

        /// <summary>
        /// Iterate the multiple fields calling Prefill on each one.
        /// </summary>
        /// <param name="prefill">Search form attributes prefill values.</param>
        /// <param name="processed">Combined processed values of the fields.</param>
        public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed)
        {
            var results = new List<SearchParam>();
            // Only children working on search parameter lists are prefilled. Their matched
            // parameters are concatenated in display order.
            var toProcess = DisplayFields.Where(x => x is DisplayViewModelBase<List<SearchParam>>);
            var fieldsToProcess = toProcess.Cast<DisplayViewModelBase<List<SearchParam>>>().ToList();
            foreach (var f in fieldsToProcess)
            {
                f.Prefill(prefill, out List<SearchParam> processedResult);
                // AddRange throws if a child sets processed to null, as
                // DisplayNumberValueViewModel does.
                results.AddRange(processedResult);
            }
            processed = results;
        }
    }

    /// <summary>
    /// Used to display a Label followed by several display type viewmodels.
    /// </summary>
    public abstract class DisplayMultipleFieldViewModel<T> : ValidatingDisplayViewModelBase<T>
    {
        #region Fields
        private bool _isHorizontal;
        private List<DisplayViewModelBase> _focusableVMs;
        private List<IDisplayViewModel> _displayFields;
        #endregion

        #region Properties
        public bool IsHorizontal
        {
            get { return _isHorizontal; }
            set { _isHorizontal = value; }
        }
        #endregion

        #region Constructors/Destructor
        public DisplayMultipleFieldViewModel(bool isHorizontal, SearchFormAttribute attribute)
            : base(attribute)
        {
            IsHorizontal = isHorizontal;
            _displayFields = new List<IDisplayViewModel>();
            _focusableVMs = new List<DisplayViewModelBase>();
        }

        public DisplayMultipleFieldViewModel(bool isHorizontal, bool requiredField, string validatingFieldName)
            : base(requiredField, validatingFieldName)
        {
            IsHorizontal = isHorizontal;
            _displayFields = new List<IDisplayViewModel>();
            _focusableVMs = new List<DisplayViewModelBase>();
        }
        #endregion

        #region Methods
        protected void Add(IDisplayViewModel toAdd)
        {
            // Only DisplayViewModelBase children are tracked for focus. Other display models never
            // affect the composite's HasFocus.
            if (toAdd is DisplayViewModelBase dvmb)
            {
                dvmb.OnPropertyChanged(() => dvmb.HasFocus, (object newFocusVal) => focusChanged());
                _focusableVMs.Add(dvmb);
            }
            // Is this the first entry? If so mark as first.
            if (_displayFields.Count == 0)
            {
                if (toAdd is LabelViewModel ldvm)
                    ldvm.IsFirst = true;
            }
            _displayFields.Add(toAdd);
        }

        private void focusChanged()
        {
            // The composite has focus while any tracked child has it.
            var hasFocus = false;
            foreach (var vm in _focusableVMs)
            {
                if (vm.HasFocus)
                {
                    hasFocus = true;
                    break;
                }
            }
            // HasFocus is assigned only on an actual change, to avoid redundant change
            // notifications.
            if (HasFocus != hasFocus)
                HasFocus = hasFocus;
        }

        /// <summary>
        /// Should contain all the fields which are to be shown.
        /// </summary>
        public List<IDisplayViewModel> DisplayFields
        {
            get { return _displayFields; }
            set { SetProperty(ref _displayFields, value); }
        }
        #endregion

        #region Overrides of ValidatingDisplayViewModelBase
        /// <summary>
        /// Call the provided column name to display child the error if required and appropriate type
        /// </summary>
        /// <param name="columnName">The column name that is in error or from the validation caller</param>
        /// <returns>The error or if no error null</returns>
        protected override string ValidateInputIfRequiredField(string columnName)
        {
            var errors = new List<string>();
            if (DisplayFields != null)
            {
                // Each validating child reports its own message, and these are joined one per
                // line. The result is null when no child reports an error.
                foreach (var e in DisplayFields)
                {
                    if (e is IValidationDisplayViewModel vev)
                    {
                        var eReq = vev.ValidateInputIfRequired(columnName);
                        if (eReq != null)
                            errors.Add(eReq);
                    }
                }
            }
            return errors.Any() ? string.Join(Environment.NewLine, errors) : null;
        }
        #endregion
    }
}
