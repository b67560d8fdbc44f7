/*
 * Builds a clickable link for a form column: an outer TextBlock holds a Hyperlink, which holds a
 * styled inner TextBlock. The link's command parameter is either the fixed PredefinedUri or, when
 * that is empty, the value bound from Path. On click, text that starts with the nornenia-item
 * scheme prefix is published as an OpenItemURIRequestedEvent. Any other text must be an absolute
 * http or https address before it is handed to the operating system to open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using Curion.WPF.Controls.Form;
using cyroRel.Common.WPF;
using cyroRel.API.Events;
using Nornenia.Unify.CommonItemURI;
using log4net;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class LinkColumnFactory : BaseColumnFactory
    {
        /// <summary>
        /// One logger shared by all instances; rejected links are written here as warnings.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LinkEditorControl");

        public string PredefinedUri { get; set; }

        public LinkColumnFactory()
        {
            StyleName = Curion.WPF.Controls.mGlobal.Defaults["Form.Column.TextBox.StyleName"] as string;
            Height = (double)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.TextBox.Height"];
            Width = (int)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.TextBox.Width"];
            SuppressHeading = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.TextBox.SuppressHeading"];
            Stretch = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.TextBox.Stretch"];
            IsRequired = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.TextBox.IsRequired"];
            IsReadonly = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.TextBox.IsReadonly"];
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            var tb = new TextBlock();

            var hyperLink = new Hyperlink
            {
                Style = form.TryFindResource("hyperLinkStyle") as Style,
                Command = new DelegateCommand<string>(uri =>
                {
                    // An empty or null parameter, such as an unset bound field, makes the click do
                    // nothing.
                    if (string.IsNullOrEmpty(uri)) return;

                    // The prefix test is case sensitive, so only this exact lowercase prefix takes
                    // the event route.
                    if (uri.StartsWith("nornenia-item://"))
                        ViewModel._eventAggregator.GetEvent<OpenItemURIRequestedEvent>().Publish(new ItemURI(uri));
                    else
                    {
                        Uri target;
                        // Text without a scheme fails the absolute parse. Text with another
                        // scheme, such as file or ftp, parses but is rejected, so only web
                        // addresses are launched.
                        if (!Uri.TryCreate(uri, UriKind.Absolute, out target)
                            || (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps))
                        {
                            _log.Warn("Link not opened, only http and https addresses are supported: " + uri);
                            return;
                        }

                        try
                        {
                            // AbsoluteUri passes the normalised form of the parsed address rather
                            // than the raw text.
                            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(target.AbsoluteUri));
                        }
                        catch (System.Exception ex)
                        {
                            // Launch failures are reported with the address and the exception
                            // message instead of escaping the command.
                            cyroRel.Plugins.Helpers.Stuff.Error(uri + Environment.NewLine + ex.Message, ex);
                        }
                    }
                })
            };

            var tbAsHyperLink = new TextBlock
            {
                Style = form.TryFindResource("hyperLinkTextBlockStyle") as Style
            };

            hyperLink.Inlines.Add(tbAsHyperLink);
            tb.Inlines.Add(hyperLink);
            tb.IsHitTestVisible = true;

            if (!string.IsNullOrEmpty(StyleName))
                tb.Style = form.TryFindResource(StyleName) as Style;

            tb.Visibility = Visibility.Visible;

            // A fixed address takes precedence. The binding is built, and stored on Tag, only when
            // PredefinedUri is empty.
            if (string.IsNullOrEmpty(PredefinedUri))
            {
                var binding = new Binding();
                binding.Mode = BindingMode.TwoWay;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                if (!string.IsNullOrEmpty(Path))
                    binding.Path = new PropertyPath(Path);
                if (binding.ValidationRules.Count > 0)
                {
                    binding.ValidatesOnDataErrors = true;
                    binding.NotifyOnValidationError = true;
                }
                hyperLink.SetBinding(Hyperlink.CommandParameterProperty, binding);

                tb.Tag = binding;
            }
            else
                hyperLink.CommandParameter = PredefinedUri;

            // Layout here is always fixed and left aligned, whatever Stretch says.
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.VerticalAlignment = VerticalAlignment.Top;
            tb.Margin = new Thickness(5, 3, 0, 0);
            tb.Width = Width;
            tb.MaxWidth = MaxWidth;
            tb.Height = Height;

            return tb;
        }
    }
}
