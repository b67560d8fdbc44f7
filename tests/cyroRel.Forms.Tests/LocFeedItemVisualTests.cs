/*
 * Checks that LocFeedItemVisual takes its title and content texts from a list of localization
 * values, matching the ids of the default feed templates.
 */
using cyroRel.API.Service;
using cyroRel.Forms.Controls.Admin.AdminTemplatesTab;
using Nornenia.Unify.Common.SystemLocalization;

namespace cyroRel.Forms.Tests;

public class LocFeedItemVisualTests
{
    [Fact]
    public void Feed_template_shows_the_texts_stored_under_its_title_and_content_ids()
    {
        // Id -5050 appears twice, and the expected title is the value of the first entry with that
        // id.
        var locs = new List<LocalizationValue>
        {
            new() { Id = -5050, Value = "Shared: {name}" },
            new() { Id = -5052, Value = "forever" },
            new() { Id = -5050, Value = "second title" },
        };

        var item = new LocFeedItemVisual("Document Share: New (forever)",
            DefaultFeedTemplates.ShareDocumentNewTitle, DefaultFeedTemplates.ShareDocumentNewWithoutExpirationContent, new(), locs);

        Assert.Equal("Shared: {name}", item.Title);
        Assert.Equal("forever", item.Content);
        // ContentLocId is the id of the entry whose value became the content.
        Assert.Equal(-5052, item.ContentLocId);
        Assert.False(item.IsDirty);
        // For a template with no matching entry in the list, FindLocalization returns an empty
        // string rather than null.
        Assert.Equal("", LocFeedItemVisual.FindLocalization(locs, DefaultFeedTemplates.FolderNewTitle));
    }
}
