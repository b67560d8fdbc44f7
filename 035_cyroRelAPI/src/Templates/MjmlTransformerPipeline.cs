/*
 * Supplies a render-stage template pipeline that runs only for MJML templates. Its transformer
 * list is fixed at construction: image sources are first extracted into the object named by
 * ImageTargetObjectName, then MJML is converted to HTML.
 */
using cyroRel.Templates;
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Transformer.ExtractImageSources;
using cyroRel.Templates.Transformer.MjmlToHtml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.API.Templates
{
	public class MjmlTransformerPipeline : ITemplateTransformerPipeline
	{
		public const string ImageTargetObjectName = "imageObjects";
		internal const string MjmlMarker = "<mjml>";

		public TransformerPipelineEntry Entry => TransformerPipelineEntry.Render;

		private readonly IList<ITemplateTransformer> transformers;

		public MjmlTransformerPipeline()
		{
			transformers =
			[
				new ExtractImageSourcesTransformer(MjmlToHtmlTransformer.ImageTags, ImageTargetObjectName),
				new MjmlToHtmlTransformer()
			];
		}

		public Task<IEnumerable<ITemplateTransformer>> GetTransformers() => Task.FromResult(transformers.AsEnumerable());

		public Task<bool> ShouldExecute(ITemplateContext templateContext, IRenderResult renderResult)
		{
			// A rendered result takes precedence over the raw template data; the marker may appear
			// anywhere in any letter case, and null content yields false.
			ArgumentNullException.ThrowIfNull(templateContext);

			// Determine the contents of the HTML template
			var htmlTemplate = renderResult != null ? renderResult.Content : templateContext.TemplateData;

			// Check if the current template is a one that requires MJML transformation
			return Task.FromResult(htmlTemplate?.Contains(MjmlMarker, StringComparison.OrdinalIgnoreCase) == true);
		}

	}
}
