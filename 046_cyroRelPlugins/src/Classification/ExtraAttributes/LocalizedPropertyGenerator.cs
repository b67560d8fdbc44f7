/*
 * Localizes property-grid labels. It lets the base type descriptor generator build the property
 * items, then replaces each display name and description that LocalizerExtension marks as needing
 * localization with its lookup in Localization's resources.
 */
using Infragistics.Controls.Editors;
using System.Collections.Generic;
using System.Resources;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using System.ComponentModel;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
	public class LocalizedPropertyGenerator : TypeDescriptorPropertyGenerator
	{
		public override List<PropertyGridPropertyItem> GenerateProperties(object forObject, PropertyGenerationOptions generationOptions, PropertyGridPropertyItem forPropertyItem)
		{
			ResourceManager resManager = Localization.ResourceManager;
			var result = base.GenerateProperties(forObject, generationOptions, forPropertyItem);
			foreach (var property in result)
			{
				if (LocalizerExtension.NeedsLocalization(property.DisplayName))
				{
					// A null result means no translation was found, so the original text stays in
					// place.
					var newName = LocalizerExtension.TryLocalize(property.DisplayName, resManager);
					if (newName != null)
						property.DisplayName = newName;
				}
				if (LocalizerExtension.NeedsLocalization(property.Description))
				{
					var newName = LocalizerExtension.TryLocalize(property.Description, resManager);
					if (newName != null)
						property.Description = newName;
				}
			}
			return result;
		}
	}
}
