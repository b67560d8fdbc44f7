/*
 * Builds an empty StackPanel whose only job is to drive the visibility of named layout boxes on an
 * ItemForm. When the panel loads, the form's logical children are cached and each configured box
 * is shown or collapsed from its expression. After that, each property change on the form's
 * DataContext re-evaluates the boxes whose expression mentions that property. SetVisibility also
 * keeps a tab control consistent when a box is a TabItem.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using Serilog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
  public class LayoutBoxConfigFactory : BaseColumnFactory
  {
    private static readonly ILogger _log = Log.ForContext<LayoutBoxConfigEditorControlWPF>();
    public LayoutBoxConfigEditorControl.BooleanTokenParser BooleanTokenParser { get; set; }

    public LayoutBoxConfigEditorControl.LayoutBoxConfigEditorControlConfig Config { get; set; }

    /// <summary>
    /// Null until the panel's Loaded fires; before then the PropertyChanged handler finds no box
    /// and logs a warning instead.
    /// </summary>
    private IEnumerable<FrameworkElement> All { get; set; }

    public override FrameworkElement CreateControl(ItemForm form)
    {
      FrameworkElement ctl = new StackPanel();
      ctl.Loaded += ((s, e) =>
      {
        // Refreshed on each Loaded; elements added to the form afterwards are not found until the
        // next load.
        this.All = WpfStuff.FindLogicalChildren<FrameworkElement>(form.Container);
        foreach (LayoutBoxConfigEditorControl.BoxConfig box in this.Config.Boxes)
        {
          FrameworkElement first = this.All?.FirstOrDefault<FrameworkElement>(c => c.Name.Equals(box.Name, StringComparison.InvariantCultureIgnoreCase));
          if (first != null)
            this.SetVisibility(box, first);
          else
            LayoutBoxConfigFactory._log.Warning("Could not find a box named {BoxName} in the Layout, skipping", (object) box.Name);
        }
      });

      (form.DataContext as INotifyPropertyChanged).PropertyChanged += ((s, e) =>
      {
        foreach (LayoutBoxConfigEditorControl.BoxConfig box in this.Config.Boxes)
        {
          // Matches '{' plus the property name anywhere in the expression, ignoring case: property
          // Status hits '{Status} == 1' at index 0, and also '{StatusCode}'. A null expression
          // makes the left side null, which is not -1, so that box is re-evaluated on every
          // change.
          if (box.IsVisibleExpression?.Value?.IndexOf("{" + e.PropertyName, StringComparison.InvariantCultureIgnoreCase) != -1)
          {
            FrameworkElement first = this.All?.FirstOrDefault<FrameworkElement>(c => c.Name.Equals(box.Name, StringComparison.InvariantCultureIgnoreCase));
            if (first != null)
              this.SetVisibility(box, first);
            else
              LayoutBoxConfigFactory._log.Warning("Could not find a box named {BoxName} in the Layout, skipping", (object) box.Name);
          }
        }
      });
      return ctl;
    }

    private void SetVisibility(LayoutBoxConfigEditorControl.BoxConfig box, FrameworkElement ctrl)
    {
      LayoutBoxConfigFactory._log.Debug("Setting Visibility for box named {BoxName}", (object) box.Name);
      // BooleanTokenParser must be assigned before the panel loads, or this delegate call throws.
      ctrl.Visibility = (this.BooleanTokenParser(box.Name, box.IsVisibleExpression, "BoxConfig.IsVisibleExpression") ? Visibility.Visible : Visibility.Collapsed);
      // Hidden tab items are deselected before the checks below, so visibleTabSelected is only true
      // when a visible tab is selected.
      if (!(ctrl is TabItem))
        return;
      if (ctrl.Visibility != Visibility.Visible)
        ((TabItem) ctrl).IsSelected = false;
      TabControl parent = ((TabItem) ctrl).Parent as TabControl;
      // anyTabVisible is true if any tab in the control is visible. visibleTabSelected is true if a
      // visible tab is also selected.
      bool anyTabVisible = parent.Items.Cast<TabItem>().Where<TabItem>((child => child.Visibility == Visibility.Visible)).Any();
      // Example: three tabs, and the selected one was just collapsed and deselected above;
      // anyTabVisible is true and visibleTabSelected is false, so the first visible tab gets
      // selected.
      bool visibleTabSelected = parent.Items.Cast<TabItem>().Where<TabItem>((child => child.Visibility == Visibility.Visible)).Where<TabItem>((a => a.IsSelected)).Any();
      if (anyTabVisible && !visibleTabSelected)
        parent.Items.Cast<TabItem>().First<TabItem>((child => child.Visibility == Visibility.Visible)).IsSelected = true;
      // With every tab collapsed, the whole TabControl collapses too.
      parent.Visibility = anyTabVisible ? Visibility.Visible : Visibility.Collapsed;
    }
  }
}
