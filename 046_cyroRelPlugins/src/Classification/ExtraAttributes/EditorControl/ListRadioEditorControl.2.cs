/*
 * Defines a radio-button list editor whose config holds the choices and a layout orientation.
 * ApplyDefaultValue fills an empty value from the token-parsed default. GetConfig reuses a stored
 * radio config or returns a fresh one. Unlike the horizontal and vertical variants, that fresh
 * config is not seeded from FormatParam.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControl("List_Radio", "", new Type[] { typeof(ListRadioEditorControlConfig) })]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class ListRadioEditorControl : BaseEditorControl
	{
		// Horizontal is the first member, so a config that never sets Orientation lays out
		// horizontally.
		public enum Orientation
		{
			Horizontal,
			Vertical
		}

		public class ListRadioEditorControlConfig : ExtraAttributeConfigBase
		{
			[PropertySortOrder(2)]
			[DisplayName("$ExtraAttributes_ListRadio_Orientation_DisplayName")]
			[Description("$ExtraAttributes_ListRadio_Orientation_Description")]
			public Orientation Orientation { get; set; }

			[PropertySortOrder(1)]
			[DisplayName("$ExtraAttributes_ListRadio_Values_DisplayName")]
			[Description("$ExtraAttributes_ListRadio_Values_Description")]
			public StringValuesCollection Values { get; set; } = new StringValuesCollection();
		}

		public override string DisplayName => Localization.ExtraAttributes_ListRadio_DisplayName;

		// Trimming first means a default made only of whitespace leaves the value null.
		public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
		{
			if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue?.Trim()) && attributeDefinition.Value == null)
			{
				attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
			}
		}

		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			return WPF?.GetFactoryControl(attributeDefinition);
		}

		// When the definition has no config of this type, the result has empty values and
		// horizontal orientation, and it is not stored back on the definition.
		public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
		{
			if (attributeDefinition.Config is ListRadioEditorControlConfig result)
			{
				return result;
			}
			return new ListRadioEditorControlConfig();
		}
	}
}
