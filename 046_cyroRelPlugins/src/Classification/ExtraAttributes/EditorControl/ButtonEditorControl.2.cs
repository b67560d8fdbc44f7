/*
 * Button editor whose configuration holds a command action name. GetConfig keeps a stored
 * ButtonEditorControlConfig, or else builds one from FormatParam. The converter fills the property
 * editor's dropdown from the names of the registered command-action plugins. Internal accessors
 * expose the base class's static state to other types in this assembly.
 */
using System.ComponentModel.Composition;
using Nornenia.Unify.Common;
using Prism.Events;
using cyroRel.API;
using System.ComponentModel;
using System.Linq;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Provides a button editor control, where a command action is specified to execute.
    /// </summary>
    [cyroRel.API.Plugins.ExportExtraAttributeEditorControl(
        name: "Button",
        description: "",
        configTypes: new[] { typeof(ButtonEditorControlConfig) }
        )]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ButtonEditorControl : BaseEditorControl
    {
        // These return the shared static fields, so they reflect the most recent Initialize on any
        // editor instance.
        internal HierarchyItem BaseHierarchyItem => _hierarchyItem;
        internal IUIStateService BaseUIStateInstance => _uiStateInstance;
        internal IEventAggregator BaseEventAggregator => _eventAggregator;
        public override string DisplayName
        {
            get { return Localization.ExtraAttributes_Button_DisplayName; }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }
        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition.Config is ButtonEditorControlConfig cfg)
            {
                return cfg;
            }

            // The new config is returned but not assigned to attributeDefinition.Config, so each
            // call without a stored config builds a fresh one.
            cfg = new ButtonEditorControlConfig();
            if (!string.IsNullOrEmpty(attributeDefinition.FormatParam))
            {
                // FormatParam, when set, becomes the initial command action name.
                cfg.CommandAction = attributeDefinition.FormatParam;
            }

            return cfg;
        }
        public class ButtonEditorControlConfig : ExtraAttributeConfigBase
        {
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_Button_CommandAction_DisplayName")]
            [Description("$ExtraAttributes_Button_CommandAction_Description")]
            [TypeConverter(typeof(CommandActionsConverter))]
            public string CommandAction { get; set; }

        }

        public class CommandActionsConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                // Returning true makes the property editor offer a dropdown. Because
                // GetStandardValuesExclusive is not overridden, free text is still accepted.
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Reads the static UI state, so an editor must have been initialized first. Names
                // are sorted with the default string comparer.
                return new StandardValuesCollection(BaseEditorControl._uiStateInstance.PluginManagerInstance.commandActionPlugins.GetPluginNames().OrderBy(p => p).ToArray());
            }
        }
    }
}
