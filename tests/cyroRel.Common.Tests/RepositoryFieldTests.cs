using System.Data;
using HierarchyCommon;
using Nornenia.DB;

namespace cyroRel.Common.Tests;

public class RepositoryFieldTests
{
    [Fact]
    public void A_text_field_describes_its_column_with_its_length()
    {
        var field = new RepositoryField { ColumnName = "TITLE", Type = "VARCHAR", DbType = DbType.AnsiString, DataLength = 200, Nullable = true };

        var column = field.ToColumnInfo(isMSSQL: true);

        Assert.Equal((LenType.len, 200), (column.LenType, column.Len1));
    }
}
