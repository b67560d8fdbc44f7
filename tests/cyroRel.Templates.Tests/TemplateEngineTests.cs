using cyroRel.API.Templates;
using cyroRel.Templates.Abstractions;
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Engine;
using cyroRel.Templates.Renderer.SharpScript;

namespace cyroRel.Templates.Tests;

public class TemplateEngineTests
{
    private static TemplateEngine CreateEngine(MemoryStorage? storage = null, params ITemplateTransformerPipeline[] pipelines)
    {
        var options = new TemplateEngineOptions(null) { Renderer = new SharpScriptTemplateRenderer(), StorageProvider = storage };
        foreach (var pipeline in pipelines) options.AddTransformerPipeline(pipeline);
        return new TemplateEngine(options);
    }

    private static Task<TokenResolverResult> Resolve(IToken token, ITemplateContext context)
        => Task.FromResult(token.Name == "docName" ? TokenResolverResult.Ok("Q3 & Q4.pdf") : TokenResolverResult.NotResolved());

    [Fact]
    public async Task RendersTokenAndArgumentThroughMjmlPipeline()
    {
        var engine = CreateEngine(null, new MjmlTransformerPipeline());
        var result = await engine.RenderTemplateAsync(new TemplateContext
        {
            Culture = "en-US",
            TemplateData = "<!--\nsubject: Changed: {{ t('docName') }}\n-->\n"
                         + "<mjml><mj-body><mj-section><mj-column>"
                         + "<mj-image src=\"https://127.0.0.1/logo.png\" />"
                         + "<mj-text>Document {{ t('docName') }}</mj-text>"
                         + "</mj-column></mj-section></mj-body></mjml>",
            InlineResolver = Resolve
        });

        Assert.Equal("Changed: Q3 &amp; Q4.pdf", result.Arguments["subject"]);
        Assert.Contains("Document Q3 & Q4.pdf", result.Content); // Mjml.Net writes text entities decoded
        Assert.Contains("<html", result.Content);
        Assert.DoesNotContain("<mj-", result.Content);
        Assert.Equal(new[] { "https://127.0.0.1/logo.png" }, (IEnumerable<string>)result.PassingObjects[MjmlTransformerPipeline.ImageTargetObjectName]);
        Assert.True(result.AllTokensResolved());
    }

    [Fact]
    public async Task UnknownTemplateThrowsNotFound()
    {
        var engine = CreateEngine(new MemoryStorage());
        var ex = await Assert.ThrowsAsync<TemplateNotFoundException>(() => engine.RenderTemplateAsync(new TemplateContext { TemplateId = "missing", Culture = "en-US" }));
        Assert.Equal(ExceptionLocation.Storage, ex.Location);
    }

    [Fact]
    public async Task StoredTemplateFallsBackToNeutralCulture()
    {
        var storage = new MemoryStorage();
        storage.Templates[("mail", "de")] = "Hallo {{ t('docName') }}";
        var result = await CreateEngine(storage).RenderTemplateAsync(new TemplateContext { TemplateId = "mail", Culture = "de-CH", InlineResolver = Resolve });

        Assert.Equal("Hallo Q3 &amp; Q4.pdf", result.Content);
        Assert.Equal("de", result.Culture);
    }

    private class Functions : ITemplateFunctionObject
    {
        public string upper(string value) => value.ToUpperInvariant();
    }

    [Fact]
    public async Task RendersStoredPartialWithItsArgumentAndCallsRegisteredFunction()
    {
        var storage = new MemoryStorage();
        storage.Templates[("footer", "en")] = "<!--\nsig: Regards\n-->\n -- {{ sig }} {{ call('upper', 'team') }}";
        var engine = CreateEngine(storage);
        engine.RegisterFunction(new Functions());

        var result = await engine.RenderTemplateAsync(new TemplateContext { TemplateData = "Hi{{ partial('footer') }}", Culture = "en-US" });

        Assert.Equal("Hi -- Regards TEAM", result.Content);
        Assert.Equal("Regards", result.Arguments["sig"]);
    }

    [Fact]
    public async Task ArgumentCallingPartialWithItsOwnArgumentRenders()
    {
        var storage = new MemoryStorage();
        storage.Templates[("footer", "en")] = "<!--\nsig: Regards\n-->\n -- {{ sig }}";

        var result = await CreateEngine(storage).RenderTemplateAsync(new TemplateContext { TemplateData = "<!--\nsubject: Hi{{ partial('footer') }}\n-->\nBody", Culture = "en-US" });

        Assert.Equal("Hi -- Regards", result.Arguments["subject"]);
        Assert.Equal("Regards", result.Arguments["sig"]);
    }

    [Fact]
    public async Task ValidateReportsUnresolvedTokenAsError()
    {
        var result = await CreateEngine().Validate(new TemplateContext { TemplateData = "Hi {{ t('unknown') }}", InlineResolver = Resolve },
                                                   ValidationOptions.OnlyValidResolvers);

        Assert.False(result.Successful);
        var message = Assert.Single(result.Messages);
        Assert.Equal(ValidationMessageLevel.Error, message.Level);
        Assert.IsType<TokenNotResolvedException>(message.Exception);
    }

    [Fact]
    public async Task ValidateReportsMjmlErrorWithItsLine()
    {
        var engine = CreateEngine(null, new MjmlTransformerPipeline());
        var result = await engine.Validate(new TemplateContext { TemplateData = "<mjml><mj-body>\n<mj-text>outside a column</mj-text></mj-body></mjml>" });

        Assert.False(result.Successful);
        var message = Assert.Single(result.Messages);
        Assert.Equal(ExceptionLocation.Transform, message.Location);
        Assert.Equal(2, message.Line);
    }
}
