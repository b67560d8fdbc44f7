/*
 * Defines the editor whose settings are a list of named layout boxes, each with a visibility
 * expression. The nested collection and box types carry an ExpandableObjectConverter, so a
 * property grid can expand them, and their ToString overrides supply the collapsed labels.
 * GetConfig returns the definition's stored config when it has the right type, and otherwise
 * returns an empty one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControl("LayoutBoxConfig", "", new Type[] { typeof(LayoutBoxConfigEditorControlConfig) })]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class LayoutBoxConfigEditorControl : BaseEditorControl
	{
		public class LayoutBoxConfigEditorControlConfig : ExtraAttributeConfigBase
		{
			[PropertySortOrder(1)]
			[DisplayName("$ExtraAttributes_LayoutBoxConfig_Boxes_DisplayName")]
			[Description("$ExtraAttributes_LayoutBoxConfig_Boxes_Description")]
			public BoxConfigCollection Boxes { get; set; } = new BoxConfigCollection();
		}

		[TypeConverter(typeof(ExpandableObjectConverter))]
		public class BoxConfigCollection : List<BoxConfig>
		{
			/// <summary>
			/// The label shown while the list is collapsed puts the box count into a localized
			/// format string; with three boxes the count 3 fills it.
			/// </summary>
			public override string ToString()
			{
				return string.Format(Localization.ExtraAttributes_LayoutBoxConfig_Boxes_List, base.Count);
			}
		}

		[TypeConverter(typeof(ExpandableObjectConverter))]
		public class BoxConfig
		{
			/// <summary>
			/// An empty or null Name falls back to a generic localized label, so unnamed boxes
			/// still show something readable.
			/// </summary>
			public override string ToString()
			{
				if (!string.IsNullOrEmpty(Name))
				{
					return Name;
				}
				return Localization.ExtraAttributes_LayoutBoxConfig_Box_List;
			}

			[PropertySortOrder(1)]
			[DisplayName("$ExtraAttributes_LayoutBoxConfig_Box_Name_DisplayName")]
			[Description("$ExtraAttributes_LayoutBoxConfig_Box_Name_Description")]
			public string Name { get; set; } = string.Empty;


			[PropertySortOrder(2)]
			[DisplayName("$ExtraAttributes_LayoutBoxConfig_Box_IsVisible_DisplayName")]
			[Description("$ExtraAttributes_LayoutBoxConfig_Box_IsVisible_Description")]
			public ExtraAttributeDefinitionBooleanExpression IsVisibleExpression { get; set; } = new ExtraAttributeDefinitionBooleanExpression
			{
				Value = "true"
			};
		}

		public delegate bool BooleanTokenParser(string name, ExtraAttributeDefinitionBooleanExpression booleanExpression, string propertyName);

		public override string DisplayName => Localization.ExtraAttributes_LayoutBoxConfig_DisplayName;

		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			return WPF?.GetFactoryControl(attributeDefinition);
		}

		// A missing config, or one of another type, gives a fresh empty config that this method
		// does not store on the definition.
		public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
		{
			return attributeDefinition.Config as LayoutBoxConfigEditorControlConfig ?? new LayoutBoxConfigEditorControlConfig();
		}
	}
}
