/*
 * Provides the exported editor control for the "ActivityList" extra attribute, created as a new
 * instance for each import; it fills an unset value from the definition's default and hands
 * control creation to its WPF member.
 */
using System;
using System.ComponentModel.Composition;
using cyroRel.API;
using cyroRel.API.Localization;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControl("ActivityList", "No Description")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class ActivityListEditorControl : BaseEditorControl
	{
		public override string DisplayName
		{
			get
			{
				return Localization.ExtraAttributes_ActivityList_DisplayName;
			}
		}

		/// <summary>
		/// Parses tokens only when a default exists and no value is set yet, so an existing value
		/// is never overwritten.
		/// </summary>
		public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
		{
			if (!String.IsNullOrEmpty(attributeDefinition.DefaultValue))
			{
				if (attributeDefinition.Value == null)
				{
					attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
				}
			}
		}

		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			// Yields null when WPF is null.
			return WPF?.GetFactoryControl(attributeDefinition);
		}
	}
}
