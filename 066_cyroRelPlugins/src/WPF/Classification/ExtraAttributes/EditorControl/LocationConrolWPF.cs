/*
 * Builds the form field for a location extra attribute: a masked text input bound two-way to the
 * attribute's property and, unless the location type is Shape, a button that opens the stored
 * location on a map. LocationEditorControlWPF reads the attribute definition and its
 * LocationEditorControlConfig and returns a CreateControl delegate that builds a configured
 * LocationColumnFactory. The form then calls the factory's CreateControl to get the controls. The
 * button's command parameter is bound to the same path as the input, so a click passes the current
 * text to browseCommand, which opens either a point URL or a GeoJSON shape. Two caret handlers
 * stop the caret from landing past the typed text inside the mask.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Melriria.WPF.Controls;
using Melriria.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Infragistics.Controls.Editors;
using Infragistics.Controls.Editors.Primitives;
using Prism.Commands;
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LocationEditorControl;


namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControlWpf(typeof(LocationEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LocationEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// Is null when base.Base is not a LocationEditorControl, and GetFactoryControl would then
        /// fail on its first line.
        /// </summary>
        private LocationEditorControl Base => base.Base as LocationEditorControl;



        /// <summary>
        /// The config is resolved once per attribute definition and captured by the delegate, so
        /// every factory the delegate creates shares that same config object.
        /// </summary>
        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            var config = Base.GetConfig(attributeDefinition) as LocationEditorControlConfig;

            return new CreateControl((obj, header, propName) =>
            {
                // A non-empty definition Header wins; otherwise the header passed in by the form
                // is converted with mSupport.CamelToName.
                string headerstring = String.IsNullOrEmpty(attributeDefinition.Header)
                    ? mSupport.CamelToName(header)
                    : attributeDefinition.Header;

                // These initializer values run after the constructor's defaults and replace them.
                // SuppressHeading is true when the header is only whitespace, and Height is fixed
                // at 24.
                return new LocationColumnFactory()
                {
                    Config = config,
                    Path = mSupport.GetPath(obj, propName),
                    SuppressHeading = String.IsNullOrEmpty(headerstring.Trim()),
                    IsRequired = IsRequired(attributeDefinition),
                    IsReadonly = IsReadonly(attributeDefinition),
                    Stretch = true,
                    Header = headerstring,
                    Height = 24d,
                    ValidationRule = attributeDefinition.ValidationRule,
                    ValidationRuleParam = attributeDefinition.ValidationRuleParam,
                };
            });
        }
    }
    /// <summary>
    /// Builds the location input, and optionally the map button, for one form field; all settings
    /// must be assigned before CreateControl runs.
    /// </summary>
    public class LocationColumnFactory : BaseColumnFactory
    {
        /// <summary>
        /// Assigned to the input's Mask; GetFactoryControl above leaves it unset.
        /// </summary>
        public string Mask { get; set; }
        public string RegExConstraint { get; set; }
        public string RegExErrorMessage { get; set; }

        /// <summary>
        /// Handlers are attached to the input when createText runs, so a handler added afterwards
        /// does not reach inputs that already exist.
        /// </summary>
        public event EventHandler<EventArgs> TextChangedEvent;

        public string ValidationRule { get; set; }
        public string ValidationRuleParam { get; set; }

        /// <summary>
        /// A value above zero adds a MaskedTextMaxLength rule; zero or less adds no length check.
        /// </summary>
        public int MaxLength { get; set; }
        public LocationEditorControl.LocationEditorControlConfig Config { get; set; }

        /// <summary>
        /// Each value is cast straight from mGlobal.Defaults, so a missing key or a value of
        /// another type throws here.
        /// </summary>
        public LocationColumnFactory()
        {
            StyleName = mGlobal.Defaults["Form.Column.TextBox.StyleName"] as string;
            Height = (double)(mGlobal.Defaults["Form.Column.TextBox.Height"]);
            Width = (int)(mGlobal.Defaults["Form.Column.TextBox.Width"]);
            MaxLength = (int)mGlobal.Defaults["Form.Column.TextBox.MaxLength"];
            SuppressHeading = (bool)mGlobal.Defaults["Form.Column.TextBox.SuppressHeading"];
            Stretch = (bool)mGlobal.Defaults["Form.Column.TextBox.Stretch"];
            IsRequired = (bool)mGlobal.Defaults["Form.Column.TextBox.IsRequired"];
            IsReadonly = (bool)mGlobal.Defaults["Form.Column.TextBox.IsReadonly"];
        }

        /// <summary>
        /// LastChildFill is false so the button keeps its own width instead of filling the rest of
        /// the panel. Shape locations get no button.
        /// </summary>
        public override FrameworkElement CreateControl(ItemForm form)
        {
            var panel = new DockPanel() { LastChildFill = false};
            panel.Children.Add(createText(form));

            if (Config.LocType != LocationEditorControl.LocationType.Shape)
            {
                panel.Children.Add(createButton(form));
            }
            return panel;
        }

        private XamMaskedInput createText(ItemForm form)
        {
            // With a space as PromptChar, unfilled mask positions show as spaces, which
            // GetFirstEmptyPosition uses to find the end of the typed text.
            var result = new XamMaskedInput() { DisplayMode = InputMaskMode.IncludeLiterals, InvalidValueBehavior = InvalidValueBehavior.WarnAndRetainValue, PromptChar = ' '};
            if (TextChangedEvent != null)
            {
                result.TextChanged += TextChangedEvent;
            }

            result.GotKeyboardFocus += XamMaskedInput_GotKeyboardFocus;
            result.PreviewMouseDown += XamMaskedInput_PreviewMouseDown;
            result.Mask = this.Mask;
            if (form.ShowTooltips) { result.ToolTip = base.Header; }
            MyTextBoxColumnFactory.RenderReadOnly(result, IsReadonly);

            // A read-only form also disables the input and removes it from tab order and hit
            // testing, on top of RenderReadOnly's styling.
            if (form.IsReadOnly)
            {
                result.IsHitTestVisible = false;
                result.IsTabStop = false;
                result.IsEnabled = false;
                result.IsReadOnly = true;
            }

            // PropertyChanged pushes, and so validates, the value on every keystroke rather than
            // on focus loss.
            Binding binding = new Binding() { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };

            if (!string.IsNullOrEmpty(StyleName))
            {
                var style = form.TryFindResource(StyleName);
                result.Style = style as System.Windows.Style;
            }

            // With an empty Path the binding has no path and binds to the DataContext itself.
            if (!string.IsNullOrEmpty(Path))
            {
                binding.Path = new PropertyPath(Path);
            }

            // Rules are added in a fixed order: max length, required, regex, then the generic rule
            // named by ValidationRule.
            if (MaxLength > 0)
            {
                binding.ValidationRules.Add(new MaskedTextMaxLength(Path, result, MaxLength));
            }

            if (IsRequired)
            {
                binding.ValidationRules.Add(new MaskedTextRequired(Path, result));
            }

            if (!string.IsNullOrEmpty(RegExConstraint))
            {
                binding.ValidationRules.Add(new MaskedTextRegexValidationRule(RegExConstraint, RegExErrorMessage));
            }

            if (!string.IsNullOrEmpty(ValidationRule))
            {
                binding.ValidationRules.Add(new cyroRel.Plugins.Classification.ExtraAttributes.EAValidation.GenericValidationRule(ValidationRule, ValidationRuleParam));
            }

            // Error notification is switched on only when at least one rule was added.
            if (binding.ValidationRules.Count > 0)
            {
                binding.ValidatesOnDataErrors = true;
                binding.NotifyOnValidationError = true;
            }

            result.SetBinding(XamMaskedInput.ValueProperty, binding);
            result.HorizontalAlignment = HorizontalAlignment.Left;
            
            // The input stretches only when MaxWidth is NaN; Width then becomes its minimum width.
            // Otherwise it gets a fixed Width capped by MaxWidth.
            if (Stretch && double.IsNaN(MaxWidth))
            {
                result.HorizontalAlignment = HorizontalAlignment.Stretch;

                if (!double.IsNaN(Width))
                {
                    result.MinWidth = Width;
                }
            }
            else
            {
                result.HorizontalAlignment = HorizontalAlignment.Left;
                result.Width = Width;
                result.MaxWidth = MaxWidth;
            }
            result.Padding = new Thickness(2);
            result.Height = this.Height;
            result.Tag = binding;
            WpfHelpers.WpfStuff.SetIGBorderStyle(result, "BgBorder");
            return result;
        }

        private Button createButton(ItemForm form)
        {
            // CanExecute is false for a null or empty parameter, so the button is disabled while
            // the field is blank.
            DelegateCommand<string> cmd =
                new DelegateCommand<string>(
                        loc => browseCommand(loc),
                        loc => !String.IsNullOrEmpty(loc));

            var result = new Button()
            {
                Content = Localization.ExtraAttributes_Location_Show
            };

            // Re-queries CanExecute once the button is loaded and its CommandParameter binding has
            // a value, so the enabled state reflects the bound text.
            result.Loaded += (sender, e) => { cmd.RaiseCanExecuteChanged(); };

            Binding binding = new Binding() { Mode = BindingMode.TwoWay };

            if (!string.IsNullOrEmpty(StyleName))
            {
                var style = form.TryFindResource(StyleName);
                result.Style = style as Style;
            }

            if (!string.IsNullOrEmpty(Path))
            {
                binding.Path = new PropertyPath(Path);
            }

            result.SetBinding(Button.CommandParameterProperty, binding);
            result.Command = cmd;

            if (form.ShowTooltips)
            {
                result.ToolTip = base.Header;
            }
            result.HorizontalAlignment = HorizontalAlignment.Left;
            result.VerticalAlignment = VerticalAlignment.Center;
            result.Margin = new Thickness(4,0, 4, 0);
            result.Padding = new Thickness(5, 0, 5, 0);
            result.Height = this.Height;
            return result;
        }

        private void browseCommand(string loc)
        {
            // Example: "48.2,16.3" gives one entry and is a point. "1,2;3,4;5,6" gives three and
            // is a shape, as does ";" with zero entries.
            var ss = loc.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (ss.Length == 1)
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
            // A MapUrl in the config overrides the per-service table. When neither is available, a
            // message is shown and nothing opens.
            string url = Config.MapUrl;
            if (string.IsNullOrEmpty(url))
            {
                if (!(LocationServicesMapUrl.ContainsKey(Config.ServiceType)))
                {
                    MessageBox.Show($"Sorry, {Config.ServiceType} not yet supported");
                    return;
                }
                url = LocationServicesMapUrl[Config.ServiceType];
            }
            // The template receives {0} the whole text, {1} the part before the first comma and
            // {2} the part after it, which is empty when the text has no comma.
            string[] s = loc.Split(',');
            // Example: loc "48.2,16.3" gives {1} = "48.2" and {2} = "16.3".
            url = string.Format(url, loc, s[0], s.Length > 1 ? s[1] : string.Empty);
            ProcessHelper.StartURL(url);
        }

        /// <summary>
        /// Swaps the order: "lat,long" text such as "48.2,16.3" returns [16.3, 48.2], longitude
        /// first as GeoJSON positions require. Text without a comma or with non-numeric parts
        /// throws.
        /// </summary>
        private decimal[] SplitCoordinates(string latLong)
        {
            var coords = latLong.Split(',');
            return new decimal[] { decimal.Parse(coords[1], NumberFormatInfo.InvariantInfo), decimal.Parse(coords[0], NumberFormatInfo.InvariantInfo) };
        }

        private void browseShape(string loc)
        {
            // Shapes are only rendered for the OSM service type; every other service shows a
            // message.
            if (Config.ServiceType == LocationEditorControl.LocationService.OSM)
            {
                var points = loc.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                var o = new
                {
                    type = "FeatureCollection",
                    features = new object[]
                    {
                        new
                        {
                            type = "Feature",
                            geometry = new
                            {
                                type = "Polygon",
                                coordinates = new object[] { points.Select(c => SplitCoordinates(c)) }
                            },
                            properties = "null"
                        }
                    }
                };
                var json = JsonConvert.SerializeObject(o);
                // The whole JSON is URL-encoded, then encoded commas are turned back into literal
                // commas before the URL is opened.
                ProcessHelper.StartURL("http://geojson.io/#data=data:application/json," + WebUtility.UrlEncode(json).Replace("%2C", ","));
            }
            else
            {
                MessageBox.Show($"Sorry, Shapes not yet supported for {Config.ServiceType}");
            }
        }

        /// <summary>
        /// Hides the caret, then at Background priority moves it to the first unfilled position and
        /// shows it again. Deferring lets the control's pending focus handling finish first, so it
        /// does not overwrite the caret position.
        /// </summary>
        private void XamMaskedInput_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textBox = Infragistics.Windows.Utilities.GetDescendantFromType(sender as DependencyObject,
                                                typeof(MaskedInputTextBox), true) as MaskedInputTextBox;

            textBox.CaretBrush = Brushes.Transparent;
            textBox.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    textBox.CaretIndex = GetFirstEmptyPosition(textBox.Text);
                    textBox.CaretBrush = Brushes.Black;
                }), System.Windows.Threading.DispatcherPriority.Background, null);
        }

        /// <summary>
        /// Unlike focus, a click only pulls the caret back when it lands beyond the typed text; a
        /// click inside the text keeps its position.
        /// </summary>
        private void XamMaskedInput_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var textBox = Infragistics.Windows.Utilities.GetDescendantFromType(sender as DependencyObject,
                                                typeof(MaskedInputTextBox), true) as MaskedInputTextBox;

            textBox.CaretBrush = Brushes.Transparent;
            textBox.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    int pos = GetFirstEmptyPosition(textBox.Text);
                    if(textBox.CaretIndex > pos)
                    {
                        textBox.CaretIndex = pos;
                    }
                    textBox.CaretBrush = Brushes.Black;
                }), System.Windows.Threading.DispatcherPriority.Background, null);
        }

        /// <summary>
        /// Returns the index of the first space, or the text length if there is none. Example:
        /// "48.2,16.3   " gives 9.
        /// </summary>
        private int GetFirstEmptyPosition(string text)
        {
            int idx = text.IndexOf(' ');
            if(idx < 0) idx = text.Length;
            return idx;
        }
    }
}
