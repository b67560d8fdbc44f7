/*
 * Widens grid columns to fit a cell value. The width only ever grows, because both helpers return
 * the larger of the computed width and the current width.
 */
using System;
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Extensions;

public static class GridColumnExtensions
{
    const int ColumPadding = 6;

    public static IGridColumn CalculateWidth(this IGridColumn column, object value)
    {
        ArgumentNullException.ThrowIfNull(column);

        if (value == null) return column;

        if (value is ISummaryAttributeValue summaryAttr)
        {
            if (summaryAttr is SummaryAttributeValueTextLinkDTO valueLink)
                column.Width = column.GetWidthByContent(valueLink.Caption);
        }
        else if (column.Name?.Equals(nameof(GridColumnName.IconItemStatus), StringComparison.OrdinalIgnoreCase) == true)
        {
            // The value must be a boxed int here, or the cast throws.
            column.Width = column.GetWidthByBits((int)value);
        }
        else if (column.Name?.Equals(nameof(GridColumnType.ITEMURI), StringComparison.OrdinalIgnoreCase) == true)
        {
            // encrypted value
            return column;
        }
        else
        {
            column.Width = column.GetWidthByContent(value.ToString());
        }

        return column;
    }

    static int GetWidthByBits(this IGridColumn column, int bits)
    {
        var width = 0;
        
        // Clears the lowest set bit on each pass, so the loop counts the set bits. For bits = 5
        // (binary 101) it counts 2.
        while (bits != 0)
        {
            width++;
            bits &= bits - 1;
        }

        // Gives each set bit 16 units plus padding; for example, 2 bits give 2 * 16 + 6 = 38.
        width = width * 16 + ColumPadding;

        return Math.Max(width, column.Width);
    }

    static int GetWidthByContent(this IGridColumn column, string content)
    {
        if (string.IsNullOrWhiteSpace(content)) return column.Width;

        // Allows 6 units per character plus 6 for padding, so "abc" gives 3 * 6 + 6 = 24. Blank
        // content keeps the current width.
        return Math.Max(content.Length * ColumPadding + ColumPadding, column.Width);
    }
}
