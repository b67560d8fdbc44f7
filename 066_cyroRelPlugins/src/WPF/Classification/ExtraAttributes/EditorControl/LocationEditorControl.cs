/*
 * Builds the WPF editor for a location extra attribute: a masked text input bound two-way to a
 * property of the form item, and, for location types other than GeoRaster, a button that turns the
 * same bound value into a map URL. LocationEditorControlWPF is exported through MEF with a
 * non-shared creation policy. It returns a CreateControl delegate that configures a
 * LocationColumnFactory from the attribute definition and the config read from the base control.
 * The factory then assembles the panel. The button treats a value with one semicolon-separated
 * entry as a point to put into a URL template, and more entries as a shape sent to geojson.io as
 * GeoJSON. Focus and mouse handlers move the caret to the first blank mask position once the
 * dispatcher is idle.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using Nornenia.Unify.Common;
using ColumnFactory = Curion.WPF.Controls.Form.CStringColumnFactory;
using cyroRel.Utils;
using Infragistics.Controls.Editors;
using System.Windows.Input;
using Prism.Commands;
using cyroRel.Common;
using Newtonsoft.Json;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using MaskedTextMaxLength = cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl.MaskedTextMaxLength;
using MaskedTextRequired = cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl.MaskedTextRequired;
using MaskedTextRegexValidationRule = cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl.MaskedTextRegexValidationRule;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Plugins.WPF;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LocationEditorControl;
using Infragistics.Controls.Editors.Primitives;
using Infragistics.Windows;
using System.Windows;
using Newtonsoft.Json.Linq;
using System.Windows.Media;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LocationEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LocationEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// Casts the base class's Base to LocationEditorControl. An explicit cast throws if it
        /// holds another type.
        /// </summary>
        private LocationEditorControl Base => (LocationEditorControl)base.Base;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // The config is fetched once per call and captured by the delegate below, so every
            // factory built from this delegate shares it. `as` yields null for any other config
            // type, and the factory reads Config.LocType and other members of it.
            LocationEditorControl.LocationEditorControlConfig config = Base.GetConfig(attributeDefinition) as LocationEditorControl.LocationEditorControlConfig;
            return new CreateControl((obj, header, propName) =>
            {
                // An explicit Header wins. Otherwise the supplied header goes through CamelToName.
                var elementHeader = string.IsNullOrEmpty(attributeDefinition.Header)
                                        ? mSupport.CamelToName(header)
                                        : attributeDefinition.Header;

                // The initializer runs after the constructor, so these values replace the defaults
                // the constructor read. Mask, RegExConstraint and RegExErrorMessage stay null and
                // MaxLength keeps its default, because none is set here.
                return new LocationColumnFactory(Scope)
                {
                    Config = config,
                    Path = mSupport.GetPath(obj, propName),
                    SuppressHeading = string.IsNullOrEmpty(elementHeader.Trim()),
                    IsRequired = IsRequired(attributeDefinition),
                    IsReadonly = IsReadonly(attributeDefinition),
                    Stretch = true,
                    Header = elementHeader,
                    Height = 24,
                    ValidationRule = attributeDefinition.ValidationRule,
                    ValidationRuleParam = attributeDefinition.ValidationRuleParam,
                };
            });
        }
    }

    /// <summary>
    /// Builds a DockPanel holding the masked input and, depending on Config.LocType, the show
    /// button, both bound to the same Path.
    /// </summary>
    public class LocationColumnFactory : BaseColumnFactory
    {
        private IInitializeScope Scope { get; }
        public string Mask { get; set; }
        public string RegExConstraint { get; set; }
        public string RegExErrorMessage { get; set; }
        public string ValidationRule { get; set; }
        public string ValidationRuleParam { get; set; }

        /// <summary>
        /// Attached to the input's TextChanged only if handlers exist when createText runs.
        /// Handlers added later do not reach inputs that were already built.
        /// </summary>
        public event EventHandler<EventArgs> TextChangedEvent;

        public int MaxLength { get; set; }

        public LocationEditorControl.LocationEditorControlConfig Config { get; set; }

        /// <summary>
        /// Reads the text box defaults from mGlobal.Defaults with unboxing casts. A key holding
        /// another type or no value makes the constructor throw.
        /// </summary>
        public LocationColumnFactory(IInitializeScope scope)
        {
            Scope = scope;
            StyleName = mGlobal.Defaults["Form.Column.TextBox.StyleName"] as string;
            Height = (double)mGlobal.Defaults["Form.Column.TextBox.Height"];
            Width = (int)mGlobal.Defaults["Form.Column.TextBox.Width"];
            MaxLength = (int)mGlobal.Defaults["Form.Column.TextBox.MaxLength"];
            SuppressHeading = (bool)mGlobal.Defaults["Form.Column.TextBox.SuppressHeading"];
            Stretch = (bool)mGlobal.Defaults["Form.Column.TextBox.Stretch"];
            IsRequired = (bool)mGlobal.Defaults["Form.Column.TextBox.IsRequired"];
            IsReadonly = (bool)mGlobal.Defaults["Form.Column.TextBox.IsReadonly"];
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            // Without LastChildFill the last child keeps its own width instead of taking the
            // remaining space. Both children dock left by default, so the button sits right after
            // the input.
            DockPanel panel = new DockPanel { LastChildFill = false };
            panel.Children.Add(createText(form));
            
            if (Config.LocType != LocationType.GeoRaster) // the one type that is neither a point nor a shape (no Address type exists)
            {
                panel.Children.Add(createButton(form));
            }

            return panel;
        }

        private XamMaskedInput createText(ItemForm form)
        {
            // The prompt char is a space, so unfilled mask positions show as spaces, and
            // GetFirstEmptyPosition relies on that to find where typing should resume.
            var control = new XamMaskedInput
            {
                DisplayMode = InputMaskMode.IncludeLiterals,
                InvalidValueBehavior = InvalidValueBehavior.UsePromptChar,
                PromptChar = ' '
            };

            XamMaskedInput text = control;
       
            if (TextChangedEvent != null)
            {
                text.TextChanged += TextChangedEvent;
            }

            text.GotKeyboardFocus += this.XamMaskedInput_GotKeyboardFocus;
            text.PreviewMouseDown += this.XamMaskedInput_PreviewMouseDown;

            text.Mask = Mask;
            if (form.ShowTooltips)
            {
                text.ToolTip = this.Header;
            }

            // Applies the attribute's own read-only flag. A read-only form additionally disables
            // the input and removes it from hit testing and tab order below.
            MyTextBoxColumnFactory.RenderReadOnly(text, this.IsReadonly);

            if (form.IsReadOnly)
            {
                text.IsHitTestVisible = false;
                text.IsTabStop = false;
                text.IsEnabled = false;
                text.IsReadOnly = true;
            }

            // With PropertyChanged the source and the validation rules update on every edit, not
            // only on focus loss.
            Binding binding = new Binding
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            if (!string.IsNullOrEmpty(this.StyleName))
            {
                text.Style = (Style)form.TryFindResource(this.StyleName);
            }

            // With no Path the binding has no property path and uses the DataContext itself as the
            // value.
            if (!string.IsNullOrEmpty(this.Path))
            {
                binding.Path = new PropertyPath(this.Path);
            }

            // Rules are added in this order: length, required, regex, then the rule named by
            // ValidationRule, each only when its setting is present.
            if (MaxLength > 0)
            {
                binding.ValidationRules.Add(new MaskedTextMaxLength(Path, control, this.MaxLength));
            }

            if (IsRequired)
            {
                binding.ValidationRules.Add(new MaskedTextRequired(Path, control));
            }

            if (!string.IsNullOrEmpty(RegExConstraint))
            {
                binding.ValidationRules.Add(new MaskedTextRegexValidationRule(RegExConstraint, RegExErrorMessage));
            }

            if (!string.IsNullOrEmpty(ValidationRule))
            {
                // The named rule is resolved through the scope's ValidationRulesLoader and gets
                // the scope's FormDict together with the rule parameter.
                binding.ValidationRules.Add(new cyroRel.Plugins.Classification.ExtraAttributes.EAValidation.GenericValidationRule(Scope.ValidationRulesLoader, Scope.FormDict, ValidationRule, ValidationRuleParam));
            }

            // The validation flags are turned on only when at least one rule was added.
            // NotifyOnValidationError makes failures raise the Validation.Error routed event.
            if (binding.ValidationRules.Count > 0)
            {
                binding.ValidatesOnDataErrors = true;
                binding.NotifyOnValidationError = true;
            }

            text.SetBinding(XamMaskedInput.ValueProperty, binding);
            text.HorizontalAlignment = HorizontalAlignment.Left;

            // The input stretches only when no MaxWidth is set, and then Width acts as its
            // minimum. Otherwise Width and MaxWidth are applied as fixed limits.
            if (Stretch && double.IsNaN(this.MaxWidth))
            {
                text.HorizontalAlignment = HorizontalAlignment.Stretch;
                if (!double.IsNaN(this.Width))
                {
                    text.MinWidth = this.Width;
                }
            }
            else
            {
                text.HorizontalAlignment = HorizontalAlignment.Left;
                text.Width = this.Width;
                text.MaxWidth = this.MaxWidth;
            }

            text.Padding = new Thickness(2);
            text.Height = this.Height;

            // Привяжем биндинг к тегу чтобы проверять наличие ошибок
            text.Tag = binding;

            WpfStuff.SetIGBorderStyle(text, "BgBorder");

            return text;
        }

        private Button createButton(ItemForm form)
        {
            // The command receives the bound location string as its parameter and can run only
            // when it is non-empty.
            DelegateCommand<string> cmd = new DelegateCommand<string>(loc => browseCommand(loc), loc => !string.IsNullOrEmpty(loc));

            Button button = new Button { Content = Localization.ExtraAttributes_Location_Show };
            // Prism's DelegateCommand does not re-query CanExecute by itself. Raising it on Loaded
            // re-evaluates the button's enabled state once the parameter binding has a value.
            button.Loaded += (sender, e) => cmd.RaiseCanExecuteChanged();

            Binding binding = new Binding
            {
                Mode = BindingMode.TwoWay,
            };

            if (!string.IsNullOrEmpty(StyleName))
            {
                button.Style = (Style)form.TryFindResource(this.StyleName);
            }

            if (!string.IsNullOrEmpty(Path))
            {
                binding.Path = new PropertyPath(Path);
            }

            // The button's parameter uses the same Path as the input, so the command sees the
            // stored value.
            button.SetBinding(ButtonBase.CommandParameterProperty, binding);
            button.Command = cmd;

            if (form.ShowTooltips)
            {
                button.ToolTip = Header;
            }

            button.HorizontalAlignment = HorizontalAlignment.Left;
            button.VerticalAlignment = VerticalAlignment.Center;
            button.Margin = new Thickness(4, 0, 4, 0);
            button.Padding = new Thickness(5, 0, 5, 0);
            button.Height = Height;

            return button;
        }

        private void browseCommand(string loc)
        {
            // Counts the non-empty `;` entries. "48.2,16.3" and "48.2,16.3;" have one entry and
            // count as a point, while "48.2,16.3;48.3,16.4;48.1,16.5" has three and counts as a
            // shape.
            if (loc.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Length == 1)
            {
                browsePoint(loc);
            }
            else
            {
                browseShape(loc);
            }
        }

        private void browsePoint(string loc)
        {
            // A MapUrl in the config overrides the per-service URL table. If neither gives a URL,
            // a message is shown and nothing is opened.
            string locUrl = this.Config.MapUrl;

            if (string.IsNullOrEmpty(locUrl))
            {
                if (!LocationEditorControl.LocationServicesMapUrl.ContainsKey(Config.ServiceType))
                {
                    MessageBox.Show($"Sorry, {Config.ServiceType} not yet supported");
                    return;
                }

                locUrl = LocationEditorControl.LocationServicesMapUrl[Config.ServiceType];
            }

            var coords = loc.Split(',');
            // Placeholders are {0} for the whole value, {1} for the first coordinate and {2} for
            // the second. For "48.2,16.3", {1} is "48.2" and {2} is "16.3". A value without a
            // comma leaves {2} empty.
            locUrl = string.Format(locUrl, loc, coords[0], coords.Length > 1 ? coords[1] : string.Empty);
            ProcessHelper.StartURL(locUrl);
        }

        /// <summary>
        /// Parses with the invariant culture, so "." is the decimal separator, and swaps the order:
        /// "48.2,16.3" becomes [16.3, 48.2]. GeoJSON positions list longitude first. A value
        /// without a comma throws at coords[1].
        /// </summary>
        private decimal[] SplitCoordinates(string latLong)
        {
            var coords = latLong.Split(',');
            return new decimal[] { decimal.Parse(coords[1], NumberFormatInfo.InvariantInfo), decimal.Parse(coords[0], NumberFormatInfo.InvariantInfo) };
        }

        private void browseShape(string loc)
        {
            // Shapes are handled only for GoogleMaps. Every other service gets a message.
            if (Config.ServiceType == LocationService.GoogleMaps)
            {
                var coords = loc.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);    
                // Produces one Polygon feature with a single ring holding the entries in input
                // order. For "48.2,16.3;48.3,16.4" the coordinates serialize as
                // [[[16.3,48.2],[16.4,48.3]]].
                var json = JsonConvert.SerializeObject(new
                                                        {
                                                            type = "FeatureCollection",
                                                            features = new object[]
                                                                        {
                                                                            new
                                                                            {
                                                                                type="Feature",
                                                                                geometry = new
                                                                                           {
                                                                                               type="Polygon",
                                                                                               coordinates = new object[]
                                                                                                              {
                                                                                                                    coords.Select(c=>SplitCoordinates(c)),
                                                                                                              }
                                                                                           },
                                                                                properties="null"
                                                                            }
                                                                        }
                                                        });
                // After URL encoding, "%2C" is turned back into literal commas so the JSON
                // coordinate lists stay readable in the fragment.
                ProcessHelper.StartURL("http://geojson.io/#data=data:application/json," + 
                    System.Net.WebUtility.UrlEncode(json).Replace("%2C", ","));
            }
            else
            {
                MessageBox.Show($"Sorry, Shapes not yet supported for {Config.ServiceType}");
            }
        }

        /// <summary>
        /// Finds the inner MaskedInputTextBox and hides its caret. At ApplicationIdle, after
        /// pending higher-priority dispatcher work, it moves the caret to the first blank position
        /// and shows it again, so the caret is never visible at an interim position.
        /// </summary>
        private void XamMaskedInput_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            MaskedInputTextBox textBox = Utilities.GetDescendantFromType(sender as DependencyObject, typeof(MaskedInputTextBox), true) as MaskedInputTextBox;
            textBox.CaretBrush = Brushes.Transparent;
            textBox.Dispatcher.BeginInvoke(new Action(() =>
            {
                textBox.CaretIndex = GetFirstEmptyPosition(textBox.Text);   
                textBox.CaretBrush = Brushes.Black;
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);

        }

        /// <summary>
        /// Runs the same deferred step as on focus, but moves the caret only if the click left it
        /// past the first blank. For "48.2    " a click at index 7 moves it to 4, while a click at
        /// 2 stays.
        /// </summary>
        private void XamMaskedInput_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            MaskedInputTextBox textBox = Utilities.GetDescendantFromType(sender as DependencyObject, typeof(MaskedInputTextBox), true) as MaskedInputTextBox;
            textBox.CaretBrush = Brushes.Transparent;
            textBox.Dispatcher.BeginInvoke(new Action(() =>
            {
                int pos = GetFirstEmptyPosition(textBox.Text);

                if (textBox.CaretIndex > pos)
                {
                    textBox.CaretIndex = pos;
                }

                textBox.CaretBrush = Brushes.Black;
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Returns the index of the first space, or the text length when there is none: "48.2  "
        /// gives 4, and so does "48.2". A space inside the entered text also counts as the first
        /// empty position.
        /// </summary>
        private int GetFirstEmptyPosition(string text)
        {
            int pos = text.IndexOf(' ');
            return pos < 0 ? text.Length : pos;
        }
    }
}
