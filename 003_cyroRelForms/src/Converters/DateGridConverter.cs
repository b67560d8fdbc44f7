/*
 * Turns a HierarchyDocumentVisual and a field name, passed as the converter parameter, into a WPF
 * DataTemplate whose Label shows that field's date. The date is formatted with the visual's
 * per-field format setting and the binding culture. Convert checks the inputs, parses the
 * parameter into a DocumentField and looks up its setting. It then takes the date either from the
 * visual itself (modified or creation date) or from one of the document's extra fields 1600 to
 * 1609. Any failed check or other field gives the empty Label template from GetClearDataTemplate,
 * so the cell renders blank instead of throwing.
 */
using Nornenia.Unify.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace cyroRel.Forms.Converters;

/// <summary>
/// Converter to correct customize for different customers date representation
/// </summary>
public class DateGridConverter : IValueConverter
{
	#region Methods
	/// <summary>
	/// Returns a DataTemplate, not text, so it suits template-typed bindings; the parameter must be
	/// a DocumentField name such as "ModifiedDate".
	/// </summary>
	public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		if (value == null || parameter == null)
		{
			return GetClearDataTemplate();
		}

		var visual = value as HierarchyDocumentVisual;
		var p = parameter as string;

		if (visual == null || string.IsNullOrWhiteSpace(p) || visual.ElementFormat is null
			|| visual.ElementFormat.DocumentFieldViewSettings is null)
		{
			return GetClearDataTemplate();
		}

		// The name match is case-sensitive, so "modifieddate" fails here and the cell is cleared.
		if (!Enum.TryParse(p, out DocumentField field))
		{
			return GetClearDataTemplate();
		}

		DocumentFieldViewSettings setting = visual.ElementFormat.GetSetting(field);
		if (setting == null)
		{
			return GetClearDataTemplate();
		}

		// Both local functions capture setting and culture, so every branch formats with the same
		// field format and culture.
		string FormatExtraField(DateTimeExtraField extraField)
		{
			return Nornenia.Unify.Common.CustomFormatsExtensions.FormattedValue(setting
				.Format, extraField.Value, true, culture);
		}

		string FormatDate(object dateValue)
		{
			return Nornenia.Unify.Common.CustomFormatsExtensions.FormattedValue(setting
				.Format, dateValue, true, culture);
		}

		// Stays empty when an extra field is missing, is not a DateTimeExtraField, or has no
		// value; those cases still go through the normal template path below and show an empty
		// Label.
		string printValue = string.Empty;
		if (field == DocumentField.ModifiedDate)
		{
			printValue = FormatDate(visual.ModifiedDate);
		}
		else if (field == DocumentField.CreationDate)
		{
			printValue = FormatDate(visual.CreationDate);
		}
		else if (field == DocumentField.Field1600)
		{
			// The as-cast yields null when the stored extra field has another type, which leaves
			// printValue empty.
			var df = visual.HierarchyDocument.GetExtraField(DocumentField.Field1600) as DateTimeExtraField;
			if (df != null)
			{
				if (df.Value.HasValue)
				{
					printValue = FormatExtraField(df);
				}
			}
		}
		else if (field == DocumentField.Field1601)
		{
			var df = visual.HierarchyDocument.GetExtraField(DocumentField.Field1601) as DateTimeExtraField;
			if (df != null)
			{
				if (df.Value.HasValue)
				{
					printValue = FormatExtraField(df);
				}
			}
		}
		else if (field == DocumentField.Field1602)
		{
			var df = visual.HierarchyDocument.GetExtraField(DocumentField.Field1602) as DateTimeExtraField;
			if (df != null)
			{
				if (df.Value.HasValue)
				{
					printValue = FormatExtraField(df);
				}
			}
		}
		else if (field == DocumentField.Field1603)
		{
			var df = visual.HierarchyDocument.GetExtraField(DocumentField.Field1603) as DateTimeExtraField;
			if (df != null)
			{
				if (df.Value.HasValue)
				{
					printValue = FormatExtraField(df);
				}
			}
		}
		else if (field == DocumentField.Field1604)
		{
			var df = visual.HierarchyDocument.GetExtraField(DocumentField.Field1604) as DateTimeExtraField;
			if (df != null)
			{
				if (df.Value.HasValue)
				{
					printValue = FormatExtraField(df);
				}
			}
		}
		else if (field == DocumentField.Field1605)
		{
			var df = visual.HierarchyDocument.GetExtraField(DocumentField.Field1605) as DateTimeExtraField;
			if (df != null)
			{
				if (df.Value.HasValue)
				{
					printValue = FormatExtraField(df);
				}
			}
		}
		else if (field == DocumentField.Field1606)
		{
			var df = visual.HierarchyDocument.GetExtraField(DocumentField.Field1606) as DateTimeExtraField;
			if (df != null)
			{
				if (df.Value.HasValue)
				{
					printValue = FormatExtraField(df);
				}
			}
		}
		else if (field == DocumentField.Field1607)
		{
			var df = visual.HierarchyDocument.GetExtraField(DocumentField.Field1607) as DateTimeExtraField;
			if (df != null)
			{
				if (df.Value.HasValue)
				{
					printValue = FormatExtraField(df);
				}
			}
		}
		else if (field == DocumentField.Field1608)
		{
			var df = visual.HierarchyDocument.GetExtraField(DocumentField.Field1608) as DateTimeExtraField;
			if (df != null)
			{
				if (df.Value.HasValue)
				{
					printValue = FormatExtraField(df);
				}
			}
		}
		else if (field == DocumentField.Field1609)
		{
			var df = visual.HierarchyDocument.GetExtraField(DocumentField.Field1609) as DateTimeExtraField;
			if (df != null)
			{
				if (df.Value.HasValue)
				{
					printValue = FormatExtraField(df);
				}
			}
		}
		else
		{
			// Fields that have a setting but are not one of the handled date fields get the empty
			// template.
			return GetClearDataTemplate();
		}

		// The template is built in code, with the formatted text fixed as Label content at
		// conversion time.
		DataTemplate dataTemplate = new DataTemplate() { DataType = typeof(Label) };
		FrameworkElementFactory factory = new FrameworkElementFactory(typeof(Label));
		factory.SetValue(Label.ContentProperty, printValue);
		// Zero padding removes the Label's default inner spacing inside the cell.
		factory.SetValue(Label.PaddingProperty, new Thickness(0));
		dataTemplate.VisualTree = factory;

		return dataTemplate;
	}

	/// <summary>
	/// Conversion is one-way; this throws, so bindings using the converter must not write back.
	/// </summary>
	public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		throw new NotImplementedException();
	}
	#endregion

	#region Implementation
	/// <summary>
	/// Returns a fresh template per call whose Label has no content.
	/// </summary>
	private DataTemplate GetClearDataTemplate()
	{
		DataTemplate dataTemplate = new DataTemplate() { DataType = typeof(Label) };
		FrameworkElementFactory factory = new FrameworkElementFactory(typeof(Label));
		dataTemplate.VisualTree = factory;

		return dataTemplate;
	}
	#endregion
}
