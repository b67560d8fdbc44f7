/*
 * Supplies the shared plumbing for flow step actions. It fixes the generic command-action members
 * so that the command verb is null, the parameter is ignored and the parameterless Execute does
 * nothing, which leaves subclasses to override the four-argument Execute and optionally
 * GetConfigControl. For configuration UIs it offers row builders: a text box and a check box bound
 * two-way to a path on the inherited DataContext, and a user-selection combo bound to paths
 * relative to its own DockPanel. A helper blocks on the user and group listing and returns the
 * targets with a localized current-step entry first.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.API.Plugins.CommandActions;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.WPF;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;
using Nornenia.API;

namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction
{
    using Localization = cyroRel.Plugins.WPF.Localization;
    public abstract class BaseStepAction : PrismCommandActionBase, IStepCommandAction
    {
        public BaseStepAction()
        {
            
        }

        public override string CommandVerb => null;
        /// <summary>
        /// The getter always yields null and the setter discards its value, so any parameters
        /// assigned through this base are lost unless a subclass overrides the property.
        /// </summary>
        public override object CommandParam { get => null; set { } }

        /// <summary>
        /// No-op, because step actions receive their work through the overload that takes the
        /// configuration, document, format and step.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Get the configuration control.
        /// </summary>
        /// <returns></returns>
        public virtual FrameworkElement GetConfigControl()
        {
            // Null means the step has no configuration UI.
            return null;
        }

        /// <summary>
        /// ViewModel.stepActions calls this through IStepCommandAction once a saved document's
        /// attribute has moved to flowStep; the default does nothing.
        /// </summary>
        public virtual void Execute(Config currentConfig, Nornenia.Unify.Common.HierarchyDocument doc, Nornenia.Unify.Common.ElementFormat elementFormat, FlowStep flowStep)
        {

        }

        protected ObservableCollection<UserOrGroupVisual> getAvalaibleTargets()
        {
            var searchOptions = new PrincipalSearchOptions()
            {
                IncludeGroups = true,
                IncludeUsers = true
            };
            
            // Blocks the calling thread until the asynchronous user and group listing completes,
            // then reads its Result directly.
            var principalResult = AsyncHelpers.RunSync(() => HierarchyProvider.UserGroup_ListAsync(searchOptions)).Result;

            var availableTargets = new ObservableCollection<UserOrGroupVisual>();
            
            // Prepends a pseudo-entry with Id -1 whose name and display name are the localized
            // current-step-targets text, so it is always the first choice.
            availableTargets.Add(
                new UserOrGroupVisual(new UserDetails() { Id = -1, Name = Localization.StepAction_CurrentStepTargets, DisplayName = Localization.StepAction_CurrentStepTargets }, false));
            
            // Users are added before groups, giving the order: pseudo-entry, all users, all
            // groups.
            foreach (UserDetails user in principalResult.Users)
            {
                availableTargets.Add(new UserOrGroupVisual(user, false));
            }
            foreach (GroupDetails group in principalResult.Groups)
            {
                availableTargets.Add(new UserOrGroupVisual(group, false));
            }
            return availableTargets;
        }

        /// <summary>
        /// Builds a label plus text box row; the tooltip sits on the whole panel, and the binding
        /// has no Source, so valuePath resolves against whatever DataContext the row inherits.
        /// </summary>
        protected DockPanel addTextField(string label, string valuePath, string toolTip = null)
        {
            var mainDockPannel = new DockPanel
            {
                ToolTip = toolTip,
                Margin = new Thickness(3)
            };
            var labelControl = new Label
            {
                Content = label
            };
            mainDockPannel.Children.Add(labelControl);
            var textBox = new TextBox
            {
                VerticalAlignment = VerticalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Height = 24
            };
            // TwoWay writes edits back; TextBox.Text updates its source on lost focus by default,
            // not on every keystroke.
            var binding = new Binding()
            {
                Mode = BindingMode.TwoWay,
                Path = new PropertyPath(valuePath)
            };
            textBox.SetBinding(TextBox.TextProperty, binding);
            mainDockPannel.Children.Add(textBox);
            return mainDockPannel;
        }

        /// <summary>
        /// The label is the check box's own content, so this row has no separate Label.
        /// </summary>
        protected DockPanel addCheckBoxField(string label, string valuePath)
        {
            var mainDockPannel = new DockPanel
            {
                Margin = new Thickness(3)
            };
            var checkBox = new CheckBox()
            {
                Content = label,
                VerticalAlignment = VerticalAlignment.Center
            };
            var binding = new Binding()
            {
                Mode = BindingMode.TwoWay,
                Path = new PropertyPath(valuePath)
            };
            checkBox.SetBinding(ToggleButton.IsCheckedProperty, binding);
            mainDockPannel.Children.Add(checkBox);
            return mainDockPannel;
        }

        protected DockPanel addUserSelectionField(string label, string availableTargetsValuePath, string selectedTargetsValuePath)
        {
            var mainDockPannel = new DockPanel
            {
                Margin = new Thickness(3)
            };
            var labelControl = new Label
            {
                Content = label
            };
            mainDockPannel.Children.Add(labelControl);

            var userSelectionCombo = new UserSelectionCombo();
            // FindAncestor with level 1 makes the nearest DockPanel ancestor, mainDockPannel, the
            // binding source, so the path is evaluated on that panel itself and must start from
            // it, for example through its DataContext.
            var binding = new Binding()
            {
                Mode = BindingMode.TwoWay,
                Path = new PropertyPath(selectedTargetsValuePath),
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DockPanel), 1)
            };
            userSelectionCombo.SetBinding(UserSelectionCombo.SelectedTargetsProperty, binding);
            // No Mode is set, so the dependency property's default binding mode applies to the
            // available targets.
            var binding2 = new Binding()
            {
                Path = new PropertyPath(availableTargetsValuePath),
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DockPanel), 1)
            };
            userSelectionCombo.SetBinding(UserSelectionCombo.AvailableTargetsProperty, binding2);
            mainDockPannel.Children.Add(userSelectionCombo);
            return mainDockPannel;
        }
    }
}
