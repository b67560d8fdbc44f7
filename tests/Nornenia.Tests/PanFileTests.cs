using System.Drawing;
using Nornenia.Archive.Annotation;

namespace Nornenia.Tests;

public class PanFileTests
{
    [Fact]
    public void Annotations_written_to_a_pan_file_read_back_in_order_without_deleted_items()
    {
        var note = new PdiNote { Text = "Prüfen bitte", Rect = new Rectangle(10, 20, 300, 40), Start = new Point(1, 2), End = new Point(3, 4), Creator = "anna", CreationDate = new DateTime(2024, 5, 17), PageNumber = 2 };
        var deleted = new PdiNote { Text = "gone", Action = PdItem.AnnotationActionFlag.Deleted };
        var line = new PdiLine { Start = new Point(5, 6), End = new Point(70, 80), PenColor = Color.FromArgb(255, 10, 20, 30) };
        var ms = new MemoryStream();
        new PanFile(new AnnotationList(new PdItem[] { note, deleted, line })).Save(ms);

        var read = new PanFile(ms).Annos.Annotations;

        Assert.Equal(2, read.Count);
        var n = Assert.IsType<PdiNote>(read[0]);
        Assert.Equal("Prüfen bitte", n.Text);
        Assert.Equal(new Rectangle(10, 20, 300, 40), n.Rect);
        Assert.Equal(new DateTime(2024, 5, 17), n.CreationDate);
        Assert.Equal("anna", n.Creator);
        Assert.Equal(2, n.PageNumber);
        Assert.Equal("1", n.StreamName);
        var l = Assert.IsType<PdiLine>(read[1]);
        Assert.Equal(new Point(70, 80), l.End);
        Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), l.PenColor.ToArgb());
    }

    [Fact]
    public void Note_dates_saved_under_a_thai_culture_read_back_unchanged()
    {
        var saved = System.Globalization.CultureInfo.CurrentCulture;
        var ms = new MemoryStream();
        try
        {
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            var note = new PdiNote { Text = "x", CreationDate = new DateTime(2024, 5, 17), ModifyDate = new DateTime(2024, 6, 1) };
            new PanFile(new AnnotationList(new PdItem[] { note })).Save(ms);
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = saved;
        }

        var n = Assert.IsType<PdiNote>(Assert.Single(new PanFile(ms).Annos.Annotations));
        Assert.Equal(new DateTime(2024, 5, 17), n.CreationDate);
        Assert.Equal(new DateTime(2024, 6, 1), n.ModifyDate);
    }
}
