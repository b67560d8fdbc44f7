/*
 * Defines the extra-attribute editor for a link, whose only setting is a URI. When the attribute
 * has no value, ApplyDefaultValue fills it from the default after running the default through the
 * base class's token parsing. GetConfig reuses a stored link config or returns a new one whose Uri
 * is an empty string rather than null.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControl("Link", "", new Type[] { typeof(LinkEditorControlConfig) })]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class LinkEditorControl : BaseEditorControl
	{
		public class LinkEditorControlConfig : ExtraAttributeConfigBase
		{
			[DisplayName("$ExtraAttributes_Link_Uri_DisplayName")]
			[Description("$ExtraAttributes_Link_Uri_Description")]
			public string Uri { get; set; }
		}

		public override string DisplayName => Localization.ExtraAttributes_Link_DisplayName;

		// Runs only if the default is not empty and the value is still null, so a value that is
		// already set is never overwritten.
		public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
		{
			if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value == null)
			{
				attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
			}
		}

		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			return WPF?.GetFactoryControl(attributeDefinition);
		}

		public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
		{
			if (attributeDefinition.Config is LinkEditorControlConfig result)
			{
				return result;
			}
			// Uri starts as an empty string, so code that reads the fallback config gets text and
			// not null.
			return new LinkEditorControlConfig
			{
				Uri = string.Empty
			};
		}
	}
}
