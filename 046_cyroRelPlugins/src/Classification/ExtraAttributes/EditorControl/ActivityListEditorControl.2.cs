/*
 * Supplies the editor control for the ActivityList extra attribute, registered under that key. It
 * fills an unset value from the definition's default text through token parsing. Building the
 * visible control is handed to the WPF layer, so the result is null whenever that layer is absent.
 */
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControl("ActivityList", "No Description")]
	[PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)] // Different model for every control needed
	public class ActivityListEditorControl : BaseEditorControl
	{
		public override string DisplayName => Localization.ExtraAttributes_ActivityList_DisplayName;

		public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
		{
			// The default is applied only when default text exists and no value is set yet, so an
			// existing value is never overwritten.
			if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue)
			    && attributeDefinition.Value == null) {
				attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
			}
		}

		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			return WPF?.GetFactoryControl(attributeDefinition);
		}
	}
}
