/*
 * An editor control plugin for "WebContent" attributes, whose settings are a height, a URI, and
 * toolbar and border switches. GetConfig supplies the stored config or defaults, and GetUri passes
 * the configured URI through ParseTokens for the attribute being shown.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("WebContent", "", typeof(WebContentEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class WebContentEditorControl : BaseEditorControl
    {
        public override string DisplayName
        {
            get { return Localization.ExtraAttributes_WebContent_DisplayName; }
        }

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // Only a null value is replaced, and only when a default text exists.
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value == null)
            {
                attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        internal string GetUri(ExtraAttributeDefinition attributeDefinition, WebContentEditorControlConfig config)
        {
            // A null config passes a null URI, and the context message naming the attribute is
            // built only if ParseTokens invokes the delegate.
            return ParseTokens(config?.Uri, () => $"GetFactoryControl for URI of AttributeDefinition '{attributeDefinition.Name}'");
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            WebContentEditorControlConfig config = attributeDefinition.Config as WebContentEditorControlConfig;
            // Without a stored config of this type the defaults apply: empty URI, height -1, and
            // toolbar and border shown.
            return config ?? new WebContentEditorControlConfig() { Uri = string.Empty };
        }

        public class WebContentEditorControlConfig : ExtraAttributeConfigBase
        {
            [DisplayName("$ExtraAttributes_WebContent_Height_DisplayName")]
            [Description("$ExtraAttributes_WebContent_Height_Description")]
            public int Height { get; set; } = -1;

            /// <summary>
            /// Read through ParseTokens in GetUri before use.
            /// </summary>
            [DisplayName("$ExtraAttributes_WebContent_Uri_DisplayName")]
            [Description("$ExtraAttributes_WebContent_Uri_Description")]
            public string Uri { get; set; } = string.Empty;

            [DisplayName("$ExtraAttributes_WebContent_ShowToolbar_DisplayName")]
            [Description("$ExtraAttributes_WebContent_ShowToolbar_Description")]
            public bool ShowToolbar { get; set; } = true;
            
            [DisplayName("$ExtraAttributes_WebContent_ShowBorder_DisplayName")]
            [Description("$ExtraAttributes_WebContent_ShowBorder_Description")]
            public bool ShowBorder { get; set; } = true;
        }
    }
}
