/*
 * Supplies the WPF form column for a web-content extra attribute: an Open button that passes a
 * link to ProcessHelper.StartURL. GetFactoryControl reads the attribute's editor config and
 * returns a delegate that builds one WebContentFactory per form property. The header, required
 * flag and read-only flag come from the attribute definition. The factory starts from the global
 * text box column defaults, and CreateControl produces the styled button, binding the property
 * path to its command parameter. The link is fetched from the base control only when the button is
 * clicked, and launch failures are reported in the UI rather than thrown.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    //обозначаем данный класс как Wpf атрибут редактирования произвольных свойств. 
    [ExportExtraAttributeEditorControlWpf(typeof(WebContentEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class WebContentEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// Views the inherited base object as the web-content control. The explicit cast throws if
        /// a different editor type was attached.
        /// </summary>
        private WebContentEditorControl Base => (WebContentEditorControl)base.Base;

        public override object? GetFactoryControl(Nornenia.Unify.Common.ExtraAttributeDefinition attributeDefinition)
        {
            // The config is read once per definition and captured by both the delegate and GetUri.
            var config = Base.GetConfig(attributeDefinition) as WebContentEditorControl.WebContentEditorControlConfig;
            return new CreateControl((obj, header, propName) =>
            {
                // A header on the definition wins; otherwise the supplied header is converted by
                // mSupport.CamelToName. A blank result such as "   " turns the heading off through
                // SuppressHeading.
                var factoryHeader = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;

                // The initializer runs after the constructor, so these values replace the text box
                // defaults. Height NaN lets WPF size the button automatically, while StyleName and
                // Width keep their defaults.
                return new WebContentFactory
                {
                    Path = mSupport.GetPath(obj, propName),
                    SuppressHeading = string.IsNullOrEmpty(factoryHeader.Trim()),
                    IsRequired = IsRequired(attributeDefinition),
                    IsReadonly = IsReadonly(attributeDefinition),
                    GetUri = () => Base.GetUri(attributeDefinition, config),
                    ShowBorder = config.ShowBorder,
                    Stretch = true,
                    Header = factoryHeader,
                    Height = Double.NaN
                };
            });
        }


        public class WebContentFactory : BaseColumnFactory
        {
            /// <summary>
            /// Called on each click to get the link. If it is left null, clicking shows the
            /// empty-link message.
            /// </summary>
            public Func<string>? GetUri { get; set; }

            public bool ShowBorder { get; set; }

            /// <summary>
            /// Seeds the column from the global text box defaults. The unboxing casts throw if a
            /// stored value is not of the expected type.
            /// </summary>
            public WebContentFactory()
            {
#pragma warning disable CS8601, CS8602
                StyleName = mGlobal.Defaults["Form.Column.TextBox.StyleName"] as string;

                Height = (double)mGlobal.Defaults["Form.Column.TextBox.Height"];
                Width = (int)mGlobal.Defaults["Form.Column.TextBox.Width"];

                SuppressHeading = (bool)mGlobal.Defaults["Form.Column.TextBox.SuppressHeading"];
                Stretch = (bool)mGlobal.Defaults["Form.Column.TextBox.Stretch"];
                IsRequired = (bool)mGlobal.Defaults["Form.Column.TextBox.IsRequired"];
                IsReadonly = (bool)mGlobal.Defaults["Form.Column.TextBox.IsReadonly"];
#pragma warning restore CS8601, CS8602
            }


            public override FrameworkElement CreateControl(ItemForm form)
            {
                var result = new Button()
                {
                    Content = Localization.ExtraAttributes_Open,
                    Command = new DelegateCommand<string>(OpenCommand),
                    IsHitTestVisible = true,
                    IsEnabled = true
                };

                if (!string.IsNullOrEmpty(StyleName))
                {
                    // The resource is looked up from the form, so styles from its resources or the
                    // application apply. A missing key yields null, which leaves the button with
                    // its default style.
                    dynamic style = form.TryFindResource(StyleName);
                    result.Style = style;
                }

                // With no Source, the binding resolves Path against the button's DataContext;
                // without a Path, it binds to the DataContext itself. The bound value becomes the
                // command parameter, which OpenCommand ignores.
                var binding = new Binding
                {
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                if (!string.IsNullOrEmpty(Path))
                {
                    binding.Path = new PropertyPath(Path);
                }

                if (binding.ValidationRules.Count > 0)
                {
                    binding.ValidatesOnDataErrors = true;
                    binding.NotifyOnValidationError = true;
                }

                result.SetBinding(Button.CommandParameterProperty, binding);
                // Keeps the binding reachable from the control through Tag.
                result.Tag = binding;

                result.HorizontalAlignment = HorizontalAlignment.Left;
                result.VerticalAlignment = VerticalAlignment.Top;
                result.Margin = new Thickness(5, 3, 0, 0);
                result.Width = Width;
                result.MaxWidth = MaxWidth;
                result.Height = Height;
                return result;
            }

            private void OpenCommand(string unusedUriCommandArgument)
            {
                // The URI comes from GetUri, not from the bound parameter, so it is computed at
                // the moment of the click.
                var uri = GetUri?.Invoke();

                if (string.IsNullOrEmpty(uri))
                {
                    MessageBox.Show(Localization.ExtraAttributes_Link_UriEmpty);
                    return;
                }

                // Launch errors are shown with the URI on the first line and the message below it,
                // so a bad link does not escape the command handler.
                try
                {
                    ProcessHelper.StartURL(uri);
                }
                catch (Exception e)
                {
                    WpfStuff.Error(uri + Environment.NewLine + e.Message, e);
                }
            }
        }
    }
}
