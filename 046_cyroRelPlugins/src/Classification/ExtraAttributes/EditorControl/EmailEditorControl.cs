/*
 * Email editor exported as "Email" with a new instance per import. Its default is token-expanded
 * text, the WPF companion builds the control, and it has no extra configuration.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Utils;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

[ExportExtraAttributeEditorControl("Email")]
[PartCreationPolicy(CreationPolicy.NonShared)]
public class EmailEditorControl : BaseEditorControl
{
    public override string DisplayName => Localization.ExtraAttributes_Email_DisplayName;
    /// <summary>
    /// Value receives whatever ParseTokens returns for the default. That includes DataTable
    /// evaluation unless the text starts with a URI scheme, or the raw tokenizer output when that
    /// evaluation throws one of the two exceptions ParseTokens catches.
    /// </summary>
    public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
    {
        if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value is null)
        {
            attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
        }
    }
    public override object? GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        => WPF?.GetFactoryControl(attributeDefinition);

    public override ExtraAttributeConfigBase? GetConfig(ExtraAttributeDefinition attributeDefinition)
    {
        return new ExtraAttributeNOCONFIG();
    }
}
