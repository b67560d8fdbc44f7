/*
 * Builds extra viewer URL parameters from a configured template. CreateIfSet wraps a non-empty
 * template, and RequireDocument tells the caller whether to look the document up first. RenderUrl
 * renders the template through one shared SharpScript engine, and Resolve fills each token from
 * the request query or from the document's UserProps. Every resolved value is URL-encoded, and a
 * token that cannot be resolved makes RenderUrl throw.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using cyroRel.Templates.Abstractions;
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Engine;
using cyroRel.Templates.Renderer.SharpScript;
using Nornenia.Archive;

namespace BriveVan.ContentServer
{
	/// <summary>
	/// Additional viewer URL parameters from the repository's webViewTemplate. Tokens are request query values
	/// (e.g. {{contRep}}, {{docId}}) or, written "doc:NAME", index values of the document; a template with doc: tokens
	/// needs the document to be looked up first.
	/// </summary>
	public class WebViewTemplate
	{
		private const string DocPrefix = "doc:";
		private static readonly TemplateEngine engine = new TemplateEngine(new TemplateEngineOptions(null) { Renderer = new SharpScriptTemplateRenderer() });

		public string Template { get; }

		public bool RequireDocument { get; }

		private WebViewTemplate(string template)
		{
			Template = template;
			// The search is case-insensitive and covers the whole template text, so "doc:"
			// anywhere, inside a token or not, sets the flag.
			RequireDocument = template.IndexOf(DocPrefix, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		public static WebViewTemplate CreateIfSet(string template)
		{
			return string.IsNullOrEmpty(template) ? null : new WebViewTemplate(template);
		}

		public string RenderUrl(HttpContext context, IDocumentDescription document)
		{
			var result = engine.RenderTemplateAsync(new TemplateContext()
			{
				Culture = "en-US",
				TemplateData = Template,
				InlineResolver = (token, ctx) => Task.FromResult(Resolve(token.Name, context, document)),
			}).Result;
			if (!result.AllTokensResolved())
				throw new ArgumentException($"The webViewTemplate is wrong! (Template: '{Template}', Result: '{result.Content}')");
			return result.Content;
		}

		private static TokenResolverResult Resolve(string name, HttpContext context, IDocumentDescription document)
		{
			if (name.StartsWith(DocPrefix, StringComparison.OrdinalIgnoreCase))
			{
				if (document == null) return TokenResolverResult.NotResolved();
				// For example, the token "DOC:Invoice" gives the property name "Invoice"; a null
				// document or a missing property leaves the token unresolved, and RenderUrl then
				// throws.
				string prop = name.Substring(DocPrefix.Length);
				return document.UserProps.TryGetValue(prop, out var desc)
					? TokenResolverResult.Ok(HttpUtility.UrlEncode(Convert.ToString(desc.Value)))
					: TokenResolverResult.NotResolved();
			}
			// A null context or a missing query key gives null, so the token stays unresolved.
			string value = context?.Request.QueryString[name];
			return value == null ? TokenResolverResult.NotResolved() : TokenResolverResult.Ok(HttpUtility.UrlEncode(value));
		}
	}
}
