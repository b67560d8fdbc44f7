/*
 * Checks BreadcrumbExpressionExtractor.Extract on slash-separated paths, reading back each entry's
 * display text, raw part and type.
 */
using cyroRel.Forms.Helpers;

namespace cyroRel.Forms.Tests;

// Archive-target breadcrumbs: exact paths plus "prefix*" expressions shared by several paths.
public class BreadcrumbExpressionExtractorTests
{
    [Fact]
    public void Exact_paths_come_first_then_prefixes_shared_by_more_than_one_path()
    {
        // A/B/C is passed twice but appears once in the result; A > B* covers A/B/C and A/B/D, and
        // A* also covers A/X.
        var result = BreadcrumbExpressionExtractor.Extract(new[] { "A/B/C", "A/B/D", "A/X", "A/B/C" });

        Assert.Equal(new[] { "A > B > C", "A > B > D", "A > X", "A > B*", "A*" }, result.Select(r => r.DisplayText).ToArray());
    }

    [Fact]
    public void A_prefix_covering_the_same_paths_as_a_longer_one_is_dropped()
    {
        // Here A covers the same two paths as A/B, so only A/B remains; BreadcrumbPart keeps the
        // slashes and has no star.
        var result = BreadcrumbExpressionExtractor.Extract(new[] { "A/B/C", "A/B/D" });

        Assert.Equal(new[] { "A/B/C", "A/B/D", "A/B" }, result.Select(r => r.BreadcrumbPart).ToArray());
        Assert.Equal(BreadcrumbExpressionExtractor.BreadcrumbExpressionType.Expression, result[2].Type);
    }
}
