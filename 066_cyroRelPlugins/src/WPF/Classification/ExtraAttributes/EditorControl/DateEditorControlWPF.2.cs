/*
 * Supplies a WPF date editor for extra attributes. It converts the configured date-time format
 * with DateEditorControl.ToXamDateTimeEditorFormatString and passes it to an igDateColumnFactory
 * for each field, together with the header, required, read-only and validation-rule settings.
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
	[ExportExtraAttributeEditorControlWpf(typeof(DateEditorControl))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class DateEditorControlWPF : BaseEditorControlWpf
	{
		DateEditorControl Base => base.Base as DateEditorControl;

		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			// The config may be null, and the ?. in the initializer then passes a null format to
			// the conversion instead of throwing.
			var config = Base.GetConfig(attributeDefinition) as DateEditorControl.DateEditorControlConfig;

			return new CreateControl((obj, header, propName) =>
			{
				// When the definition has no header, the header comes from the property header
				// through mSupport.CamelToName. A header made only of whitespace suppresses the
				// heading.
				var actualHeader = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;

				return new igDateColumnFactory
				{
					Path = mSupport.GetPath(obj, propName),
					SuppressHeading = string.IsNullOrEmpty(actualHeader.Trim()),
					Header = actualHeader,
					Format = DateEditorControl.ToXamDateTimeEditorFormatString(config?.DateTimeFormat),
					Height = 24,
					IsRequired = IsRequired(attributeDefinition),
					IsReadonly = IsReadonly(attributeDefinition),
					ValidationRule = attributeDefinition.ValidationRule,
					ValidationRuleParam = attributeDefinition.ValidationRuleParam
				};
			});
		}
	}
}
