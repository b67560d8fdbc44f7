/*
 * Builds the WPF form control for a text extra attribute. TextEditorControlWPF reads the
 * attribute's config and returns a CreateControl delegate: with a blank mask it sets up a
 * single-line MyMemoColumnFactory, otherwise an igMaskedTextColumnFactory. That factory's
 * CreateControl makes a XamMaskedInput, binds its Value two-way to Path, and adds validation rules
 * (max length, required, regex, named generic rule) according to which properties are set. Focus
 * and mouse handlers move the caret to the first unfilled mask slot after the control has
 * processed the event.
 */
namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;

    using cyroRel.API.Plugins;
    using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
    using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

    using Curion.WPF.Controls;
    using Curion.WPF.Controls.Form;

    using Infragistics.Controls.Editors;
    using Infragistics.Controls.Editors.Primitives;

    using Nornenia.Unify.Common;

    /// <summary>
    /// Registered as the WPF editor for TextEditorControl; NonShared means each MEF import gets its
    /// own instance.
    /// </summary>
    [ExportExtraAttributeEditorControlWpf(typeof(TextEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TextEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// Throws InvalidCastException if the base control is not a TextEditorControl.
        /// </summary>
        private TextEditorControl Base { get => (TextEditorControl)base.Base; }

        /// <summary>
        /// Returns a delegate rather than a control; the delegate runs later for each object,
        /// header and property name, with config and attributeDefinition captured from this call.
        /// </summary>
        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            var config = (TextEditorControl.TextEditorControlConfig)this.Base.GetConfig(attributeDefinition);

            // A mask of only whitespace, e.g. "   ", counts as no mask and takes the memo branch.
            if (string.IsNullOrWhiteSpace(config.Mask))
            {
                return new Curion.WPF.Controls.Form.CreateControl(delegate (object obj, string header, string propName)
                {
                    // A non-empty attribute Header wins; otherwise the property header passed in
                    // is converted with CamelToName.
                    string header2 = string.IsNullOrEmpty(attributeDefinition.Header) ? Curion.WPF.Controls.mSupport.CamelToName(header) : (attributeDefinition.Header ?? string.Empty);
                    bool isRequired = this.IsRequired(attributeDefinition);
                    bool isReadOnly = this.IsReadonly(attributeDefinition);
                    string path = Curion.WPF.Controls.mSupport.GetPath(obj, propName);

                    MyMemoColumnFactory myMemoColFactory = new MyMemoColumnFactory(Scope, attributeDefinition.ValidationRule, attributeDefinition.ValidationRuleParam);
                    myMemoColFactory.Path = path;
                    // A header of only spaces hides the heading but is still assigned as Header.
                    myMemoColFactory.SuppressHeading = (string.IsNullOrEmpty(header2.Trim()));
                    myMemoColFactory.Header = header2;
                    // These four settings together make the memo factory behave as a single-line
                    // text box.
                    myMemoColFactory.AcceptsTab = false;

                    myMemoColFactory.AcceptsReturn = false;
                    myMemoColFactory.TextWrapping = TextWrapping.NoWrap;
                    myMemoColFactory.MaxLines = 1;
                    myMemoColFactory.MaxLength = config.MaxLength;

                    // Same width settings as the masked branch: no maximum width, stretched to the
                    // available space.
                    myMemoColFactory.MaxWidth = double.NaN;
                    myMemoColFactory.Stretch = true;

                    myMemoColFactory.IsRequired = isRequired;
                    myMemoColFactory.IsReadonly = isReadOnly;
                    return myMemoColFactory;
                });
            }
            else
            {
                return new Curion.WPF.Controls.Form.CreateControl(delegate (object obj, string header, string propName)
                {
                    string header2 = string.IsNullOrEmpty(attributeDefinition.Header) ? Curion.WPF.Controls.mSupport.CamelToName(header) : (attributeDefinition.Header ?? string.Empty);
                    bool isReadOnly = this.IsReadonly(attributeDefinition);
                    string path = Curion.WPF.Controls.mSupport.GetPath(obj, propName);
                    // The object initializer runs after the constructor, so these values,
                    // including Height 24, replace the defaults read there. RegExConstraint is
                    // left unset, so only the max-length, required and named rules can apply.
                    return new igMaskedTextColumnFactory(Scope)
                    {
                        Path = path,
                        SuppressHeading = string.IsNullOrEmpty(header2.Trim()),
                        IsRequired = IsRequired(attributeDefinition),
                        IsReadonly = isReadOnly,
                        Stretch = true,
                        MaxWidth = double.NaN,
                        MaxLength = config.MaxLength,
                        Mask = config.Mask ?? string.Empty,
                        Header = header2,
                        Height = 24,
                        ValidationRule = attributeDefinition.ValidationRule,
                        ValidationRuleParam = attributeDefinition.ValidationRuleParam
                    };
                });
            }
        }
    }

    /// <summary>
    /// Shared helpers that give read-only inputs the same gray look.
    /// </summary>
    public class MyTextBoxColumnFactory
    {
        /// <summary>
        /// Does nothing when isReadonly is false; it never restores the normal colors.
        /// </summary>
        internal static void RenderReadOnly(ValueInput textBox, bool isReadonly)
        {
            if (isReadonly)
            {
                textBox.IsReadOnly = true;
                textBox.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
                textBox.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
            }
        }
        /// <summary>
        /// Same styling as the overload above, for standard WPF text boxes.
        /// </summary>
        internal static void RenderReadOnly(System.Windows.Controls.Primitives.TextBoxBase textBox, bool isReadonly)
        {
            if (isReadonly)
            {
                textBox.IsReadOnly = true;
                textBox.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
                textBox.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
            }
        }
    }

    /// <summary>
    /// Holds the column settings and builds a XamMaskedInput from them on each CreateControl call.
    /// </summary>
    public class igMaskedTextColumnFactory : BaseColumnFactory
    {
        /// <summary>
        /// Used only to build the GenericValidationRule in CreateControl.
        /// </summary>
        private IInitializeScope Scope { get; }

        public string Mask { get; set; }

        /// <summary>
        /// RegEx constraint in form of -- ".{0,10}"; Maximum 10 characters.
        /// </summary>
        public string RegExConstraint { get; set; }

        public string RegExErrorMessage { get; set; }

        public string ValidationRule { get; set; }

        public string ValidationRuleParam { get; set; }

        /// <summary>
        /// Handlers are attached when CreateControl runs, so subscriptions added later do not reach
        /// controls that were already built.
        /// </summary>
        public event EventHandler<EventArgs> TextChangedEvent;

        /// <summary>
        /// Init Class
        /// </summary>
        public igMaskedTextColumnFactory(IInitializeScope scope)
        {
            // Each default is unboxed with an exact cast, so a value stored under a different
            // boxed type throws InvalidCastException.
            Scope = scope;
            StyleName = mGlobal.Defaults["Form.Column.TextBox.StyleName"] as string;
            Height = (double) mGlobal.Defaults["Form.Column.TextBox.Height"];
            Width = (int) mGlobal.Defaults["Form.Column.TextBox.Width"];
            MaxLength = (int) mGlobal.Defaults["Form.Column.TextBox.MaxLength"];
            SuppressHeading = (bool) mGlobal.Defaults["Form.Column.TextBox.SuppressHeading"];
            Stretch = (bool) mGlobal.Defaults["Form.Column.TextBox.Stretch"];
            IsRequired = (bool) mGlobal.Defaults["Form.Column.TextBox.IsRequired"];
            IsReadonly = (bool) mGlobal.Defaults["Form.Column.TextBox.IsReadonly"];
        }

        /// <summary>
        /// Max number of characters (0 or less - unlimited).
        /// </summary>
        public int MaxLength { get; set; }

        /// <summary>
        /// Create MaskedTextBox
        /// </summary>
        public override System.Windows.FrameworkElement CreateControl(ItemForm form)
        {
            // Steps depend on each other: the style lookup, binding and rules must be set up
            // before SetBinding, and size settings follow.
            var mti = new XamMaskedInput();

            // Shows mask literals in the text; invalid input reverts to the previous value instead
            // of being kept.
            mti.DisplayMode = InputMaskMode.IncludeLiterals;
            mti.InvalidValueBehavior = InvalidValueBehavior.RevertValue;
            
            // Unfilled mask positions show as spaces, which GetFirstEmptyPosition relies on to
            // find the first empty slot.
            mti.PromptChar = ' ';

            if (TextChangedEvent != null)
            {
                mti.TextChanged += TextChangedEvent;
            }

            mti.GotKeyboardFocus += XamMaskedInput_GotKeyboardFocus;
            mti.PreviewMouseDown += XamMaskedInput_PreviewMouseDown;

            mti.Mask = Mask;
            // A null mask switches to the padded display mode.
            if(mti.Mask == null)
                mti.DisplayMode = InputMaskMode.IncludeLiteralsWithPadding;

            if (form.ShowTooltips)
            {
                mti.ToolTip = Header;
            }

            // Factory-level read-only keeps the control focusable; a read-only form, below, also
            // disables it and takes it out of hit testing and tab order.
            if (IsReadonly)
            {
                mti.IsReadOnly = true;
                MyTextBoxColumnFactory.RenderReadOnly(mti, true);
            }

            if (form.IsReadOnly)
            {
                mti.IsHitTestVisible = false;
                mti.IsTabStop = false;
                mti.IsEnabled = false;
                mti.IsReadOnly = true;
            }

            var binding = new System.Windows.Data.Binding();
            binding.Mode = System.Windows.Data.BindingMode.TwoWay;
            binding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;

            if (!string.IsNullOrEmpty(StyleName))
            {
                // If no resource has this name, the lookup gives null and the style is set to
                // null.
                dynamic oo = form.TryFindResource(StyleName);
                mti.Style = oo;
            }

            // With no Path the binding has no path and binds to the source object itself.
            if (!string.IsNullOrEmpty(Path))
            {
                binding.Path = new System.Windows.PropertyPath(Path);
            }

            // MaxLength 0 or less means unlimited and adds no rule; the rule is given Path, not
            // Header, as its title.
            if (MaxLength > 0)
            {
                binding.ValidationRules.Add(new MaskedTextMaxLength(Path, mti, MaxLength));
            }

            if (IsRequired)
            {
                // Required Rule
                binding.ValidationRules.Add(new MaskedTextRequired(Path, mti));
            }

            if (!string.IsNullOrEmpty(RegExConstraint))
            {
                binding.ValidationRules.Add(new MaskedTextRegexValidationRule(RegExConstraint, RegExErrorMessage));
            }

            // Scope.FormDict must be an ObservableDictionary<string, object>, or the cast throws.
            if (!string.IsNullOrEmpty(ValidationRule))
            {
                var vr = new GenericValidationRule(Scope.ValidationRulesLoader, (Nornenia.Unify.Common.ObservableDictionary<string, object>)Scope.FormDict, ValidationRule, ValidationRuleParam);
                binding.ValidationRules.Add(vr);
            }

            // Data-error checking and validation-error notification are turned on only when at
            // least one rule was added.
            if (binding.ValidationRules.Count > 0)
            {
                binding.ValidatesOnDataErrors = true;
                binding.NotifyOnValidationError = true;
            }

            mti.SetBinding(ValueInput.ValueProperty, binding);

            mti.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            // Stretches only when Stretch is set and MaxWidth is NaN; then Width becomes the
            // minimum width. Example: Stretch true, MaxWidth NaN, Width 200 gives a stretched
            // input at least 200 wide; otherwise Width and MaxWidth are applied as fixed limits.
            if (this.Stretch && double.IsNaN(this.MaxWidth))
            {
                mti.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                if (!double.IsNaN(this.Width))
                    mti.MinWidth = this.Width;
            }
            else
            {
                mti.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                mti.Width = this.Width;
                mti.MaxWidth = this.MaxWidth;
            }
            
            mti.Padding = new Thickness(2);
            mti.Height = this.Height;
            // Keeps the binding on the control so code holding the control can reach it.
            mti.Tag = binding;

            cyroRel.Plugins.WPF.WpfHelpers.WpfStuff.SetIGBorderStyle(mti, "BgBorder");

            return mti;
        }

        /// <summary>
        /// Hides the caret, then at Background priority, after the control has placed it, moves it
        /// to the first empty slot and shows it again, so the user never sees it jump.
        /// </summary>
        private void XamMaskedInput_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            MaskedInputTextBox textBox = (MaskedInputTextBox)Infragistics.Windows.Utilities.GetDescendantFromType(sender as DependencyObject, typeof(MaskedInputTextBox), true);
            textBox.CaretBrush = System.Windows.Media.Brushes.Transparent;
            textBox.Dispatcher.BeginInvoke(new Action(() =>
            {
                textBox.CaretIndex = GetFirstEmptyPosition(textBox.Text);
                textBox.CaretBrush = System.Windows.Media.Brushes.Black;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Only pulls the caret back when the click lands past the first empty slot. Example: text
        /// "12  " with first empty index 2; a click at index 3 moves the caret to 2, a click at
        /// index 1 leaves it there.
        /// </summary>
        private void XamMaskedInput_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MaskedInputTextBox textBox = (MaskedInputTextBox)Infragistics.Windows.Utilities.GetDescendantFromType(sender as DependencyObject, typeof(MaskedInputTextBox), true);
            textBox.CaretBrush = System.Windows.Media.Brushes.Transparent;
            textBox.Dispatcher.BeginInvoke(new Action(() =>
            {
                int firstEmptyPosition = GetFirstEmptyPosition(textBox.Text);
                if (textBox.CaretIndex > firstEmptyPosition)
                {
                    textBox.CaretIndex = firstEmptyPosition;
                }
                textBox.CaretBrush = System.Windows.Media.Brushes.Black;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Returns the index of the first space, or the text length when there is none; e.g. "AB-C"
        /// gives 4 and "A B" gives 1. A space that is a literal or typed value also counts.
        /// </summary>
        private int GetFirstEmptyPosition(string text)
        {
            int index = text.IndexOf(' ');
            return index < 0 ? text.Length : index;
        }
    }

    /// <summary>
    /// Rejects a non-empty string that does not match RegexText; an empty pattern or an empty or
    /// non-string value is valid.
    /// </summary>
    public class MaskedTextRegexValidationRule : System.Windows.Controls.ValidationRule
    {
        public string RegexText;
        public string ErrorMessage;

        public MaskedTextRegexValidationRule()
            : this(string.Empty, string.Empty)
        {
        }

        public MaskedTextRegexValidationRule(string regexText, string errorMessage)
        {
            // Also validates when the target is updated from the source, so a loaded value is
            // checked without user input.
            this.ValidatesOnTargetUpdated = true;
            this.ErrorMessage = errorMessage ?? string.Empty;
            this.RegexText = regexText ?? string.Empty;
        }

        /// <summary>
        /// Validate method
        /// </summary>
        public override System.Windows.Controls.ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            System.Windows.Controls.ValidationResult vr = System.Windows.Controls.ValidationResult.ValidResult;

            if (!string.IsNullOrEmpty(RegexText))
            {
                string s = (value as string) ?? string.Empty;
                // IsMatch succeeds on a match anywhere in the string, so a pattern must use ^ and
                // $ to constrain the whole value.
                if (!string.IsNullOrEmpty(s) && !System.Text.RegularExpressions.Regex.IsMatch(s, RegexText))
                    vr = new System.Windows.Controls.ValidationResult(false, ErrorMessage);
            }

            return vr;
        }
    }

    /// <summary>
    /// Valid only for a non-empty string; a null or non-string value counts as missing. The message
    /// is built each time from the "Form.Validator.Required" default with Title as {0}.
    /// </summary>
    public class MaskedTextRequired : System.Windows.Controls.ValidationRule
    {
        public string Title;
        public XamMaskedInput Ctl;

        public MaskedTextRequired()
            : this(string.Empty, null)
        {
        }

        public MaskedTextRequired(string title, XamMaskedInput ctl)
        {
            // Checks the value on load as well, so a required field that starts empty is flagged
            // at once.
            this.ValidatesOnTargetUpdated = true;
            this.Title = title;
            this.Ctl = ctl;
        }

        /// <summary>
        /// Validate method
        /// </summary>
        public override System.Windows.Controls.ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string s = (value as string);
            return new System.Windows.Controls.ValidationResult(!string.IsNullOrEmpty(s), string.Format((mGlobal.Defaults["Form.Validator.Required"] as string) ?? string.Empty, Title));
        }
    }

    /// <summary>
    /// Rejects strings longer than MaxLength, with the "Form.Validator.MaxLength" default formatted
    /// using Title as {0} and MaxLength as {1}.
    /// </summary>
    public class MaskedTextMaxLength : System.Windows.Controls.ValidationRule
    {
        public string Title;
        public XamMaskedInput Ctl;
        public int MaxLength;

        public MaskedTextMaxLength()
            : this(string.Empty, null, 0)
        {
        }

        public MaskedTextMaxLength(string title, XamMaskedInput ctl, int maxLength)
        {
            this.ValidatesOnTargetUpdated = true;
            this.Title = title;
            this.Ctl = ctl;
            this.MaxLength = maxLength;
        }

        /// <summary>
        /// Validate method
        /// </summary>
        public override System.Windows.Controls.ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Null and non-string values pass; e.g. with MaxLength 5, "abcde" passes and "abcdef"
            // (length 6 > 5) fails.
            if (value == null) return System.Windows.Controls.ValidationResult.ValidResult;
            string s = (value as string) ?? string.Empty;
            return new System.Windows.Controls.ValidationResult(
                string.IsNullOrEmpty(s) || !(s.Length > MaxLength),
                string.Format((mGlobal.Defaults["Form.Validator.MaxLength"] as string) ?? string.Empty, Title, MaxLength));
        }
    }
}
