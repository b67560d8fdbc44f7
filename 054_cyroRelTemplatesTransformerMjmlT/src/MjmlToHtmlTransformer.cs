/*
 * Converts MJML markup to HTML with the Mjml.Net renderer. It reads the MJML from a previous
 * render result if one is given, and otherwise from the template context. The HTML is then written
 * back to that same place. Each validation error reported by the renderer becomes its own
 * MjmlRenderException, and these are grouped in an AggregateException. Any exception raised during
 * the conversion is then wrapped in MjmlToHtmlTransformerException, which carries the source.
 */
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Transformer.MjmlToHtml.Models;
using Mjml.Net;

namespace cyroRel.Templates.Transformer.MjmlToHtml
{
    public class MjmlToHtmlTransformer : ITemplateTransformer
    {
        private readonly MjmlRenderer mjmlRenderer;
        private readonly MjmlOptions mjmlOptions;

        public MjmlToHtmlTransformer(MjmlOptions options = null)
        {
            mjmlRenderer = new MjmlRenderer();

            // These defaults apply only when the caller passes null: the output is not beautified
            // and the strict validator is used.
            mjmlOptions = options ?? new MjmlOptions()
            {
                Beautify = false,
                ValidatorFactory = Mjml.Net.Validators.StrictValidatorFactory.Instance
            };
        }

        /// <summary>
        /// Maps each MJML tag name to the attributes whose values refer to images.
        /// </summary>
        public static readonly IDictionary<string, IEnumerable<string>> ImageTags = new Dictionary<string, IEnumerable<string>>()
        {
            { "mj-accordion", new List<string> { "icon-unwrapped-url", "icon-wrapped-url" } },
            { "mj-carousel", new List<string> { "left-icon", "right-icon" } },
            { "mj-carousel-image", new List<string> { "src", "thumbnails-src" } },
            { "mj-hero", new List<string> { "background-url" } },
            { "mj-image", new List<string> { "src" } },
            { "mj-section", new List<string> { "background-url" } },
            { "mj-social-element", new List<string> { "src" } },
            { "mj-wrapper", new List<string> { "background-url" } },
        };

        public Task ExecuteAsync(ITemplateContext context, IRenderResult? result)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // A non-null result takes precedence, and the same test later decides whether the HTML
            // goes to result.Content or context.TemplateData.
            var source = result == null ? context.TemplateData : result.Content;

            try
            {
                // For a null or empty source, rendering is skipped and both targets are left
                // unchanged.
                if (source != null && source != "")
                {
                    var renderResult = mjmlRenderer.Render(source, mjmlOptions);
                    if (renderResult.Errors.Any())
                    {
                        // Each error gets its own exception holding a one-item ValidationErrors
                        // plus its line and column. The catch below wraps this AggregateException
                        // as the InnerException.
                        throw new AggregateException(
                            renderResult.Errors.Select(e => new MjmlRenderException(
                                new ValidationErrors()
                                {
                                    e
                                },
                                $"Error while rendering MJML to HTML: {e.Error}",
                                null,
                                source,
                                e.Line,
                                e.Column)));
                    }

                    if (result == null)
                    {
                        context.TemplateData = renderResult.Html!;
                    }
                    else if (result != null)
                    {
                        result.Content = renderResult.Html!;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new MjmlToHtmlTransformerException(
                    source!,
                    $"Error while transforming MJML to HTML.",
                    ex);
            }

            // All the work runs synchronously, so an already completed task is returned.
            return Task.CompletedTask;
        }
    }
}
