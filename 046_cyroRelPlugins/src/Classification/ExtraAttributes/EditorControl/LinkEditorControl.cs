/*
 * Registers the "Link" editor control, whose config holds one Uri string, and passes the attribute
 * to the WPF factory. Unlike the image controls, the default value goes through the base class's
 * token parsing, and the parsed result is stored as the value instead of the raw default.
 */
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Class LinkEditorControl.
    /// Implements the <see cref="BaseEditorControl" />
    /// </summary>
    /// <seealso cref="BaseEditorControl" />
    [ExportExtraAttributeEditorControl("Link", "", new[] { typeof(LinkEditorControlConfig) })]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LinkEditorControl : BaseEditorControl
    {

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public override string DisplayName
        { get { return Localization.ExtraAttributes_Link_DisplayName; } }

        // Runs only when a non-empty default exists and no value has been set.
        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value == null)
            {
                // hier ist es noch sinnvoll, hier die Tokens aufzulösen, damit der Link direkt in die Bibliothek schreibt
                attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        // Without a stored config of this type, a new one with an empty Uri is returned; it is not
        // stored on the definition.
        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition.Config is LinkEditorControlConfig linkEditorControlConfig)
            {
                return linkEditorControlConfig;
            }

            return new LinkEditorControlConfig() { Uri = string.Empty };
        }

        public class LinkEditorControlConfig : ExtraAttributeConfigBase
        {
            [DisplayName("$" + nameof(Localization.ExtraAttributes_Link_Uri_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_Link_Uri_Description))]
            public string Uri { get; set; }
        }
    }
}
