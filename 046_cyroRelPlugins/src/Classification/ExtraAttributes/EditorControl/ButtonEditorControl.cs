/*
 * Button editor exported as "Button" with ButtonEditorControlConfig as its configuration type. It
 * sets no default value and delegates control creation to the WPF companion. GetConfig returns the
 * definition's own ButtonEditorControlConfig when one is present, and otherwise a new one seeded
 * from FormatParam. The nested converter supplies the command action names that the CommandAction
 * property offers as choices in a property editor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Utils;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

[ExportExtraAttributeEditorControl("Button", "", typeof(ButtonEditorControlConfig))]
[PartCreationPolicy(CreationPolicy.NonShared)]
public class ButtonEditorControl : BaseEditorControl
{
    public override string DisplayName => Localization.ExtraAttributes_Button_DisplayName;
    public override object? GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        => WPF?.GetFactoryControl(attributeDefinition);

    public override ExtraAttributeConfigBase? GetConfig(ExtraAttributeDefinition attributeDefinition)
    {
        if (attributeDefinition.Config is ButtonEditorControlConfig config)
        {
            return config;
        }
        else
        {
            // The new config is returned but not stored on the definition here. A non-empty
            // FormatParam becomes its CommandAction.
            config = new ButtonEditorControlConfig();
            if (!string.IsNullOrEmpty(attributeDefinition.FormatParam))
                config.CommandAction = attributeDefinition.FormatParam;
            return config;
        }
    }
    public class ButtonEditorControlConfig : ExtraAttributeConfigBase
    {
        [PropertySortOrder(1)]
        [DisplayName("$ExtraAttributes_Button_CommandAction_DisplayName")]
        [Description("$ExtraAttributes_Button_CommandAction_Description")]
        [TypeConverter(typeof(CommandActionsConverter))]
        public string? CommandAction { get; set; }
    }

    [Obsolete("This class uses ExtraAttributesStatics.PluginManagerInstance")]
    public class CommandActionsConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext? context) => true;
        /// <summary>
        /// Offers the command action plugin names from the static plugin manager, sorted. The list
        /// is empty when that manager is not set.
        /// </summary>
        public override StandardValuesCollection? GetStandardValues(ITypeDescriptorContext? context)
        {
            var values = ExtraAttributesStatics.PluginManagerInstance?.commandActionPlugins.GetPluginNames().OrderBy(p => p).Select(p => p).ToArray()
                ?? Array.Empty<string>();
            return new StandardValuesCollection(values);
        }
    }

}
