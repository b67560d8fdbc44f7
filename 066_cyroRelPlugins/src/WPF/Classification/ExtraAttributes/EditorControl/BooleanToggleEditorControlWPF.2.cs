/*
 * Supplies a WPF editor that shows boolean extra attributes as a 20 by 20 toggle column, with
 * header, required and read-only settings taken from the attribute definition.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControlWpf(typeof(BooleanToggleEditorControl))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class BooleanToggleEditorControlWPF : BaseEditorControlWpf
	{
		BooleanToggleEditorControl Base => base.Base as BooleanToggleEditorControl;

		/// <summary>
		/// When the definition has no header, the header falls back to mSupport.CamelToName of the
		/// property header. A header made only of whitespace counts as empty and suppresses the
		/// heading.
		/// </summary>
		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition) => new CreateControl((obj, header, propName) =>
		{
			var actualHeader = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;

			return new BooleanToggleColumnFactory
			{
				Path = mSupport.GetPath(obj, propName),
				SuppressHeading = string.IsNullOrEmpty(actualHeader.Trim()),
				Height = 20,
				Width = 20,
				Header = actualHeader,
				IsRequired = IsRequired(attributeDefinition),
				IsReadonly = IsReadonly(attributeDefinition),
			};
		});
	}
}
