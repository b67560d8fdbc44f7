/*
 * Renders a MailBoxDocumentVisual's RECEIVEDDATE as a DataTemplate holding a read-only TextBox.
 * Any other value, or a missing date, gives an empty Label template. ConvertBack parses a string
 * back into a DateTime using the given culture.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using cyroRel.Forms.Controls.DocumentGrid;

namespace cyroRel.Forms.Converters;

public sealed class FullDateTimeValueConverter : IValueConverter
{
	#region Methods
	public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		// A culture is required even though the display text below uses a fixed pattern.
		if (culture == null) throw new ArgumentNullException(nameof(culture));
		if (culture.DateTimeFormat == null) throw new ArgumentNullException("culture.DateTimeFormat");

		var visual = value as MailBoxDocumentVisual;
		if (visual != null)
		{
			var dt = visual.RECEIVEDDATE;
			if (dt != null)
			{
				var dateTime = (DateTime)dt;
				// The weekday name comes from the current thread culture, not the culture
				// argument, and only its first two letters are kept. The fixed dd.MM.yyyy HH:mm
				// pattern follows, so the date text does not follow the culture.
				var dateValue = dateTime.ToString("dddd").Substring(0, 2) + " " + dateTime.ToString("dd.MM.yyyy HH:mm");

				// A read-only TextBox with no border and a transparent background looks like a
				// label but still lets the text be selected.
				FrameworkElementFactory factory = new FrameworkElementFactory(typeof(TextBox));
				factory.SetValue(TextBox.TextProperty, dateValue);
				factory.SetValue(TextBox.IsReadOnlyProperty, true);
				factory.SetValue(TextBox.BorderThicknessProperty, new Thickness(0));
				factory.SetValue(TextBox.BackgroundProperty, System.Windows.Media.Brushes.Transparent);

				DataTemplate dataTemplate = new DataTemplate() { DataType = typeof(TextBox) };
				dataTemplate.VisualTree = factory;

				return dataTemplate;
			}
			else
			{
				return GetClearDataTemplate();
			}
		}
		else
		{
			return GetClearDataTemplate();
		}
	}

	public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		if (culture == null) throw new ArgumentNullException(nameof(culture));

		if (value is string stringValue)
		{
			// DateTime.Parse throws a FormatException on text it cannot read; non-string values
			// return null instead.
			return DateTime.Parse(stringValue, culture.DateTimeFormat);
		}
		else
		{
			return null;
		}
	}
	#endregion

	#region Implementation
	private DataTemplate GetClearDataTemplate()
	{
		FrameworkElementFactory factory = new FrameworkElementFactory(typeof(Label));
		DataTemplate dataTemplate = new DataTemplate() { DataType = typeof(Label) };
		dataTemplate.VisualTree = factory;

		return dataTemplate;
	}
	#endregion
}
