/*
 * Defines a combo-box list editor whose choices, multi-select flag and contains-matching flag live
 * in its config. ApplyDefaultValue asks GetConfig for the settings and uses IsMultiple to choose
 * between list token parsing and single-value token parsing for the default. GetConfig returns the
 * stored config when it has the right type; otherwise it builds one and seeds its values from the
 * definition's FormatParam.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Nornenia.Unify.Common;
using cyroRel.API.Plugins;
namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControl("List_Combo", "", new Type[] { typeof(ListComboEditorControlConfig) })]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class ListComboEditorControl : BaseEditorControl
	{
		public class ListComboEditorControlConfig : ExtraAttributeConfigBase, IExtraAttributeIsMultiple
		{
			[PropertySortOrder(2)]
			[DisplayName("$ExtraAttributes_ListCombo_IsMultiple_DisplayName")]
			[Description("$ExtraAttributes_ListCombo_IsMultiple_Description")]
			public bool IsMultiple { get; set; }

			[PropertySortOrder(3)]
			[DisplayName("$ExtraAttributes_ListCombo_UseContains_DisplayName")]
			[Description("$ExtraAttributes_ListCombo_UseContains_Description")]
			public bool UseContains { get; set; }

			/// <summary>
			/// Sort order 1 puts the values first in the grid, above IsMultiple and UseContains.
			/// </summary>
			[PropertySortOrder(1)]
			[DisplayName("$ExtraAttributes_ListCombo_Values_DisplayName")]
			[Description("$ExtraAttributes_ListCombo_Values_Description")]
			public StringValuesCollection Values { get; set; } = new StringValuesCollection();
		}

		public override string DisplayName => Localization.ExtraAttributes_ListCombo_DisplayName;

		public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
		{
			// The default is trimmed before the emptiness check, so a default made only of spaces
			// counts as none. A value that is already set is never replaced.
			if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue?.Trim()) && attributeDefinition.Value == null)
			{
				// A config built here from FormatParam has IsMultiple false, so such a definition
				// always takes the single-value branch.
				if ((GetConfig(attributeDefinition) as ListComboEditorControlConfig)?.IsMultiple == true)
				{
					attributeDefinition.Value = ApplyDefaultValue_ParseTokensList(attributeDefinition);
				}
				else
				{
					attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
				}
			}
		}

		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			return WPF?.GetFactoryControl(attributeDefinition);
		}

		public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
		{
			if (attributeDefinition.Config is ListComboEditorControlConfig result)
			{
				return result;
			}
			// The new config is only returned, not stored on the definition. Its values come from
			// FormatParam when that is non-empty, and otherwise stay as an empty collection.
			result = new ListComboEditorControlConfig();
			if (!string.IsNullOrEmpty(attributeDefinition.FormatParam))
			{
				result.Values = new StringValuesCollection(attributeDefinition.FormatParam);
			}
			return result;
		}
	}
}
