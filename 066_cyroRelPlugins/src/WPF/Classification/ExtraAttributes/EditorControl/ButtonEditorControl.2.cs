/*
 * Supplies a WPF editor that renders an extra attribute as a button that runs a named command
 * action. GetFactoryControl reads the button config, looks the action up by name among the plugin
 * manager's command-action plugins, and initializes it once before any control exists. Every
 * button that the returned delegate creates shares that one action instance. CommandColumnFactory
 * then builds the button, binds its CommandParameter to the field's path, and wires Execute and
 * CanExecute through a DelegateCommand.
 */
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Curion.WPF.Controls.Editors;
using System.Windows.Data;
using Infragistics.Controls.Editors;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using Curion.WPF.Controls;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControlWpf(typeof(ButtonEditorControl))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class ButtonEditorControlWPF : BaseEditorControlWpf
	{
		ButtonEditorControl Base => base.Base as ButtonEditorControl;

		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			var config = Base.GetConfig(attributeDefinition) as ButtonEditorControl.ButtonEditorControlConfig;

			// An empty action name or an unknown action reports an error and returns null, so no
			// editor factory is produced for that attribute.
			if (string.IsNullOrEmpty(config.CommandAction))
			{
				WpfStuff.Error(string.Format(Localization.ExtraAttributes_Error_CannotFindCA, config.CommandAction.ToStringEx(), attributeDefinition.Name));
				return null;
			}

			var cmdaction = Base.BaseUIStateInstance.PluginManagerInstance.commandActionPlugins.GetPluginByName(config.CommandAction);
			if (cmdaction == null)
			{
				WpfStuff.Error(string.Format(Localization.ExtraAttributes_Error_CannotFindCA, config.CommandAction, attributeDefinition.Name));
				return null;
			}

			cmdaction.Initialize(ModuleCache.Instance.Provider, Base.BaseUIStateInstance, Base.BaseEventAggregator);

			return new CreateControl((obj, header, propName) =>
			{
				var actualHeader = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;

				// The button shows the header as its content, so the form heading is always
				// suppressed.
				return new CommandColumnFactory
				{
					Path = mSupport.GetPath(obj, propName),
					SuppressHeading = true,
					Header = actualHeader,
					Height = 24,
					CommandAction = cmdaction,
				};
			});
		}
	}

	public class CommandColumnFactory : BaseColumnFactory
	{
		/// <summary>
		/// This action is shared by every button the factory creates, and CreateControl overwrites
		/// its CommandParam each time.
		/// </summary>
		public ICommandAction CommandAction;
		public string CommandOption;

		public CommandColumnFactory() : base()
		{

		}

		public override FrameworkElement CreateControl(ItemForm form)
		{
			var button = new Button();
			button.Content = Header;

			// The button is set as CommandParam before ShouldBeVisible is asked, so visibility is
			// decided with this button in place. A later button from the same factory replaces it.
			CommandAction.CommandParam = button;

			button.Visibility = CommandAction.ShouldBeVisible() ? Visibility.Visible : Visibility.Collapsed;

			var bind = new Binding();
			bind.Mode = BindingMode.TwoWay;

			if (!string.IsNullOrEmpty(StyleName))
				button.Style = (dynamic)form.TryFindResource(StyleName);

			if (!string.IsNullOrEmpty(Path))
				bind.Path = new PropertyPath(Path);

			// The bound field value reaches the command through CommandParameter.
			button.SetBinding(Button.CommandParameterProperty, bind);

			button.Command = new DelegateCommand(CommandAction.Execute, CommandAction.CanExecute);

			if (form.ShowTooltips)
				button.ToolTip = Header;

			button.HorizontalAlignment = HorizontalAlignment.Left;
			button.VerticalAlignment = VerticalAlignment.Center;

			button.Width = Width;
			button.MaxWidth = MaxWidth;
			button.Height = Height;

			return button;
		}
	}
}
