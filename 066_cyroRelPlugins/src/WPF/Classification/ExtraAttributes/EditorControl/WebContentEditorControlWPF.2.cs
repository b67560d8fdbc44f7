/*
 * Supplies the WPF editor for web-content extra attributes: an Open button that launches a URI
 * computed at click time. GetFactoryControl reads the attribute's configuration once and returns a
 * CreateControl delegate that builds a WebContentFactory per form column, choosing the header and
 * carrying the required, read-only and border settings. The factory starts from the form's
 * text-box column defaults, then creates a button whose command parameter is bound to the
 * attribute path. Clicking asks GetUri for the address, shows a message when it is empty, and
 * reports any failure from starting the URL through the error helper.
 */
using Melriria.WPF.Controls;
using Melriria.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Registered for the WebContentEditorControl type; NonShared gives each import its own
    /// instance.
    /// </summary>
    [ExportExtraAttributeEditorControlWpf(typeof(WebContentEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class WebContentEditorControlWPF : BaseEditorControlWpf
    {
        private WebContentEditorControl Base => base.Base as WebContentEditorControl;

        public override object GetFactoryControl(Nornenia.Unify.Common.ExtraAttributeDefinition attributeDefinition)
        {
            var config = Base.GetConfig(attributeDefinition) as WebContentEditorControl.WebContentEditorControlConfig;

            // The URI delegate captures attributeDefinition and config, so Base.GetUri runs on
            // each click rather than when the form is built.
            return new CreateControl((obj, header, propName) =>
            {
                //apply attributeDefinition.Header if it is not empty
                string applicableHeader = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;

                // A definition header made only of spaces is used as is and, trimmed to empty,
                // hides the heading; Height NaN replaces the constructor's text-box default, which
                // WPF treats as automatic sizing.
                return new WebContentFactory()
                {
                    Path = obj.GetPath(propName),
                    SuppressHeading = string.IsNullOrEmpty(applicableHeader.Trim()),
                    IsRequired = IsRequired(attributeDefinition),
                    IsReadonly = IsReadonly(attributeDefinition),

                    GetUri = () => Base.GetUri(attributeDefinition, config),
                    ShowBorder = config.ShowBorder,
                    Stretch = true,
                    Header = applicableHeader,
                    Height = double.NaN
                };
            });
        }

        public class WebContentFactory : BaseColumnFactory
        {
            public Func<string> GetUri
            {
                get; set;
            }

            public bool ShowBorder
            {
                get; set;
            }

            public WebContentFactory()
            {
                StyleName = mGlobal.Defaults["Form.Column.TextBox.StyleName"] as string;
                Height = (double)mGlobal.Defaults["Form.Column.TextBox.Height"];
                // The default is read as a boxed int, so it must be unboxed to int before widening
                // to double.
                Width = (double)(int)mGlobal.Defaults["Form.Column.TextBox.Width"];
                SuppressHeading = (bool)mGlobal.Defaults["Form.Column.TextBox.SuppressHeading"];
                Stretch = (bool)mGlobal.Defaults["Form.Column.TextBox.Stretch"];
                IsRequired = (bool)mGlobal.Defaults["Form.Column.TextBox.IsRequired"];
                IsReadonly = (bool)mGlobal.Defaults["Form.Column.TextBox.IsReadonly"];
            }

            public override FrameworkElement CreateControl(Melriria.WPF.Controls.Form.ItemForm form)
            {
                Button btn = new()
                {
                    Content = Localization.ExtraAttributes_Open,
                    Command = new DelegateCommand<string>(OpenCommand),
                    IsHitTestVisible = true,
                    IsEnabled = true
                };
                // TryFindResource returns null for an unknown key, which leaves the button without
                // an explicit style.
                if (!string.IsNullOrEmpty(StyleName)) { btn.Style = (Style)form.TryFindResource(StyleName); }

                var _ = new Binding
                {
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                if (!string.IsNullOrEmpty(Path)) { _.Path = new(Path); }
                if (_.ValidationRules.Count > 0)
                {
                    _.ValidatesOnDataErrors = _.NotifyOnValidationError = true;
                }
                // The OneWay binding feeds the value at Path into CommandParameter, or the whole
                // data context when Path is empty; OpenCommand ignores that argument and uses
                // GetUri instead.
                btn.SetBinding(ButtonBase.CommandParameterProperty, _);
                btn.Tag = _;

                btn.HorizontalAlignment = HorizontalAlignment.Left;
                btn.VerticalAlignment = VerticalAlignment.Top;
                btn.Margin = new Thickness(5, 3, 0, 0);
                btn.Width = Width;
                btn.MaxWidth = MaxWidth;
                btn.Height = Height;
                return btn;
            }

            private void OpenCommand(string unusedUriCommandArgument)
            {
                // GetUri may be unset; a null delegate or a null or empty result shows the
                // empty-URI message and launches nothing.
                string uri = GetUri?.Invoke();

                if (string.IsNullOrEmpty(uri))
                {
                    MessageBox.Show(Localization.ExtraAttributes_Link_UriEmpty);
                    return;
                }

                try
                {
                    cyroRel.Common.ProcessHelper.StartURL(uri);
                }
                catch (Exception ex)
                {
                    // The failing URI is placed above the exception message so the user sees which
                    // address could not be opened.
                    WpfStuff.Error(uri + Environment.NewLine + ex.Message, ex);
                }
            }
        }
    }
}
