using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Plugins.WPF.WpfHelpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
  public class LinkColumnFactory : BaseColumnFactory
  {
    private IInitializeScope Scope { get; }

    public string PredefinedUri { get; set; }

    /// <summary>
    /// Sizing and flags reuse the TextBox column defaults, so a link column lays out like a text
    /// box.
    /// </summary>
    public LinkColumnFactory(IInitializeScope scope)
    {
      this.Scope = scope;
      this.StyleName = mGlobal.Defaults["Form.Column.TextBox.StyleName"] as string;
      this.Height = (double) mGlobal.Defaults["Form.Column.TextBox.Height"];
      this.Width = (int) mGlobal.Defaults["Form.Column.TextBox.Width"];
      this.SuppressHeading = (bool) mGlobal.Defaults["Form.Column.TextBox.SuppressHeading"];
      this.Stretch = (bool) mGlobal.Defaults["Form.Column.TextBox.Stretch"];
      this.IsRequired = (bool) mGlobal.Defaults["Form.Column.TextBox.IsRequired"];
      this.IsReadonly = (bool) mGlobal.Defaults["Form.Column.TextBox.IsReadonly"];
    }

    public override FrameworkElement CreateControl(ItemForm form)
    {
      TextBlock addParent = new TextBlock();
      Hyperlink target = new Hyperlink()
      {
        Style = form.TryFindResource("hyperLinkStyle") as Style
      };
      target.Command = new DelegateCommand<string>((uri =>
      {
        // A null or empty parameter, such as an unset bound property, makes a click do nothing.
        if (string.IsNullOrEmpty(uri))
          return;
        // nornenia-item URIs open items inside the application through the event aggregator. Without a
        // Scope they are silently ignored.
        if (uri.StartsWith("nornenia-item://"))
        {
          this.Scope?.EventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOneS(uri);
        }
        else
        {
          try
          {
            ProcessHelper.StartURL(uri);
          }
          catch (Exception ex)
          {
            // The error shows the URI on its own line above the exception message.
            WpfStuff.Error(uri + Environment.NewLine + ex.Message, ex);
          }
        }
      }));
      TextBlock textBlock = new TextBlock()
      {
        Style = form.TryFindResource("hyperLinkTextBlockStyle") as Style
      };
      // No text is set on the inner TextBlock here; only its style resource is applied.
      target.Inlines.Add(textBlock);
      addParent.Inlines.Add(target);
      addParent.IsHitTestVisible = true;
      if (!string.IsNullOrEmpty(this.StyleName))
      {
        object obj = form.TryFindResource(this.StyleName);
        addParent.Style = obj as Style;
      }
      addParent.Visibility = Visibility.Visible;
      // A non-empty PredefinedUri takes precedence over Path, and then no binding is created at
      // all.
      if (string.IsNullOrEmpty(this.PredefinedUri))
      {
        Binding binding = new Binding();
        binding.Mode = BindingMode.TwoWay;
        binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
        if (!string.IsNullOrEmpty(this.Path))
          binding.Path = new PropertyPath(this.Path);
        if (binding.ValidationRules.Count > 0)
        {
          binding.ValidatesOnDataErrors = true;
          binding.NotifyOnValidationError = true;
        }
        target.SetBinding(Hyperlink.CommandParameterProperty, binding);
        // Tag keeps the binding only in the bound case; with PredefinedUri, Tag stays null.
        addParent.Tag = binding;
      }
      else
        target.CommandParameter = this.PredefinedUri;
      addParent.HorizontalAlignment = HorizontalAlignment.Left;
      addParent.VerticalAlignment = VerticalAlignment.Top;
      addParent.Margin = new Thickness(5.0, 3.0, 0.0, 0.0);
      // Width, MaxWidth and Height are applied as given, with no Stretch branch.
      addParent.Width = this.Width;
      addParent.MaxWidth = this.MaxWidth;
      addParent.Height = this.Height;
      return addParent;
    }
  }
}
