/*
 * Renders a Button extra attribute as a button that runs a named command action. GetFactoryControl
 * reads the command-action name from the attribute config and looks it up in the plugin manager.
 * It initializes the action once and captures it in a CreateControl delegate. CommandColumnFactory
 * then builds the button, binds the bound property's value as the command parameter, and wraps the
 * action's Execute and CanExecute in a DelegateCommand.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Plugin which renders the extra attribute with type Button
    /// </summary>
    [ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ButtonEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ButtonEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// Casts the inherited base plugin to the Button type, so it throws if a different base
        /// type was attached.
        /// </summary>
        private cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ButtonEditorControl Base
        {
            get { return (cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ButtonEditorControl)base.Base; }
        }

        /// <summary>
        /// Returns null after showing an error when the action cannot be resolved. Otherwise it
        /// returns a CreateControl delegate.
        /// </summary>
        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            var config = Base.GetConfig(attributeDefinition) as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ButtonEditorControl.ButtonEditorControlConfig;
            
            // This covers both a missing config, where the cast yields null, and an empty action
            // name.
            if (string.IsNullOrEmpty(config?.CommandAction))
            {
                WpfStuff.Error(string.Format(Localization.ExtraAttributes_Error_CannotFindCA, config?.CommandAction.ToStringEx(), attributeDefinition.Name));
                return null;
            }
            // If there is no plugin manager, the lookup yields null and is reported the same way
            // as an unknown action name.
            ICommandAction cmdaction = this.Scope.UiStateInstance.PluginManagerInstance?.commandActionPlugins.GetPluginByName(config.CommandAction);
            if (cmdaction == null)
            {
                WpfStuff.Error(string.Format(Localization.ExtraAttributes_Error_CannotFindCA, config.CommandAction, attributeDefinition.Name));
                return null;
            }
            // Initialization runs once here. Every factory the delegate produces shares this same
            // action instance.
            cmdaction.Initialize(this.Scope.Provider, this.Scope.UiStateInstance, this.Scope.EventAggregator);
            // create ItemForm CreateControl delegate with captured CommandColumnFactory 
            return new CreateControl((obj, header, propName) =>
            {
                var localHeader = string.IsNullOrEmpty(attributeDefinition.Header) ? header.CamelToName() : attributeDefinition.Header;

                // return configured CommandColumnFactory
                return new CommandColumnFactory
                {
                    Path = obj.GetPath(propName),
                    SuppressHeading = true, // label for button not necessary
                    Header = localHeader,
                    Height = 24d,
                    CommandAction = cmdaction
                };
            });
        }
    }
    /// <summary>
    /// custom ColumnFactory for CommandAction
    /// </summary>
    public class CommandColumnFactory : BaseColumnFactory
    {
        /// <summary>
        /// Action executed by the button; it is set by GetFactoryControl.
        /// </summary>
        public ICommandAction CommandAction;
        public string CommandOption;

        public CommandColumnFactory()
            : base()
        {

        }

        /// <summary>
        /// Builds a left-aligned, vertically centred button captioned with Header. The command
        /// parameter is bound to the property at Path.
        /// </summary>
        public override FrameworkElement CreateControl(ItemForm form)
        {
            System.Windows.Controls.Button Control = new System.Windows.Controls.Button();
            Control.Content = Header;
            // Because the action instance is shared, CommandParam holds whichever button was
            // created most recently.
            CommandAction.CommandParam = Control;
            // Visibility is evaluated once at creation and is not re-queried afterwards.
            Control.Visibility = CommandAction.ShouldBeVisible() ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            Binding binding = new Binding();
            binding.Mode = BindingMode.TwoWay;

            // set optional style for control
            if (!string.IsNullOrEmpty(this.StyleName))
            {
                Control.Style = (System.Windows.Style)form.TryFindResource(StyleName);
            }

            // path provided, create binding        
            if (!string.IsNullOrEmpty(this.Path))
            {
                binding.Path = new PropertyPath(this.Path);
            }

            // The bound value becomes the CommandParameter passed to Execute and CanExecute. With
            // no Path, it is the DataContext itself.
            Control.SetBinding(System.Windows.Controls.Button.CommandParameterProperty, binding);
            Control.Command = new DelegateCommand(CommandAction.Execute, CommandAction.CanExecute);

            // render tooltip
            if (form.ShowTooltips)
            {
                Control.ToolTip = this.Header;
            }

            // do not stetch vertically
            Control.HorizontalAlignment = HorizontalAlignment.Left;
            Control.VerticalAlignment = VerticalAlignment.Center;
            // Width and MaxWidth come from the base defaults. GetFactoryControl sets only Height
            // (24).
            Control.Width = Width;
            Control.MaxWidth = MaxWidth;
            Control.Height = Height;
            return Control;
        }
    }
}
