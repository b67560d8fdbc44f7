/*
 * Boolean editor exported under "Boolean_Toggle", with a new instance per import. It shares the
 * checkbox's default logic and offers no extra configuration, and its WPF companion builds the
 * actual control.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Utils;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

[ExportExtraAttributeEditorControl("Boolean_Toggle")]
[PartCreationPolicy(CreationPolicy.NonShared)]
public class BooleanToggleEditorControl : BaseEditorControl
{
    public override string DisplayName => Localization.ExtraAttributes_BooleanToggle_DisplayName;
    /// <summary>
    /// Sets Value only if a default exists and Value is null. bool.TryParse accepts "true" or
    /// "false" in any case. Otherwise only the exact text "1" yields true. The default is not
    /// token-expanded here.
    /// </summary>
    public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
    {
        if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) &&
            attributeDefinition.Value is null)
        {
            if (bool.TryParse(attributeDefinition.DefaultValue, out var value))
                attributeDefinition.Value = value;
            else
                attributeDefinition.Value = attributeDefinition.DefaultValue == "1";
        }
    }
    public override object? GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        => WPF?.GetFactoryControl(attributeDefinition);


    public override ExtraAttributeConfigBase? GetConfig(ExtraAttributeDefinition attributeDefinition)
    {
        return new ExtraAttributeNOCONFIG();
    }

}
