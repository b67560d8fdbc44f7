using System;
using System.Windows;
using System.Windows.Controls;
using cyroRel.Forms.Converters;
using Infragistics.Windows.DataPresenter;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.DocList;

/// <summary>
/// Static field initializers on DocList, as C# 14 static extension members: a text-only cell template whose value goes
/// through CustomFormatsConverter with the column's format, and the item-status icon column (blank label, auto width,
/// no sorting by label click, no filter, no group-by, style "IconItemStatusStyle2", never hidden), the way FTDocList
/// sets up the same columns.
/// </summary>
public static class DocListFieldInitialization
{
    extension(DocList)
    {
        public static Style InitializeField_CellValuePresenterStyleForCustomFormat(CustomFormats format)
        {
            var style = new Style(typeof(CellValuePresenter));
            var template = new ControlTemplate(typeof(CellValuePresenter));
            var textBlock = new FrameworkElementFactory(typeof(TextBlock));
            textBlock.SetValue(TextBlock.PaddingProperty, new Thickness(3, 2, 0, 2));
            textBlock.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            textBlock.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
            textBlock.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            var binding = new System.Windows.Data.Binding("Value")
            {
                RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent,
                Converter = new CustomFormatsConverter(),
                ConverterParameter = format
            };
            textBlock.SetBinding(TextBlock.TextProperty, binding);
            template.VisualTree = textBlock;
            style.Setters.Add(new Setter(Control.TemplateProperty, template));
            return style;
        }

        public static void InitializeField_SetupIconItemStatus(Field field, Func<object, object> findResource)
        {
            ArgumentNullException.ThrowIfNull(field);
            field.Label = " ";
            field.Width = FieldLength.Auto;
            field.Settings.LabelClickAction = LabelClickAction.Nothing;
            field.Settings.AllowRecordFiltering = false;
            field.Settings.AllowGroupBy = false;
            field.Settings.CellValuePresenterStyle = findResource?.Invoke("IconItemStatusStyle2") as Style;
            field.Settings.AllowHiding = AllowFieldHiding.Never;
        }
    }
}
