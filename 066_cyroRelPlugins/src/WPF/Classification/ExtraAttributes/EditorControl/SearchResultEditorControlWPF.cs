/*
 * Builds a read-only text column for a search-result extra attribute. The CreateControl callback
 * from GetFactoryControl builds a plain TextBoxColumnFactory bound to the property's path. It uses
 * the same header rules as the other editors.
 */
using System.ComponentModel.Composition;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControlWpf(typeof(SearchResultEditorControl))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class SearchResultEditorControlWPF : BaseEditorControlWpf
	{
		SearchResultEditorControl Base => (SearchResultEditorControl)base.Base;
		
		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			CreateControl cnt = new CreateControl((obj, header, propName) =>
			{
				string headerValue = !string.IsNullOrEmpty(attributeDefinition.Header) ? attributeDefinition.Header ?? string.Empty : mSupport.CamelToName(header);

				// Unlike the other editors, this reads no config and ignores the definition's
				// required and read-only settings: the column is always read-only and never
				// required.
				return new TextBoxColumnFactory()
				{
					Path = mSupport.GetPath(obj, propName),
					SuppressHeading = string.IsNullOrEmpty(headerValue.Trim()),
					IsRequired = false,
					IsReadonly = true,
					Stretch = true,
					MaxWidth = double.NaN,
					Header = headerValue,
					Height = 0
				};
			});
			return cnt;
		}
	}
}
