/*
 * Checks that ExtractImageSourcesTransformer reads the configured attribute of each configured tag
 * from rendered content. It stores the collected values under the given passing-object name.
 */
using cyroRel.Templates.Abstractions;
using cyroRel.Templates.Renderer.SharpScript;
using cyroRel.Templates.Transformer.ExtractImageSources;
using cyroRel.Templates.Transformer.MjmlToHtml;

namespace cyroRel.Templates.Tests;

public class TransformerTests
{
    [Fact]
    public async Task ImageSourcesAreListedInTagThenDocumentOrder()
    {
        var result = new SharpScriptRenderResult { Content = "<p><img src=\"a.png\"><td background=\"bg.png\"></td><img alt=\"x\"><img src=\"b.png\"></p>" };
        var tags = new Dictionary<string, IEnumerable<string>> { { "img", new[] { "src" } }, { "td", new[] { "background" } } };
        await new ExtractImageSourcesTransformer(tags, "images").ExecuteAsync(new TemplateContext(), result);

        // Both img sources come before the td background, so values are grouped by tag first, then
        // by position. The img without src adds nothing.
        Assert.Equal(new[] { "a.png", "b.png", "bg.png" }, (IEnumerable<string>)result.PassingObjects["images"]);
    }
}
