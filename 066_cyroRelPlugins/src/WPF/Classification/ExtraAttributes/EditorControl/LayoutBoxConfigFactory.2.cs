/*
 * Shows or collapses named elements of a form's layout according to per-box visibility
 * expressions, and hands the form an empty StackPanel that exists only to carry the event hooks.
 * When the panel loads, the form container's logical children are cached and every configured box
 * is evaluated. After that, each property change on the form's DataContext re-evaluates only the
 * boxes whose expression mentions that property. SetVisibility turns the BooleanTokenParser result
 * into Visible or Collapsed. For tab items it also keeps the parent TabControl's selection on a
 * visible tab, or collapses the TabControl when none is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using cyroRel.Plugins.WPF.WpfHelpers;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl;

public class LayoutBoxConfigFactory : Curion.WPF.Controls.Form.BaseColumnFactory
{
    private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("cyroRel.Plugins.Classification.ExtraAttributes.LayoutBoxConfigFactory");
    /// <summary>
    /// Logical children of the form container, cached on Loaded; until then it is null, so every
    /// lookup finds nothing and logs a warning.
    /// </summary>
    private IEnumerable<FrameworkElement> All;

    /// <summary>
    /// Called with the box name, its visibility expression and a label for that expression; true
    /// means Visible and false means Collapsed.
    /// </summary>
    public cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LayoutBoxConfigEditorControl.BooleanTokenParser BooleanTokenParser { get; set; }

    public cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LayoutBoxConfigEditorControl.LayoutBoxConfigEditorControlConfig Config { get; set; }

    public LayoutBoxConfigFactory() : base()
    {
    }

    public override FrameworkElement CreateControl(Curion.WPF.Controls.Form.ItemForm form)
    {
        FrameworkElement retval = new StackPanel();

        // The cache is rebuilt on every Loaded, so it reflects the container's children at the
        // time of the latest load.
        retval.Loaded += (s, e) =>
        {
            this.All = form.Container.FindLogicalChildren<FrameworkElement>();
            foreach (cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LayoutBoxConfigEditorControl.BoxConfig box in this.Config.Boxes)
            {
                // Names match case-insensitively, and the first match wins if several elements
                // share a name.
                FrameworkElement ctrl = this.All?.FirstOrDefault(c => c.Name.Equals(box.Name, StringComparison.InvariantCultureIgnoreCase));
                if (ctrl != null)
                {
                    this.SetVisibility(box, ctrl);
                }
                else
                    _log.WarnFunc(() => $"Could not find a box named '{box.Name}' in the Layout, skipping");
            }
        };

        ((System.ComponentModel.INotifyPropertyChanged)(object)form.DataContext).PropertyChanged += (s, e) =>
        {
            foreach (cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LayoutBoxConfigEditorControl.BoxConfig box in this.Config.Boxes)
            {
                // A box is skipped only when its expression lacks "{" followed by the property
                // name; for PropertyName "Status" both "{Status}" and "{StatusCode}" match, and a
                // null expression or value yields null rather than -1, so that box is always
                // re-evaluated.
                if (box.IsVisibleExpression?.Value?.IndexOf("{" + e.PropertyName, StringComparison.InvariantCultureIgnoreCase) == -1)
                    continue;

                FrameworkElement ctrl = this.All?.FirstOrDefault(c => c.Name.Equals(box.Name, StringComparison.InvariantCultureIgnoreCase));
                if (ctrl != null)
                {
                    this.SetVisibility(box, ctrl);
                }
                else
                    _log.WarnFunc(() => $"Could not find a box named '{box.Name}' in the Layout, skipping");

            }
        };

        return retval;
    }

    private void SetVisibility(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LayoutBoxConfigEditorControl.BoxConfig box, FrameworkElement ctrl)
    {
        _log.DebugFunc(() => $"Setting Visibility for box named '{box.Name}'");
        ctrl.Visibility = this.BooleanTokenParser(box.Name, box.IsVisibleExpression, "BoxConfig.IsVisibleExpression") ? Visibility.Visible : Visibility.Collapsed;

        if (ctrl is TabItem tab)
        {
            // A tab that has just been hidden is deselected, so the check below can move the
            // selection to a visible tab.
            if (tab.Visibility != Visibility.Visible)
                tab.IsSelected = false;
            var parentTab = tab.Parent as TabControl;
            // Assumes every item in the parent TabControl is a TabItem; Cast throws otherwise.
            bool anyVisibleChildTabs = parentTab.Items.Cast<TabItem>().Where(child => child.Visibility == Visibility.Visible).Any();
            bool anyVisibleSelectedChildTabs = parentTab.Items.Cast<TabItem>().Where(child => child.Visibility == Visibility.Visible).Where(a => a.IsSelected == true).Any();

            // If there are visible tabs, but none of them are selected, 
            // select the first on in the list!
            if (anyVisibleChildTabs && !anyVisibleSelectedChildTabs)
            {
                // This selects the first visible tab in the list.
                parentTab.Items.Cast<TabItem>().First(child => child.Visibility == Visibility.Visible).IsSelected = true;
            }

            // The whole TabControl collapses once all of its tabs are hidden, and reappears as
            // soon as any tab is visible.
            parentTab.Visibility = (anyVisibleChildTabs ? Visibility.Visible : Visibility.Collapsed);
        }
    }
}
