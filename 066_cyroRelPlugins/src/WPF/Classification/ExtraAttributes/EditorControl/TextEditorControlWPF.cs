/*
 * Builds the WPF form column for a text extra attribute, choosing a plain single-line box or an
 * Infragistics masked input depending on whether the attribute's config has a mask.
 * TextEditorControlWPF reads the config and returns a CreateControl delegate that creates and
 * fills in a column factory each time it is called. For masked attributes,
 * igMaskedTextColumnFactory.CreateControl builds a XamMaskedInput and binds its Value two-way to
 * the attribute path. It attaches the validation rules declared below and hooks focus and mouse
 * handlers that move the caret to the first prompt space. MyTextBoxColumnFactory holds the
 * read-only styling shared by both control kinds.
 */
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using Infragistics.Windows.DataPresenter;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Curion.WPF.Controls.Form;
using System.Globalization;
using Curion.WPF.Controls;
using Infragistics.Controls.Editors;
using cyroRel.Plugins.WPF.WpfHelpers;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// MEF creates a new instance for every import because of the NonShared policy.
    /// </summary>
    [ExportExtraAttributeEditorControlWpf(typeof(TextEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TextEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// The as cast yields null when the base control is not a TextEditorControl.
        /// </summary>
        private TextEditorControl Base { get { return base.Base as TextEditorControl; } }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            TextEditorControl.TextEditorControlConfig config = Base.GetConfig(attributeDefinition) as TextEditorControl.TextEditorControlConfig;
            // A mask that is null, empty or only whitespace counts as no mask, so a config mask of
            // "   " gets the unmasked memo column.
            if (string.IsNullOrWhiteSpace(config.Mask))
            {
                // The delegate captures attributeDefinition and config, so every form built from
                // it sees the same settings. The title falls back to CamelToName(header) when the
                // definition has no header, and the heading is suppressed when that title is
                // blank.
                return new CreateControl((obj, header, propName) =>
                {
                    string title = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;
                    bool isRequired = IsRequired(attributeDefinition);
                    bool isReadonly = IsReadonly(attributeDefinition);
                    string path = mSupport.GetPath(obj, propName);
                    // The memo factory is configured as a one-line box: no tabs, no returns, no
                    // wrapping and one line.
                    return new MyMemoColumnFactory
                    {
                        Path = path,
                        SuppressHeading = string.IsNullOrEmpty(title.Trim()),
                        Header = title,
                        AcceptsTab = false,
                        AcceptsReturn = false,
                        TextWrapping = TextWrapping.NoWrap,
                        MaxLines = 1,
                        MaxLength = config.MaxLength,
                        MaxWidth = double.NaN,
                        Stretch = true,
                        IsRequired = isRequired,
                        IsReadonly = isReadonly,
                        ValidationRule = attributeDefinition.ValidationRule,
                        ValidationRuleParam = attributeDefinition.ValidationRuleParam
                    };
                });
            }
            // In the masked branch, the object initializer runs after the factory constructor, so
            // Height 24 and config.MaxLength replace the defaults that the constructor loaded.
            return new CreateControl((obj, header, propName) =>
            {
                string title = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;

                bool isReadonly = IsReadonly(attributeDefinition);

                string path = mSupport.GetPath(obj, propName);
                return new igMaskedTextColumnFactory
                {
                    Path = path,
                    SuppressHeading = string.IsNullOrEmpty(title.Trim()),
                    IsRequired = IsRequired(attributeDefinition),
                    IsReadonly = isReadonly,
                    Stretch = true,
                    MaxWidth = double.NaN,
                    MaxLength = config.MaxLength,
                    Mask = config.Mask,
                    Header = title,
                    Height = 24,
                    ValidationRule = attributeDefinition.ValidationRule,
                    ValidationRuleParam = attributeDefinition.ValidationRuleParam
                };
            });
        }
    }

    public class MyTextBoxColumnFactory
    {
        /// <summary>
        /// There are two overloads because the Infragistics ValueInput and the WPF TextBoxBase
        /// share no base type with IsReadOnly. Passing false changes nothing, so neither overload
        /// can undo a read-only look.
        /// </summary>
        internal static void RenderReadOnly(ValueInput textBox, bool isReadonly)
        {
            if (isReadonly)
            {
                textBox.IsReadOnly = true;
                textBox.Foreground = new SolidColorBrush(Colors.Gray);
                textBox.BorderBrush = new SolidColorBrush(Colors.LightGray);
            }
        }

        internal static void RenderReadOnly(TextBoxBase textBox, bool isReadonly)
        {
            if (isReadonly)
            {
                textBox.IsReadOnly = true;
                textBox.Foreground = new SolidColorBrush(Colors.Gray);
                textBox.BorderBrush = new SolidColorBrush(Colors.LightGray);
            }
        }
    }

    /// <summary>
    /// This factory creates a masked XamMaskedInput bound to Path, with defaults from the global
    /// settings and validation built from the properties set on it.
    /// </summary>
    public class igMaskedTextColumnFactory : BaseColumnFactory
    {
        public string Mask { get; set; }

        public string RegExConstraint { get; set; }

        public string RegExErrorMessage { get; set; }

        public string ValidationRule { get; set; }

        public string ValidationRuleParam { get; set; }

        /// <summary>
        /// Only handlers subscribed before CreateControl runs are attached to the control.
        /// </summary>
        public event EventHandler<EventArgs> TextChangedEvent;

        public int MaxLength { get; set; }

        public igMaskedTextColumnFactory()
        {
            // Each default is cast to a fixed type, so every key must exist and hold that type, or
            // the constructor throws. The integer Width is widened to double.
            StyleName = mGlobal.Defaults["Form.Column.TextBox.StyleName"] as string;
            Height = (double)mGlobal.Defaults["Form.Column.TextBox.Height"];
            Width = ((int)mGlobal.Defaults["Form.Column.TextBox.Width"]);
            MaxLength = (int)mGlobal.Defaults["Form.Column.TextBox.MaxLength"];
            SuppressHeading = (bool)mGlobal.Defaults["Form.Column.TextBox.SuppressHeading"];
            Stretch = (bool)mGlobal.Defaults["Form.Column.TextBox.Stretch"];
            IsRequired = (bool)mGlobal.Defaults["Form.Column.TextBox.IsRequired"];
            IsReadonly = (bool)mGlobal.Defaults["Form.Column.TextBox.IsReadonly"];
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            XamMaskedInput textBox = new XamMaskedInput();
            textBox.DisplayMode = InputMaskMode.IncludeLiterals;
            textBox.InvalidValueBehavior = InvalidValueBehavior.RetainValue;
            // The prompt character is a space, and GetFirstEmptyPosition depends on that to find
            // the first unfilled slot.
            textBox.PromptChar = ' ';
            if (TextChangedEvent != null)
            {
                textBox.TextChanged += TextChangedEvent;
            }
            textBox.GotKeyboardFocus += XamMaskedInput_GotKeyboardFocus;
            textBox.PreviewMouseDown += new MouseButtonEventHandler(XamMaskedInput_PreviewMouseDown);

            textBox.Mask = Mask;
            // When no mask is set, the display mode switches to include padding.
            if(textBox.Mask == null)
            {
                textBox.DisplayMode = InputMaskMode.IncludeLiteralsWithPadding;
            }
            

            if (form.ShowTooltips)
            {
                textBox.ToolTip = Header;
            }

            if (IsReadonly)
            {
                textBox.IsReadOnly = true;
                MyTextBoxColumnFactory.RenderReadOnly(textBox, true);
            }

            // A read-only form makes the control inert: it ignores mouse hits, is skipped by Tab
            // and is disabled, even if the column itself is editable.
            if (form.IsReadOnly)
            {
                textBox.IsHitTestVisible = false;
                textBox.IsTabStop = false;
                textBox.IsEnabled = false;
                textBox.IsReadOnly = true;
            }

            Binding b = new Binding();

            b.Mode = BindingMode.TwoWay;
            // The source updates on every value change, so the rules below run while the user
            // types rather than when focus leaves.
            b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            if (!string.IsNullOrEmpty(StyleName))
            {
                object r = form.TryFindResource(StyleName);
                // The dynamic cast lets whatever resource is found be assigned to Style at
                // runtime; a resource that is not a Style fails at that point.
                textBox.Style = (dynamic)r;
            }
            // Without a path, the binding targets the DataContext itself.
            if (!string.IsNullOrEmpty(Path))
            {
                b.Path = new PropertyPath(Path);
            }

            if (MaxLength > 0)
            {
                // The rules run in this order: max length, required, regex, generic. The binding
                // Path is passed as the title used in their messages.
                b.ValidationRules.Add(new MaskedTextMaxLength(Path, textBox, MaxLength));
            }
            if (IsRequired)
            {
                b.ValidationRules.Add(new MaskedTextRequired(Path, textBox));
            }
            if (!string.IsNullOrEmpty(RegExConstraint))
            {
                b.ValidationRules.Add(new MaskedTextRegexValidationRule(RegExConstraint, RegExErrorMessage));
            }
            if (!string.IsNullOrEmpty(ValidationRule))
            {
                b.ValidationRules.Add(new GenericValidationRule(ValidationRule, ValidationRuleParam));
            }

            if (b.ValidationRules.Count > 0)
            {
                b.ValidatesOnDataErrors = true;
                b.NotifyOnValidationError = true;
            }

            // The binding goes to the editor's Value property, not to its displayed text.
            textBox.SetBinding(Infragistics.Controls.Editors.ValueInput.ValueProperty, b);
            textBox.HorizontalAlignment = HorizontalAlignment.Left;
            // The control stretches only when Stretch is set and MaxWidth is NaN, and then Width
            // serves only as a minimum. Otherwise Width and MaxWidth are applied as given.
            if (this.Stretch && double.IsNaN(MaxWidth))
            {
                textBox.HorizontalAlignment = HorizontalAlignment.Stretch;
                // Do not set width. It must be overriden by Stretch
                if (!double.IsNaN(this.Width))
                { // Min Width must be preserved
                    textBox.MinWidth = Width;
                }
            }
            else
            {
                textBox.HorizontalAlignment = HorizontalAlignment.Left;
                textBox.Width = this.Width;
                textBox.MaxWidth = MaxWidth;
            }

            textBox.Padding = new Thickness(2);
            textBox.Height = this.Height;
            // Tag holds the Binding object so it can be retrieved from the control later.
            textBox.Tag = b;
            WpfStuff.SetIGBorderStyle(textBox, "BgBorder");
            return textBox;
        }

        // Prevents the mask prompt text from obscuring the text user enters after editor is focused
        private void XamMaskedInput_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // This finds the inner text box of the masked editor and hides its caret. It then
            // posts work at Background priority so that it runs after the editor's own focus
            // handling. That work places the caret at the first empty slot and shows it again. For
            // text "AB   " the caret goes to 2.
            var textBox = Infragistics.Windows.Utilities.GetDescendantFromType(sender as DependencyObject, typeof(Infragistics.Controls.Editors.Primitives.MaskedInputTextBox), true) as Infragistics.Controls.Editors.Primitives.MaskedInputTextBox;
            textBox.CaretBrush = System.Windows.Media.Brushes.Transparent;
            textBox.Dispatcher.BeginInvoke(new Action(() =>
            {
                textBox.CaretIndex = GetFirstEmptyPosition(textBox.Text);
                textBox.CaretBrush = System.Windows.Media.Brushes.Black;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        // Prevents the mask prompt text from obscuring the text user enters after entering the mouse click
        private void XamMaskedInput_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same approach as on focus, but a click is left alone unless it landed past the first
            // empty slot.
            var textBox = Infragistics.Windows.Utilities.GetDescendantFromType(sender as DependencyObject, typeof(Infragistics.Controls.Editors.Primitives.MaskedInputTextBox), true) as Infragistics.Controls.Editors.Primitives.MaskedInputTextBox;
            textBox.CaretBrush = System.Windows.Media.Brushes.Transparent;
            textBox.Dispatcher.BeginInvoke(new Action(() =>
            {
                var firstEmptyPosition = GetFirstEmptyPosition(textBox.Text);
                // For text "12  " a click at index 4 is moved back to 2, while a click at index 1
                // stays where it is.
                if(textBox.CaretIndex > firstEmptyPosition)
                {
                    textBox.CaretIndex = firstEmptyPosition;
                }
                textBox.CaretBrush = System.Windows.Media.Brushes.Black;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        // Determines the position of the prompt character.
        private int GetFirstEmptyPosition(string text)
        {
            // Any space counts as empty, including a space typed by the user or a space literal in
            // the mask, so "ab cd" gives 2. Text with no space gives its length, which puts the
            // caret at the end.
            var textLength = text.IndexOf(' ');
            return textLength < 0 ? text.Length : textLength;
        }
    }

    public class MaskedTextRegexValidationRule : ValidationRule
    {
        public string RegexText;
        public string ErrorMessage;

        public MaskedTextRegexValidationRule()
            : this(string.Empty, string.Empty)
        {
        }

        public MaskedTextRegexValidationRule(string regexText, string errorMessage)
        {
            // ValidatesOnTargetUpdated makes the rule also run when the source pushes a value to
            // the control, so a loaded value is checked too.
            this.ValidatesOnTargetUpdated = true;
            this.ErrorMessage = errorMessage;
            this.RegexText = regexText;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var result = ValidationResult.ValidResult;

            if (!string.IsNullOrEmpty(this.RegexText))
            {
                // Null, empty or non-string values pass. Only non-empty text is tested, and
                // IsMatch is unanchored, so the pattern "\d" accepts "a1" unless the pattern
                // itself adds ^ and $.
                string text = value as string ?? string.Empty;
                if (!string.IsNullOrEmpty(text) && !Regex.IsMatch(text, this.RegexText))
                    result = new ValidationResult(false, this.ErrorMessage);
            }
            return result;
        }
    }

    public class MaskedTextRequired : ValidationRule
    {
        public string Title;

        public XamMaskedInput Ctl;

        public MaskedTextRequired()
            : this(string.Empty, null)
        {
        }

        public MaskedTextRequired(string title, XamMaskedInput ctl)
        {
            this.ValidatesOnTargetUpdated = true;
            this.Title = title;
            this.Ctl = ctl;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // This passes only for a non-empty string, so null, "" and any non-string value fail.
            // The message is the global required-field format filled with Title, which the factory
            // sets to the binding path.
            return new ValidationResult((string.IsNullOrEmpty(value as string) == false), string.Format(mGlobal.Defaults["Form.Validator.Required"] as string, this.Title));
        }
    }

    public class MaskedTextMaxLength : ValidationRule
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

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value or an empty string passes this check, so the required rule handles
            // emptiness. A non-null value that is not a string fails here.
            string text = value as string;
            if (value == null || text == string.Empty)
            {
                return ValidationResult.ValidResult;
            }
            else
            {
                // For non-empty text, the check passes when its length is at most MaxLength. With
                // MaxLength 5, "abcde" passes and "abcdef" fails. The message format receives
                // Title as {0} and MaxLength as {1}.
                return new ValidationResult(!string.IsNullOrEmpty(text as string) && !((text as string).Length > MaxLength), string.Format(mGlobal.Defaults["Form.Validator.MaxLength"] as string, this.Title, this.MaxLength));
            }

        }
    }
}
