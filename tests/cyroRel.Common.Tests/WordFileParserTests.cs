using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using cyroRel.FileParsers;

namespace cyroRel.Common.Tests;

public class WordFileParserTests
{
    [Fact]
    public void ParseDocument_reads_the_core_properties_of_a_docx()
    {
        var path = Path.Combine(Path.GetTempPath(), $"parser-{Guid.NewGuid():N}.docx");
        try
        {
            using (var doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                doc.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new Run(new Text("Hello")))));
                doc.PackageProperties.Title = "Quarterly report";
                doc.PackageProperties.Creator = "Ann Example";
            }

            var result = FileParser.ParseDocument(path);

            Assert.Equal("Quarterly report", result["File.Title"]);
            Assert.Equal("Ann Example", result["File.Creator"]);
        }
        finally
        {
            File.Delete(path);
        }
    }
}
