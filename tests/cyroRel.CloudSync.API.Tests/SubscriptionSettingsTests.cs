/*
 * Checks that SubscriptionSettings keeps its exclude pattern through System.Text.Json. The default
 * pattern matches a name like ~WRL0001.TMP but not report.docx, an empty pattern gives no regex,
 * and a custom one survives. It also checks that GenerateExtraFields lets entries passed in
 * override the generated ones.
 */
using System.Text.Json;
using cyroRel.CloudSync.API;
using cyroRel.CloudSync.API.O365;

namespace cyroRel.CloudSync.API.Tests;

public class SubscriptionSettingsTests
{
    private static SubscriptionSettings RoundTrip(SubscriptionSettings s)
        => JsonSerializer.Deserialize<SubscriptionSettings>(JsonSerializer.Serialize(s));

    [Fact]
    public void Excludes_round_trips_default_none_and_custom_through_json()
    {
        var byDefault = RoundTrip(new SubscriptionSettings());
        Assert.Matches(byDefault.ExcludeRegex, "~WRL0001.TMP");
        Assert.DoesNotMatch(byDefault.ExcludeRegex, "report.docx");

        Assert.Null(RoundTrip(new SubscriptionSettings { Excludes = "" }).ExcludeRegex);

        var custom = RoundTrip(new SubscriptionSettings { Excludes = @"\.bak$" });
        Assert.Equal(@"\.bak$", custom.Excludes);
        // The pattern is written in lower case yet matches a.BAK, so ExcludeRegex is built
        // case-insensitive.
        Assert.Matches(custom.ExcludeRegex, "a.BAK");
    }

    [Fact]
    public void GenerateExtraFields_lets_extra_entries_win()
    {
        var fields = ExtraFields.GenerateExtraFields(new() { [ExtraFields.O365_CTag] = "mine", ["x"] = 1 }, "/drive/root", "item1", ctag: "generated");
        Assert.Equal("mine", fields[ExtraFields.O365_CTag]);
        Assert.Equal("item1", fields[ExtraFields.O365_ItemId]);
        Assert.Equal(1, fields["x"]);
    }
}
