/*
 * Base class for attribute-flow step actions. It stores the provider, UI state service and event
 * aggregator passed to Initialize, and offers a virtual Execute hook that the flow view model
 * calls with the current config, document, element format and step. It also supplies WPF helpers
 * that subclasses use to build configuration panels. Initialize must run before Execute or before
 * any helper that uses the provider. The panels the helpers return resolve their bindings against
 * whatever data the host gives them.
 */
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.API.Service;
using cyroRel.API;
using cyroRel.Plugins.CommandAction.DocRevisioning;
using cyroRel.Utils;
using log4net;
using Nornenia.Match;
using Nornenia.Unify.Common;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using cyroRel.API.Plugins;
using System.Collections.ObjectModel;
using cyroRel.Plugins.Helpers;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Data;

namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction
{
    public class BaseStepAction : IStepCommandAction
    {
        /// <summary>
        /// Static, so this one logger is shared by this class and every subclass, and its name is
        /// fixed rather than taken from the concrete type.
        /// </summary>
        protected readonly static ILog _log = LogManager.GetLogger("cyroRel.Plugins.Classification.AttributeFlow.StepAction.xxx");

        /// <summary>
        /// These three fields stay null until Initialize runs; Execute overrides and the helpers
        /// read them.
        /// </summary>
        protected IUIStateService _uiStateInstance;
        protected IHierarchyProvider _provider;
        protected IEventAggregator _eventAggregator;

        /// <summary>
        /// Returns the same object as _provider, so subclasses may use either name.
        /// </summary>
        protected IHierarchyProvider _hierarchyProvider
        {
            get
            {
                return _provider;
            }
        }

        public BaseStepAction()
        {

        }

        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
        {
            _uiStateInstance = UIStateInstance;
            _provider = provider;
            _eventAggregator = EventAggregator;
        }

        public string CommandVerb => null;
        public string CommandOption { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        /// <summary>
        /// Returns null and ignores assignments here; actions with settings override it. The flow
        /// view model assigns the step's ActionParams to it just before calling Execute.
        /// </summary>
        public virtual object CommandParam { get => null; set { } }
        public void Execute()
        {
            throw new NotImplementedException();
        }

        public bool CanExecute()
        {
            throw new NotImplementedException();
        }

        public bool ShouldBeVisible()
        {
            throw new NotImplementedException();
        }

        public List<CommandActionItem> GetItems()
        {
            throw new NotImplementedException();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Null means the action offers no configuration control; overrides return one.
        /// </summary>
        public virtual FrameworkElement GetConfigControl()
        {
            return null;
        }

        /// <summary>
        /// Runs when a flow step is reached. It does nothing here, so a subclass that does not
        /// override it acts as an empty step.
        /// </summary>
        public virtual void Execute(Config currentConfig, HierarchyDocument doc, ElementFormat elementFormat, FlowStep flowStep)
        {

        }

        /// <summary>
        /// Blocks on the async provider call to fetch users and groups. It builds a list whose
        /// first entry is made locally, followed by all users and then all groups in the order the
        /// provider returned them.
        /// </summary>
        protected ObservableCollection<UserOrGroupVisual> getAvalaibleTargets()
        {
            PrincipalSearchOptions searchOptions = new PrincipalSearchOptions()
            {
                IncludeGroups = true,
                IncludeUsers = true,
            };
            var avaliableUserGroup = AsyncHelpers.RunSync(() => _provider.UserGroup_ListAsync(searchOptions)).Result;

            ObservableCollection<UserOrGroupVisual> targetList = new ObservableCollection<UserOrGroupVisual>();

            // This entry has Id -1 and the localized current-step-targets text as its name. It is
            // built here rather than returned by the provider, and it sits at index 0 ahead of the
            // fetched principals.
            targetList.Add(new UserOrGroupVisual(new UserDetails() { Id = -1, Name = Localization.StepAction_CurrentStepTargets, DisplayName = Localization.StepAction_CurrentStepTargets }));

            foreach (UserDetails user in avaliableUserGroup.Users)
            {
                targetList.Add(new UserOrGroupVisual(user));
            }

            foreach (GroupDetails group in avaliableUserGroup.Groups)
            {
                targetList.Add(new UserOrGroupVisual(group));
            }

            return targetList;
        }

        /// <summary>
        /// Helper method: Creates a DockPanel with a Textbox and a Label, binded to a valuePath
        /// </summary>
        protected DockPanel addTextField(string label, string valuePath, string toolTip = null)
        {
            DockPanel dpName = new DockPanel();
            dpName.ToolTip = toolTip;
            dpName.Margin = new Thickness(3);

            Label lblName = new Label();
            lblName.Content = label;
            dpName.Children.Add(lblName);

            TextBox txtName = new TextBox();
            txtName.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            txtName.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            txtName.Height = 24;

            // The binding has no Source, so valuePath is resolved against the DataContext the
            // TextBox inherits from wherever the panel is placed. TwoWay writes edits back, by
            // default when the TextBox loses focus.
            Binding myBinding = new Binding();
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.Path = new PropertyPath(valuePath);
            txtName.SetBinding(TextBox.TextProperty, myBinding);

            dpName.Children.Add(txtName);
            return dpName;
        }

        /// <summary>
        /// Helper method: Creates a DockPanel with a Checkbox and its label, binded to a valuePath
        /// </summary>
        protected DockPanel addCheckBoxField(string label, string valuePath)
        {
            DockPanel dpName = new DockPanel();
            dpName.Margin = new Thickness(3);

            CheckBox chkIgnoreElectronicFiles = new CheckBox();
            chkIgnoreElectronicFiles.Content = label;
            chkIgnoreElectronicFiles.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            // As with the text field, the path resolves against the inherited DataContext, and
            // toggling the box writes the bool back to the bound property.
            Binding myBinding = new Binding();
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.Path = new PropertyPath(valuePath);
            chkIgnoreElectronicFiles.SetBinding(ToggleButton.IsCheckedProperty, myBinding);
            dpName.Children.Add(chkIgnoreElectronicFiles);
            return dpName;
        }

        /// <summary>
        /// Builds a labelled UserSelectionCombo with two bindings: a TwoWay one for the selected
        /// targets and one for the list to choose from.
        /// </summary>
        protected DockPanel addUserSelectionField(string label, string availableTargetsValuePath, string selectedTargetsValuePath)
        {
            DockPanel dpName = new DockPanel();
            dpName.Margin = new Thickness(3);

            Label lblName = new Label();
            lblName.Content = label;
            dpName.Children.Add(lblName);

            UserSelectionCombo selectUsersRestrictionCombo = new UserSelectionCombo();

            Binding myBinding = new Binding();
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.Path = new PropertyPath(selectedTargetsValuePath);
            // FindAncestor at level 1 finds the nearest DockPanel above the combo, which is dpName
            // itself. Both paths are therefore evaluated on that DockPanel object rather than on
            // its DataContext, so a path that reaches the data must go through DataContext.
            myBinding.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DockPanel), 1);

            Binding myBinding2 = new Binding();
            myBinding2.Path = new PropertyPath(availableTargetsValuePath);
            myBinding2.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DockPanel), 1);

            selectUsersRestrictionCombo.SetBinding(UserSelectionCombo.SelectedTargetsProperty, myBinding);
            selectUsersRestrictionCombo.SetBinding(UserSelectionCombo.AvailableTargetsProperty, myBinding2);

            dpName.Children.Add(selectUsersRestrictionCombo);
            return dpName;
        }
    }
}
