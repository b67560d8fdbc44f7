namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    using Curion.WPF.Controls;
    using Curion.WPF.Controls.Form;
    using cyroRel.API.Events;
    using cyroRel.Common;
    using cyroRel.Common.WPF;
    using cyroRel.Plugins.WPF.WpfHelpers;
    using log4net;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;

    public class LinkColumnFactory : Curion.WPF.Controls.Form.BaseColumnFactory
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LinkEditorControl");

        /// <summary>
        /// When non-empty, this fixed URI replaces the property binding, so the link ignores the
        /// item's value.
        /// </summary>
        public string PredefinedUri { get; set; }

        /// <summary>
        /// Starts from the shared text-box column defaults; the casts need those entries to hold a
        /// double, an int and bools, or construction throws. Object initializers run after this
        /// constructor, so values set there win.
        /// </summary>
        public LinkColumnFactory() : base()
        {
            this.StyleName = Curion.WPF.Controls.mGlobal.Defaults["Form.Column.TextBox.StyleName"] as string;
            this.Height = (double)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.TextBox.Height"];
            this.Width = (int)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.TextBox.Width"];
            this.SuppressHeading = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.TextBox.SuppressHeading"];
            this.Stretch = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.TextBox.Stretch"];
            this.IsRequired = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.TextBox.IsRequired"];
            this.IsReadonly = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.TextBox.IsReadonly"];
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            TextBlock retval = new TextBlock();

            Hyperlink link = new Hyperlink();
            link.Style = form.TryFindResource("hyperLinkStyle") as Style;
            link.Command = new DelegateCommand<string>((uri) =>
            {
                // A null or empty parameter, for example an unset bound property, makes the click
                // do nothing.
                if (string.IsNullOrEmpty(uri))
                    return;

                if (uri!.StartsWith("nornenia-item://"))
                {
                    cyroRel.Plugins.Classification.ExtraAttributes.ViewModel._eventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOneS(uri);
                }
                else
                {
                    try
                    {
                        ProcessHelper.StartURL(uri);
                    }
                    catch (Exception ex)
                    {
                        WpfStuff.Error(uri + Environment.NewLine + ex.Message, ex);
                    }
                }
            });

            TextBlock txt = new TextBlock();
            txt.Style = form.TryFindResource("hyperLinkTextBlockStyle") as Style;
            // The inner TextBlock gets no text here; what the link displays comes from its
            // "hyperLinkTextBlockStyle".
            link.Inlines.Add(txt);

            // Add hyperlink with border to our TextBlock
            retval.Inlines.Add(link);

            retval.IsHitTestVisible = true;

            // Apply control style
            if (!string.IsNullOrEmpty(this.StyleName))
                retval.Style = (Style)form.TryFindResource(this.StyleName);
            
            retval.Visibility = Visibility.Visible;

            if (string.IsNullOrEmpty(this.PredefinedUri))
            {
                // Associate binding to the CommandParameter property of the Hyperlink control.
                Binding b = new Binding();
                b.Mode = BindingMode.TwoWay;
                b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                if (!string.IsNullOrEmpty(this.Path))
                    b.Path = new PropertyPath(this.Path);

                if (b.ValidationRules.Count > 0)
                {
                    b.ValidatesOnDataErrors = true;
                    b.NotifyOnValidationError = true;
                }

                link.SetBinding(Hyperlink.CommandParameterProperty, b);
                // The binding is also kept on Tag, the same way igComboEditorFactory keeps its
                // combo binding.
                retval.Tag = b;
            }
            else
            {
                link.CommandParameter = this.PredefinedUri;
            }


            retval.HorizontalAlignment = HorizontalAlignment.Left;
            retval.VerticalAlignment = VerticalAlignment.Top;
            retval.Margin = new Thickness(5, 3, 0, 0);
            // Size comes from the base column settings, which the constructor fills from defaults
            // unless the creator sets them.
            retval.Width = this.Width;
            retval.MaxWidth = this.MaxWidth;
            retval.Height = this.Height;

            return retval;
        }
    }
}
