/*
 * Builds form editors for extra attributes. igMaskedTextColumnFactory creates a XamMaskedInput
 * bound two-way to Path and attaches checks for max length, required, regex and a named rule,
 * chosen from its properties. It also moves the caret to the first unfilled mask position on focus
 * and click. The three ValidationRule classes carry out those checks on the bound value.
 * WebContentFactory creates a button that opens a URI taken from a fixed value or a bound
 * property. Constructors load defaults from mGlobal.Defaults, and CreateControl reads the
 * factory's properties only when it is called.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using Infragistics;
using Infragistics.Controls.Editors;
using Infragistics.Controls.Primitives;
using cyroRel.Common.Controls;
using cyroRel.Common.ViewModel;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using cyroRel.Plugins.Classification.ExtraAttributes.ViewModel;
using cyroRel.Plugins.Helpers;
using cyroRel.Resources;
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Binding = System.Windows.Data.Binding;
using Grid = System.Windows.Controls.Grid;
using Thickness = System.Windows.Thickness;
using ValidationRule = System.Windows.Controls.ValidationRule;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class MyTextBoxColumnFactory
    {
        /// <summary>
        /// Only acts when isReadonly is true: passing false leaves the control as it is and does
        /// not undo an earlier read-only rendering. The TextBoxBase overload below applies the same
        /// grey look to WPF text boxes.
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
    /// Configures and produces a masked input editor whose value is bound to Path and validated by
    /// rules selected from the properties below.
    /// </summary>
    public class igMaskedTextColumnFactory : BaseColumnFactory
    {
        /// <summary>
        /// The Mask (if any)
        /// </summary>
        public string Mask { get; set; }

        /// <summary>
        /// The regular expression that the value needs to adhere to (optional)
        /// </summary>
        public string RegExConstraint { get; set; }

        /// <summary>
        /// The error message that should be shown when the RegEx test fails (optional)
        /// </summary>
        public string RegExErrorMessage { get; set; }

        /// <summary>
        /// Name handed to GenericValidationRule, which resolves it through
        /// ValidationRulesController when validating; ValidationRuleParam is passed through
        /// unchanged.
        /// </summary>
        public string ValidationRule { get; set; }
        public string ValidationRuleParam { get; set; }

        /// <summary>
        /// Event is called when content has changed
        /// </summary>
        public event EventHandler<EventArgs> TextChangedEvent;

        /// <summary>
        /// Maximum allowed chars
        /// </summary>
        public int MaxLength { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public igMaskedTextColumnFactory()
        {
            // Add defaults
            StyleName = mGlobal.Defaults["Form.Column.TextBox.StyleName"] as string;
            // These are unboxing casts, so each default key must exist and hold exactly the cast
            // type. Otherwise construction throws. The width default is stored as an int and
            // widened on assignment.
            Height = (double)mGlobal.Defaults["Form.Column.TextBox.Height"];
            Width = (int)mGlobal.Defaults["Form.Column.TextBox.Width"];
            MaxLength = (int)mGlobal.Defaults["Form.Column.TextBox.MaxLength"];
            SuppressHeading = (bool)mGlobal.Defaults["Form.Column.TextBox.SuppressHeading"];
            Stretch = (bool)mGlobal.Defaults["Form.Column.TextBox.Stretch"];
            IsRequired = (bool)mGlobal.Defaults["Form.Column.TextBox.IsRequired"];
            IsReadonly = (bool)mGlobal.Defaults["Form.Column.TextBox.IsReadonly"];
        }

        /// <summary>
        /// Builds a new control on each call. Handlers, bindings and rules are attached per
        /// control, so one factory can serve several forms.
        /// </summary>
        public override FrameworkElement CreateControl(ItemForm form)
        {
            var textBox = new XamMaskedInput();
            textBox.DisplayMode = InputMaskMode.IncludeLiterals;
            textBox.InvalidValueBehavior = InvalidValueBehavior.ResetValue;
            // The space prompt char marks unfilled positions. GetFirstEmptyPosition searches for
            // exactly this character, so the caret handlers depend on it.
            textBox.PromptChar = ' ';

            if (TextChangedEvent != null)
                textBox.TextChanged += TextChangedEvent;

            textBox.GotKeyboardFocus += XamMaskedInput_GotKeyboardFocus;
            textBox.PreviewMouseDown += XamMaskedInput_PreviewMouseDown;

            // Set the mask if present and bind
            textBox.Mask = Mask;

            // With no mask, the display mode switches from IncludeLiterals to the padded variant.
            if (textBox.Mask == null)
            {
                textBox.DisplayMode = InputMaskMode.IncludeLiteralsWithPadding;
            }

            if (form.ShowTooltips)
            {
                textBox.ToolTip = Header;
            }

            // A column-level read-only flag only greys the editor. A whole read-only form, handled
            // next, also removes hit testing, tab stop and enabling.
            if (IsReadonly)
            {
                textBox.IsReadOnly = true;
                MyTextBoxColumnFactory.RenderReadOnly(textBox, true);
            }

            if (form.IsReadOnly)
            {
                textBox.IsHitTestVisible = false;
                textBox.IsTabStop = false;
                textBox.IsEnabled = false;
                textBox.IsReadOnly = true;
            }

            var binding = new Binding();
            binding.Mode = BindingMode.TwoWay;
            // PropertyChanged pushes every edit to the source, so the rules added below run on
            // each keystroke rather than on focus loss.
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            if (!string.IsNullOrEmpty(StyleName))
            {
                object style = form.TryFindResource(StyleName);
                // TryFindResource gives null when the key is missing, which clears the style; a
                // found resource that is not a Style makes this cast throw.
                textBox.Style = (Style)style;
            }
            // With an empty Path the binding has no path and targets the DataContext itself.
            if (!string.IsNullOrEmpty(Path))
            {
                binding.Path = new PropertyPath(Path);
            }

            // Validation
            if (MaxLength > 0)
            {
                // WPF runs binding rules in the order they are added and stops at the first
                // failure, so a too-long value reports the length message before any required or
                // regex error. A MaxLength of zero or less adds no length check. Path doubles as
                // the title shown in messages.
                binding.ValidationRules.Add(new MaskedTextMaxLength(Path, textBox, MaxLength));
            }
            if (IsRequired)
            {
                binding.ValidationRules.Add(new MaskedTextRequired(Path, textBox));
            }
            if (!string.IsNullOrEmpty(RegExConstraint))
            {
                binding.ValidationRules.Add(new MaskedTextRegexValidationRule(RegExConstraint, RegExErrorMessage));
            }
            if (!string.IsNullOrEmpty(ValidationRule))
            {
                binding.ValidationRules.Add(new GenericValidationRule(ValidationRule, ValidationRuleParam));
            }
            // The error flags are only switched on when at least one rule was added, so an editor
            // with no constraints raises no validation events.
            if (binding.ValidationRules.Count > 0)
            {
                binding.ValidatesOnDataErrors = true;
                binding.NotifyOnValidationError = true;
            }
            // Rules receive the editor's Value, and each rule treats a non-string value through an
            // "as string" cast.
            textBox.SetBinding(ValueInput.ValueProperty, binding);

            // Set visual styles
            textBox.HorizontalAlignment = HorizontalAlignment.Left;
            // Stretching needs both Stretch and an unset (NaN) MaxWidth. Width then becomes only a
            // minimum; otherwise the editor gets a fixed Width capped by MaxWidth.
            if (Stretch && double.IsNaN(MaxWidth))
            {
                textBox.HorizontalAlignment = HorizontalAlignment.Stretch;
                if (!double.IsNaN(Width))
                {
                    textBox.MinWidth = Width;
                }
            }
            else
            {
                textBox.HorizontalAlignment = HorizontalAlignment.Left;
                textBox.Width = Width;
                textBox.MaxWidth = MaxWidth;
            }
            textBox.Padding = new Thickness(2);

            // The binding is kept in Tag so other code holding the control can reach its binding
            // and rules.
            textBox.Height = Height;
            // Save for later reference
            textBox.Tag = binding;

            // Border with color/style depending on whether this is required field etc
            Stuff.SetIGBorderStyle(textBox, "BgBorder");

            return textBox;
        }

        /// <summary>
        /// Finds the inner MaskedInputTextBox, hides its caret and defers placement at Background
        /// priority so it runs after the control's own focus handling. It then puts the caret at
        /// the first unfilled position and shows it again. Example: text "12    " gets the caret at
        /// index 2.
        /// </summary>
        private void XamMaskedInput_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textBox = Infragistics.Windows.Utilities.GetDescendantFromType(sender as DependencyObject, typeof(Infragistics.Controls.Editors.Primitives.MaskedInputTextBox), true) as Infragistics.Controls.Editors.Primitives.MaskedInputTextBox;
            textBox.CaretBrush = Brushes.Transparent;
            textBox.Dispatcher.BeginInvoke(new Action(() =>
            {
                textBox.CaretIndex = GetFirstEmptyPosition(textBox.Text);
                textBox.CaretBrush = Brushes.Black;
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// On click, the caret is only pulled back when it lands beyond the first unfilled
        /// position. With text "12    ", a click at index 4 moves it to 2, while a click at index 1
        /// leaves it there.
        /// </summary>
        private void XamMaskedInput_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var textBox = Infragistics.Windows.Utilities.GetDescendantFromType(sender as DependencyObject, typeof(Infragistics.Controls.Editors.Primitives.MaskedInputTextBox), true) as Infragistics.Controls.Editors.Primitives.MaskedInputTextBox;
            textBox.CaretBrush = Brushes.Transparent;
            textBox.Dispatcher.BeginInvoke(new Action(() =>
            {
                var caretIndex = GetFirstEmptyPosition(textBox.Text);
                if (textBox.CaretIndex > caretIndex)
                {
                    textBox.CaretIndex = caretIndex;
                }
                textBox.CaretBrush = Brushes.Black;
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// Returns the index of the first space (the prompt char), or the text length when every
        /// position is filled: "1234" gives 4.
        /// </summary>
        private int GetFirstEmptyPosition(string text)
        {
            int idx = text.IndexOf(' ');
            if (idx < 0) return text.Length;
            return idx;
        }
    }

    /// <summary>
    /// RegEx ValidationRule
    /// </summary>
    public class MaskedTextRegexValidationRule : ValidationRule
    {
        /// <summary>
        /// Public fields so the rule can also be set up through the parameterless constructor.
        /// </summary>
        public string RegexText;
        public string ErrorMessage;

        /// <summary>
        /// Both values are empty here, so until RegexText is set this rule accepts every value.
        /// </summary>
        public MaskedTextRegexValidationRule() : this(string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="regexText">Regular expression to validate against</param>
        /// <param name="errorMessage">Message to show on error</param>
        public MaskedTextRegexValidationRule(string regexText, string errorMessage)
        {
            this.ValidatesOnTargetUpdated = true;
            this.ErrorMessage = errorMessage;
            this.RegexText = regexText;
        }

        /// <summary>
        /// Overriden method from ValidationRule
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Passes when the pattern is empty or the value is null, empty or not a string.
            // Regex.IsMatch finds a match anywhere unless the pattern is anchored, so pattern \d
            // accepts "a1" and rejects "abc".
            ValidationResult result = ValidationResult.ValidResult;
            if (!string.IsNullOrEmpty(RegexText))
            {
                var strValue = value as string ?? string.Empty;
                if (!string.IsNullOrEmpty(strValue))
                {
                    var pattern = RegexText;
                    if (!Regex.IsMatch(strValue, pattern))
                        result = new ValidationResult(false, ErrorMessage);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Validation rule for required fields
    /// </summary>
    public class MaskedTextRequired : ValidationRule
    {
        /// <summary>
        /// Title is the name inserted into the required message; the factory passes Path here.
        /// </summary>
        public string Title;
        public XamMaskedInput Ctl;

        public MaskedTextRequired() : this(string.Empty, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="title">The title of the property that is required</param>
        /// <param name="ctl">The control that the requirement validation is tested towards</param>
        public MaskedTextRequired(string title, XamMaskedInput ctl)
        {
            this.ValidatesOnTargetUpdated = true;
            this.Title = title;
            this.Ctl = ctl;
        }

        /// <summary>
        /// Overriden from ValidationRule
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Fails for null, empty or non-string values; whitespace-only text passes. Title fills
            // placeholder {0} of the "Form.Validator.Required" format, and the message is built
            // even when the result is valid.
            return new ValidationResult((!string.IsNullOrEmpty(value as string)), string.Format(mGlobal.Defaults["Form.Validator.Required"] as string, Title));
        }
    }

    /// <summary>
    /// Validaton rule for checking maxlength
    /// </summary>
    public class MaskedTextMaxLength : ValidationRule
    {
        public string Title;
        public XamMaskedInput Ctl;
        /// <summary>
        /// MaxLength is the largest accepted length, not the first rejected one.
        /// </summary>
        public int MaxLength;

        public MaskedTextMaxLength() : this(string.Empty, null, 0)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="title">The title/header of the property that is checked, used to type-specific error messages</param>
        /// <param name="ctl">The control that validation is tested towards</param>
        /// <param name="maxLength">The maximum length - plural - of characters allowed</param>
        public MaskedTextMaxLength(string title, XamMaskedInput ctl, int maxLength)
        {
            this.ValidatesOnTargetUpdated = true;
            this.Title = title;
            this.Ctl = ctl;
            this.MaxLength = maxLength;
        }

        /// <summary>
        /// Overriden from ValidationRule
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null) return ValidationResult.ValidResult;
            // Null passes, but any other non-string value fails. With MaxLength 5, "abcde" passes
            // and "abcdef" fails. The message format gets Title as {0} and MaxLength as {1}.
            return new ValidationResult((value is string && !((value as string).Length > this.MaxLength)), string.Format(mGlobal.Defaults["Form.Validator.MaxLength"] as string, Title, MaxLength));
        }
    }

    /// <summary>
    /// Produces a button that opens a web address, either a fixed PredefinedUri or one bound from
    /// Path into the command parameter.
    /// </summary>
    public class WebContentFactory : BaseColumnFactory
    {
        public string PredefinedUri { get; set; }

        public bool ShowBorder { get; set; }

        /// <summary>
        /// Reuses the text box default keys for style and layout, except MaxLength, which this
        /// factory does not have.
        /// </summary>
        public WebContentFactory()
        {
            // Add defaults
            StyleName = mGlobal.Defaults["Form.Column.TextBox.StyleName"] as string;
            Height = (double)mGlobal.Defaults["Form.Column.TextBox.Height"];
            Width = (int)mGlobal.Defaults["Form.Column.TextBox.Width"];
            SuppressHeading = (bool)mGlobal.Defaults["Form.Column.TextBox.SuppressHeading"];
            Stretch = (bool)mGlobal.Defaults["Form.Column.TextBox.Stretch"];
            IsRequired = (bool)mGlobal.Defaults["Form.Column.TextBox.IsRequired"];
            IsReadonly = (bool)mGlobal.Defaults["Form.Column.TextBox.IsReadonly"];
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            var button = new Button();
            button.Content = Localization.ExtraAttributes_Open;
            // The command parameter is the URI. Empty input shows a message. Otherwise it must
            // parse as absolute, so relative text throws into the catch. File and UNC targets are
            // turned into a UriFormatException, so they reach the same error report instead of
            // being started.
            button.Command = new DelegateCommand<string>((uri) =>
            {
                if (string.IsNullOrEmpty(uri))
                {
                    MessageBox.Show(Localization.ExtraAttributes_Link_UriEmpty);
                    return;
                }

                try
                {
                    var target = new Uri(uri, UriKind.Absolute);
                    if (target.IsFile || target.IsUnc)
                        throw new UriFormatException();

                    Process.Start(new ProcessStartInfo(target.AbsoluteUri));
                }
                catch (Exception ex)
                {
                    // The report shows the offending URI on its own line above the exception
                    // message.
                    Stuff.Error(uri + Environment.NewLine + ex.Message, ex);
                }
            });

            // The button stays clickable even on read-only forms; neither IsReadonly nor
            // form.IsReadOnly is applied here.
            button.IsHitTestVisible = true;
            button.IsEnabled = true;

            if (!string.IsNullOrEmpty(StyleName))
            {
                object style = form.TryFindResource(StyleName);
                button.Style = (Style)style;
            }

            // A non-empty PredefinedUri takes precedence and no binding is created; otherwise
            // Path's value flows into CommandParameter.
            if (string.IsNullOrEmpty(PredefinedUri))
            {
                var binding = new Binding();
                binding.Mode = BindingMode.TwoWay;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                if (!string.IsNullOrEmpty(Path))
                {
                    binding.Path = new PropertyPath(Path);
                }
                if (binding.ValidationRules.Count > 0)
                {
                    binding.ValidatesOnDataErrors = true;
                    binding.NotifyOnValidationError = true;
                }
                button.SetBinding(Button.CommandParameterProperty, binding);
                // Save for later reference
                button.Tag = binding;
            }
            else
            {
                button.CommandParameter = PredefinedUri;
            }


            // Set visual styles
            button.HorizontalAlignment = HorizontalAlignment.Left;
            button.VerticalAlignment = VerticalAlignment.Top;
            // The margin and top alignment are fixed here, since this factory has no setting for
            // them.
            button.Margin = new Thickness(5,3,0,0);
            button.Width = Width;
            button.MaxWidth = MaxWidth;
            
            button.Height = Height;

            return button;
        }
    }


}
