using System.Reflection;
using cyroRel.API;
using cyroRel.Forms.Controls.FullTextResult;
using cyroRel.Forms.Services;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Tests;

// A search hit's extra field shows a file size with the file-size format and any other document field, a date among
// them, with the field's own format.
public class SearchResultItemExtraFieldViewModelTests
{
    private static string Formatted(DocumentField field, CustomFormats format, object value)
    {
        HierarchyProviderService.Instance.HierarchyProvider = DispatchProxy.Create<IHierarchyProvider, DocumentPasteAsLinkTests.RecordingContext>();
        return new SearchResultItemExtraFieldViewModel(new SearchResultItemExtraField { DocumentField = field, Format = format, Value = value }).FormattedValue;
    }

    [Fact]
    public void A_file_size_is_shown_as_a_file_size_and_a_date_in_its_own_format()
    {
        var date = new DateTime(2024, 5, 17, 13, 45, 0);
        Assert.Equal(CustomFormats.System_Number_FileSize.FormattedValue(2048L, false), Formatted(DocumentField.FileSize, CustomFormats.Number_IntegerNumber, 2048L));
        Assert.Equal(CustomFormats.Date_Date.FormattedValue(date, false), Formatted(DocumentField.Date, CustomFormats.Date_Date, date));
    }
}
