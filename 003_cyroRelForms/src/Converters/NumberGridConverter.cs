/*
 * Turns a HierarchyDocumentVisual and a field-name parameter into a DataTemplate that shows one of
 * the document's numbered extra fields as a Label. Convert checks the inputs and parses the name
 * into a DocumentField. It looks up that field's view setting and formats the stored number with
 * it. Any check that fails returns GetClearDataTemplate instead of throwing. ConvertBack throws,
 * so bindings using this converter can only run from source to target.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Converters;

public class NumberGridConverter : IValueConverter
{
    /// <summary>
    /// The template's content is captured at conversion time, so a changed field value shows only
    /// after the binding converts again.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null || parameter == null) {
            return GetClearDataTemplate();
        }

        // The parameter must be a non-blank string and the document must carry view settings,
        // because GetSetting below is called on them.
        if (value is not HierarchyDocumentVisual document || parameter is not string documentFieldName || string.IsNullOrWhiteSpace(documentFieldName) || document.ElementFormat == null || document.ElementFormat.DocumentFieldViewSettings == null) {
            return GetClearDataTemplate();
        }

        // This overload is case-sensitive, so "number1" fails. A numeric string such as "3" parses
        // even if no member has that value; such a value reaches the default case and also yields
        // a clear template.
        if (!Enum.TryParse(documentFieldName, out DocumentField documentField)) {
            return GetClearDataTemplate();
        }

        // A field with no view setting shows nothing, even if the document holds a value for it.
        DocumentFieldViewSettings? setting = document.ElementFormat.GetSetting(documentField);
        if (setting == null) {
            return GetClearDataTemplate();
        }
        // Starts empty so that a missing field, or one that is not a NumberExtraField, still
        // produces a zero-padding Label with empty content rather than the clear template.
        string? valueString = string.Empty;
        switch (documentField) {
            case DocumentField.Number1:
                if (document.HierarchyDocument.GetExtraField(DocumentField.Number1) is NumberExtraField number1) {
                    // Each case repeats this lookup for its own field, and all fifteen format with
                    // the same setting and flag. A new NumberN member needs its own case here, or
                    // it falls to default.
                    valueString = setting.Format.FormattedValue(number1.Value, true, culture);
                }
                break;
            case DocumentField.Number2:
                if (document.HierarchyDocument.GetExtraField(DocumentField.Number2) is NumberExtraField number2) {
                    valueString = setting.Format.FormattedValue(number2.Value, true, culture);
                }
                break;
            case DocumentField.Number3:
                if (document.HierarchyDocument.GetExtraField(DocumentField.Number3) is NumberExtraField number3) {
                    valueString = setting.Format.FormattedValue(number3.Value, true, culture);
                }
                break;
            case DocumentField.Number4:
                if (document.HierarchyDocument.GetExtraField(DocumentField.Number4) is NumberExtraField number4) {
                    valueString = setting.Format.FormattedValue(number4.Value, true, culture);
                }
                break;
            case DocumentField.Number5:
                if (document.HierarchyDocument.GetExtraField(DocumentField.Number5) is NumberExtraField number5) {
                    valueString = setting.Format.FormattedValue(number5.Value, true, culture);
                }
                break;
            case DocumentField.Number6:
                if (document.HierarchyDocument.GetExtraField(DocumentField.Number6) is NumberExtraField number6) {
                    valueString = setting.Format.FormattedValue(number6.Value, true, culture);
                }
                break;
            case DocumentField.Number7:
                if (document.HierarchyDocument.GetExtraField(DocumentField.Number7) is NumberExtraField number7) {
                    valueString = setting.Format.FormattedValue(number7.Value, true, culture);
                }
                break;
            case DocumentField.Number8:
                if (document.HierarchyDocument.GetExtraField(DocumentField.Number8) is NumberExtraField number8) {
                    valueString = setting.Format.FormattedValue(number8.Value, true, culture);
                }
                break;
            case DocumentField.Number9:
                if (document.HierarchyDocument.GetExtraField(DocumentField.Number9) is NumberExtraField number9) {
                    valueString = setting.Format.FormattedValue(number9.Value, true, culture);
                }
                break;
            case DocumentField.Number10:
                if (document.HierarchyDocument.GetExtraField(DocumentField.Number10) is NumberExtraField number10) {
                    valueString = setting.Format.FormattedValue(number10.Value, true, culture);
                }
                break;
            case DocumentField.Number11:
                if (document.HierarchyDocument.GetExtraField(DocumentField.Number11) is NumberExtraField number11) {
                    valueString = setting.Format.FormattedValue(number11.Value, true, culture);
                }
                break;
            case DocumentField.Number12:
                if (document.HierarchyDocument.GetExtraField(DocumentField.Number12) is NumberExtraField number12) {
                    valueString = setting.Format.FormattedValue(number12.Value, true, culture);
                }
                break;
            case DocumentField.Number13:
                if (document.HierarchyDocument.GetExtraField(DocumentField.Number13) is NumberExtraField number13) {
                    valueString = setting.Format.FormattedValue(number13.Value, true, culture);
                }
                break;
            case DocumentField.Number14:
                if (document.HierarchyDocument.GetExtraField(DocumentField.Number14) is NumberExtraField number14) {
                    valueString = setting.Format.FormattedValue(number14.Value, true, culture);
                }
                break;
            case DocumentField.Number15:
                if (document.HierarchyDocument.GetExtraField(DocumentField.Number15) is NumberExtraField number15) {
                    valueString = setting.Format.FormattedValue(number15.Value, true, culture);
                }
                break;
            // Any other DocumentField has no number to format, so it gets the clear template.
            default:
                return GetClearDataTemplate();
        }
        // FrameworkElementFactory builds the Label's visual tree. Each Label stamped from this
        // template gets the content and zero padding set below.
        DataTemplate template = new ();
        template.DataType = typeof(Label);
        FrameworkElementFactory factory = new (typeof(Label));
        factory.SetValue(ContentControl.ContentProperty, valueString);
        factory.SetValue(ContentControl.PaddingProperty, new Thickness(0));
        template.VisualTree = factory;
        return template;
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// A new empty Label template for every call; its padding keeps the Label default rather than
    /// the zero set in Convert.
    /// </summary>
    private DataTemplate GetClearDataTemplate()
    {
        DataTemplate template = new ();
        template.DataType = typeof (Label);
        FrameworkElementFactory factory = new (typeof (Label));
        template.VisualTree = factory;
        return template;
    }
}
