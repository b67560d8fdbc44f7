/*
 * Defines the horizontal radio-list editor, whose config holds only the list of choices.
 * ApplyDefaultValue fills a still-null value from the token-parsed default, ignoring defaults that
 * are only whitespace. GetConfig reuses a stored config of this type. Otherwise it builds one,
 * taking the values from FormatParam when that is non-empty.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControl("List_Radio_Horizontal", "", new Type[] { typeof(ListRadioHorizontalEditorControlConfig) })]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class ListRadioHorizontalEditorControl : BaseEditorControl
	{
		public class ListRadioHorizontalEditorControlConfig : ExtraAttributeConfigBase
		{
			[PropertySortOrder(1)]
			[DisplayName("$ExtraAttributes_ListRadioHorizontal_Values_DisplayName")]
			[Description("$ExtraAttributes_ListRadioHorizontal_Values_Description")]
			public StringValuesCollection Values { get; set; } = new StringValuesCollection();
		}

		public override string DisplayName => Localization.ExtraAttributes_ListRadioHorizontal_DisplayName;

		public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
		{
			// Whitespace is trimmed before the check, and the default is applied only while Value
			// is null.
			if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue?.Trim()) && attributeDefinition.Value == null)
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
			if (attributeDefinition.Config is ListRadioHorizontalEditorControlConfig result)
			{
				return result;
			}
			// When FormatParam is null or empty the values stay an empty collection. The new
			// config is returned without being stored on the definition.
			result = new ListRadioHorizontalEditorControlConfig();
			if (!string.IsNullOrEmpty(attributeDefinition.FormatParam))
			{
				result.Values = new StringValuesCollection(attributeDefinition.FormatParam);
			}
			return result;
		}
	}
}
