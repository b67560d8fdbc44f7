/*
 * Parses the rendered content as HTML and collects the values of the configured attributes on the
 * configured element names. It stores the resulting list in the result's PassingObjects under the
 * name given at construction. ExecuteAsync checks its arguments, reads result.Content and calls
 * ExtractImageSources. Any failure during extraction is rethrown as ExtractImageSourcesException,
 * carrying the content that was being parsed.
 */
using HtmlAgilityPack;
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Transformer.ExtractImageSources.Models;

namespace cyroRel.Templates.Transformer.ExtractImageSources;

public class ExtractImageSourcesTransformer : ITemplateTransformer
{
    private readonly string targetObjectName;
    /// <summary>
    /// Maps an element name to the attribute names to read from it; for example "img" mapped to
    /// "src" and "data-src" yields both values from an img that has both, in that order.
    /// </summary>
    private readonly IDictionary<string, IEnumerable<string>> tags;
    
    public ExtractImageSourcesTransformer(IDictionary<string, IEnumerable<string>> tags, string targetObjectName)
    {
        // An empty name is rejected as well as null.
        if (targetObjectName == null || targetObjectName == "")
        {
            throw new ArgumentNullException(nameof(targetObjectName));
        }

        if (tags == null)
        {
            throw new ArgumentNullException(nameof(tags));
        }
        
        this.tags = tags;
        this.targetObjectName = targetObjectName;
    }
    
    public Task ExecuteAsync(ITemplateContext context, IRenderResult result)
    {
        if (context == null)
        {
            throw new ArgumentNullException(nameof(context));
        }
        
        if (result == null)
        {
            throw new ArgumentNullException(nameof(result));
        }

        var source = result.Content;

        try
        {
            // An existing entry under the same key is overwritten; null or empty content stores an
            // empty list.
            result.PassingObjects[targetObjectName] = ExtractImageSources(source);
        }
        catch (Exception ex)
        {
            throw new ExtractImageSourcesException(source, "Error while extracting image sources.", ex);
        }
        
        return Task.CompletedTask;
    }

    private IEnumerable<string> ExtractImageSources(string? source)
    {
        var sources = new List<string>();
        if (source == null || source == "")
        {
            return sources;
        }
        
        var document = new HtmlDocument();
        document.LoadHtml(source);
        
        // Output is grouped by dictionary entry in enumeration order, then by element document
        // order, then by attribute list order; duplicate values are kept.
        foreach (var tagElement in tags)
        {
            foreach (var image in document.DocumentNode.Descendants(tagElement.Key))
            {
                foreach (var attributeName in tagElement.Value)
                {
                    if (image.Attributes.Contains(attributeName))
                    {
                        var imageSource = image.Attributes[attributeName].Value;
                        if (imageSource != null)
                        {
                            sources.Add(imageSource);
                        }
                    }
                }
            }
        }
        
        return sources;
    }
}
