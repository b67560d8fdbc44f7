/*
 * Shows or collapses named layout boxes in an item form according to each box's visibility
 * expression, which the BooleanTokenParser delegate evaluates. CreateControl returns an empty
 * StackPanel and hooks two handlers to the form. On Loaded, the form container's elements are
 * collected into All and every configured box is applied once. After that, a PropertyChanged
 * handler on the form's data context re-applies only the boxes whose expression mentions the
 * changed property. Config and BooleanTokenParser must be set before either handler runs.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Melriria.WPF.Controls.Form;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Configures the visibility of a Layout box
    /// </summary>
    public class LayoutBoxConfigFactory : BaseColumnFactory
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.Classification.ExtraAttributes.LayoutBoxConfigFactory");

        public LayoutBoxConfigFactory()
        {

        }

        /// <summary>
        /// Called with the box name, its expression and a label for the setting; true makes the box
        /// visible.
        /// </summary>
        public LayoutBoxConfigEditorControl.BooleanTokenParser BooleanTokenParser { get; set; }
        public LayoutBoxConfigEditorControl.LayoutBoxConfigEditorControlConfig Config { get; set; }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            // The returned panel gets no children; its Loaded event is where the form's elements
            // are collected and every box is first applied.
            var panel = new StackPanel();
            panel.Loaded += (s, e) =>
            {
                All = Stuff.FindLogicalChildren<FrameworkElement>(form.Container);

                foreach (var box in Config.Boxes)
                {

                    // Names are matched ignoring case, and when several elements share a name the
                    // first one found is used.
                    var ctrl = All?.FirstOrDefault(c => c.Name.Equals(box.Name, StringComparison.InvariantCultureIgnoreCase));
                    if (ctrl != null)
                    {
                        SetVisibility(box, ctrl);
                    }
                    else
                    {
                        _log.WarnFunc(() => "Could not find a box named '" + box.Name + "' in the Layout, skipping");
                    }
                }
            };

            ((INotifyPropertyChanged)form.DataContext).PropertyChanged += (s, e) =>
            {
                foreach (var box in Config.Boxes)
                {
                    // This is a substring match on "{" plus the property name, so a change to
                    // Status re-evaluates a box containing {Status} and also one containing
                    // {StatusCode}. When the expression or its value is null the result is null,
                    // which is not -1, so such boxes are re-evaluated on every change.
                    if (box.IsVisibleExpression?.Value?.IndexOf("{" + e.PropertyName, StringComparison.InvariantCultureIgnoreCase) != -1)
                    {
                        // If the panel has not loaded yet, All is null, so the lookup yields null
                        // and the warning is logged.
                        var ctrl = All?.FirstOrDefault(c => c.Name.Equals(box.Name, StringComparison.InvariantCultureIgnoreCase));
                        if (ctrl != null)
                        {
                            SetVisibility(box, ctrl);
                        }
                        else
                        {
                            _log.WarnFunc(() => "Could not find a box named '" + box.Name + "' in the Layout, skipping");
                        }
                    }
                }
            };
            return panel;
        }

        /// <summary>
        /// Filled by the Loaded handler and read by the PropertyChanged handler.
        /// </summary>
        private IEnumerable<FrameworkElement> All;

        private void SetVisibility(LayoutBoxConfigEditorControl.BoxConfig box, FrameworkElement ctrl)
        {
            _log.DebugFunc(() => "Setting Visibility for box named '" + box.Name + "'");

            ctrl.Visibility =
                BooleanTokenParser(box.Name, box.IsVisibleExpression, "BoxConfig.IsVisibleExpression") ?
                    Visibility.Visible : Visibility.Collapsed;

            if (ctrl is TabItem tab)
            {
                // Deselects the tab if it is hidden so it is never left selected; then the first visible
                // sibling is selected if none is.
                if (ctrl.Visibility != Visibility.Visible)
                    tab.IsSelected = false;
                var tabControl = tab.Parent as TabControl;

                // any child visible
                var curAny = tabControl.Items.Cast<TabItem>()
                    .Where(child => child.Visibility == Visibility.Visible)
                    .Any();

                // any child visible and selected
                var curAnySelected = tabControl.Items.Cast<TabItem>()
                    .Where(child => child.Visibility == Visibility.Visible)
                    .Where(a => a.IsSelected)
                    .Any();

                // For example, with tabs A and B where B is selected and then hidden, B is
                // deselected above and no visible tab is selected, so A becomes selected.
                if (curAny && !curAnySelected)
                {
                    var curFirst = tabControl.Items.Cast<TabItem>()
                        .Where(child => child.Visibility == Visibility.Visible)
                        .First();
                    curFirst.IsSelected = true;
                }

                // Visiblilty of TabControl itself
                tabControl.Visibility = curAny ? Visibility.Visible : Visibility.Collapsed;

            }
        }
    }
}
