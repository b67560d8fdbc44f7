/*
 * Provides the shared base for attribute-flow step actions. The generic command-action entry
 * points (Execute, CanExecute, ShouldBeVisible, GetItems) all throw NotSupportedException, so a
 * step action runs only through the four-argument Execute. That Execute receives the flow config,
 * the document, its element format and the step reached. Subclasses may return a configuration
 * control from GetConfigControl, built with the protected helpers; each helper returns a DockPanel
 * whose controls bind to paths the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using cyroRel.API.Plugins;
using cyroRel.API.Plugins.CommandActions;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Unify.Common;
using Prism.Events;
using DockPanel = System.Windows.Controls.DockPanel;

namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction
{
    public abstract class BaseStepAction : PrismCommandActionBase, IStepCommandAction
    {
        public BaseStepAction() { }

        public override string CommandVerb => null;

        /// <summary>
        /// The getter always yields null and the setter discards the value, so parameters assigned
        /// by the flow are lost unless a subclass overrides this property.
        /// </summary>
        public override object CommandParam
        {
            get => null;
            set { }
        }

        public override void Execute()
        {
            throw new NotSupportedException();
        }

        public override bool CanExecute()
        {
            throw new NotSupportedException();
        }

        public override bool ShouldBeVisible()
        {
            throw new NotSupportedException();
        }

        public override List<CommandActionItem> GetItems()
        {
            throw new NotSupportedException();
        }

        public virtual FrameworkElement GetConfigControl()
        {
            return null;
        }

        /// <summary>
        /// The flow calls this for each action configured on the step it reached; the base body is
        /// empty, so a subclass that does not override it does nothing.
        /// </summary>
        public virtual void Execute(Config currentConfig, HierarchyDocument doc, ElementFormat elementFormat, FlowStep flowStep)
        {
        }

        /// <summary>
        /// Builds the target list in a fixed order: a placeholder first, then every user, then
        /// every group. The listing runs synchronously through AsyncHelpers.RunSync, and only
        /// Result is checked, so when it is null the list holds just the placeholder.
        /// </summary>
        protected ObservableCollection<UserOrGroupVisual> getAvalaibleTargets()
        {
            PrincipalSearchOptions searchOptions = new PrincipalSearchOptions
            {
                IncludeGroups = true,
                IncludeUsers = true
            };

            var lResult = AsyncHelpers.RunSync(() => HierarchyProvider.UserGroup_ListAsync(searchOptions));
            ObservableCollection<UserOrGroupVisual> avaliableTargets = new ObservableCollection<UserOrGroupVisual>();

            //Fake currentstep user
            avaliableTargets.Add(new UserOrGroupVisual(new UserDetails() { Id = -1, Name = WPF.Localization.StepAction_CurrentStepTargets, DisplayName = WPF.Localization.StepAction_CurrentStepTargets }));

            if (lResult.Result != null)
            {
                foreach (UserDetails ud in lResult.Result.Users)
                {
                    avaliableTargets.Add(new UserOrGroupVisual(ud));
                }
                foreach (GroupDetails gd in lResult.Result.Groups)
                {
                    avaliableTargets.Add(new UserOrGroupVisual(gd));
                }
            }

            return avaliableTargets;
        }

        protected DockPanel addTextField(string label, string valuePath, string toolTip = null)
        {
            // The label is added first and the TextBox last, so DockPanel's default last-child
            // fill gives the box the remaining width; a null toolTip shows none.
            DockPanel stepDockPanel = new DockPanel { ToolTip = toolTip, Margin = new Thickness(3) };

            Label lblLabel = new Label { Content = label };
            stepDockPanel.Children.Add(lblLabel);

            TextBox txtStep = new TextBox { VerticalAlignment = VerticalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center, Height = 24 };
            // No Source is set, so valuePath resolves against the inherited DataContext and edits
            // are written back to it.
            Binding textStepBinding = new Binding() { Mode = BindingMode.TwoWay, Path = new PropertyPath(valuePath) };
            txtStep.SetBinding(TextBox.TextProperty, textStepBinding);
            stepDockPanel.Children.Add(txtStep);

            return stepDockPanel;
        }

        protected DockPanel addCheckBoxField(string label, string valuePath)
        {
            DockPanel stepDockPanel = new DockPanel { Margin = new Thickness(3) };

            CheckBox lblLabel = new CheckBox() { Content = label, VerticalAlignment = VerticalAlignment.Center };
            Binding checkStepBinding = new Binding() { Mode = BindingMode.TwoWay, Path = new PropertyPath(valuePath) };
            lblLabel.SetBinding(CheckBox.IsCheckedProperty, checkStepBinding);
            stepDockPanel.Children.Add(lblLabel);

            return stepDockPanel;
        }

        protected DockPanel addUserSelectionField(string label, string availableTargetsValuePath, string selectedTargetsValuePath)
        {
            DockPanel stepDockPanel = new DockPanel { Margin = new Thickness(3) };
            Label lblLabel = new Label { Content = label };
            stepDockPanel.Children.Add(lblLabel);
            UserSelectionCombo userSelection = new UserSelectionCombo();

            // Both bindings look for the first DockPanel above the combo, which is stepDockPanel
            // itself once the combo is added. The paths therefore resolve on that panel element,
            // not on its DataContext, so a path must reach data through the panel's own
            // properties, for example by starting with DataContext.
            Binding selectedTargetsBinding = new Binding()
            {
                Mode = BindingMode.TwoWay,
                Path = new PropertyPath(selectedTargetsValuePath),
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DockPanel), 1)
            };
            userSelection.SetBinding(UserSelectionCombo.SelectedTargetsProperty, selectedTargetsBinding);

            // With no Mode set, this binding uses the dependency property's default mode, while
            // the selection binding above is explicitly two-way.
            Binding availableTargetsBinding = new Binding()
            {
                Path = new PropertyPath(availableTargetsValuePath),
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DockPanel), 1)
            };
            userSelection.SetBinding(UserSelectionCombo.AvailableTargetsProperty, availableTargetsBinding);

            stepDockPanel.Children.Add(userSelection);

            return stepDockPanel;
        }
    }
}
