/*
 * Registers a WPF editor for the activity-list extra attribute that shows the field's value as a
 * read-only text box column, which stretches with no maximum width.
 */
using Curion.WPF.Controls.Form;
using Curion.WPF.Controls;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControlWpf(typeof(ActivityListEditorControl))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class ActivityListEditorControlWPF : BaseEditorControlWpf
	{
		public ActivityListEditorControlWPF() {}

		/// <summary>
		/// Returns a delegate that the form calls for each field. When the definition has no
		/// header, the header comes from mSupport.CamelToName of the property header. A heading
		/// that is empty or only whitespace is suppressed, so a header of "  " shows no label.
		/// </summary>
		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition) => new CreateControl((obj, header, propName) =>
		{
			var actualHeader = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;

			return new TextBoxColumnFactory
			{
				Path = mSupport.GetPath(obj, propName),
				SuppressHeading = string.IsNullOrEmpty(actualHeader.Trim()),
				IsRequired = false,
				IsReadonly = true,
				Stretch = true,
				MaxWidth = double.NaN,
				Header = actualHeader,
				Height = 0
			};
		});
	}
}
