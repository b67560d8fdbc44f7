/*
 * Serves an OpenSearch description document and an RSS search response, both built with
 * Microsoft.SyndicationFeed. The description's URL template points at the Search action, and each
 * Search response links back to the description, so a client can find one from the other. Search
 * streams XML straight to the response body. It sets the content type first, then writes
 * channel-level OpenSearch and Atom elements, then five generated items that carry extra
 * sfdc-namespace fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.SyndicationFeed;
using Microsoft.SyndicationFeed.Rss;

namespace cyroRel.Web.Server.Controllers
{
	[ApiController]
	[Route("__api/[controller]")]
	[EnableCors("CorsPolicy")]
	public class OpenSearchController : Controller
	{
		#region API documentation
		/// <remarks><h2>Method:</h2>/__api/OpenSearch/osdx<h2>Response:</h2>OpenSearch Description Document
		/// <h2>Client:</h2>None</remarks>
		#endregion
		[HttpGet("osdx")]
		public IActionResult OpenSearchDescriptionDocument()
		{
			// Url.Action percent-encodes the placeholders in the route values, so {count?} becomes
			// %7Bcount%3F%7D. The Replace calls turn these back into literal OpenSearch template
			// parameters. Passing "https" makes Url.Action return an absolute URL.
			var result = new OpenSearchResult
			{
				ShortName = "cyroRelOpenSearch",
				Description = "cyroRel Search",
				SearchUrlTemplate = Url.Action("Search", "OpenSearch", new { term = "{searchTerms}", userEmail = "{sfdc:userEmail}", count = "{count?}", sortField = "{sfdc:sortField?}", sortDirection = "{sfdc:sortDirection?}" }, "https")
					.Replace("%7B", "{", StringComparison.OrdinalIgnoreCase)
					.Replace("%3A", ":", StringComparison.OrdinalIgnoreCase)
					.Replace("%7D", "}", StringComparison.OrdinalIgnoreCase)
					.Replace("%3F", "?", StringComparison.OrdinalIgnoreCase)
			};

			return result;
		}

		#region API documentation
		/// <param name="term">Search term to use for search</param>
		/// <remarks><h2>Method:</h2>/__api/OpenSearch/search<h2>Response:</h2>Salesforce formatted Search Results.
		/// <h2>Client:</h2>None</remarks>
		#endregion
		[HttpGet("search")]
		public async Task Search(string term)
		{
			var mediaTypeHeaderValue = new MediaTypeHeaderValue("application/xml")
			{
				CharSet = Encoding.UTF8.WebName
			};
			// The content type has to be set before the XmlWriter writes to the body, because
			// headers are sent with the first bytes.
			HttpContext.Response.ContentType = mediaTypeHeaderValue.ToString();

			var xmlWriterSettings = new XmlWriterSettings
			{
				Indent = true,
				Encoding = Encoding.UTF8,
				NamespaceHandling = NamespaceHandling.OmitDuplicates,
				Async = true,
				OmitXmlDeclaration = true,
			};

			// Async = true is required because ASP.NET Core rejects synchronous body writes by
			// default. The writer wraps the response stream and is disposed when the method ends.
			await using var xmlWriter = XmlWriter.Create(HttpContext.Response.Body, xmlWriterSettings);

			// The same declarations go to both the formatter and the feed writer, so the prefixed
			// elements map to the OpenSearchNS URIs.
			var sharedAttributes = new List<SyndicationAttribute>
			{
				new("xmlns:opensearch", OpenSearchNS.OpenSearch),
				new("xmlns:atom", OpenSearchNS.Atom),
				new("xmlns:dc", OpenSearchNS.DublinCore),
			};

			var formatter = new RssFormatter(sharedAttributes, xmlWriter.Settings);
			var writer = new RssFeedWriter(xmlWriter, sharedAttributes, formatter);

			await writer.WritePubDate(DateTimeOffset.UtcNow);

			// CreateOpenSearchElement turns each number into text inside an OpenSearch-namespace
			// channel element.
			await writer.Write(CreateOpenSearchElement("totalResults", 13));
			await writer.Write(CreateOpenSearchElement("startIndex", 0));
			await writer.Write(CreateOpenSearchElement("itemsPerPage", 20));

			// This empty-valued atom:link with rel="search" lets a client discover the description
			// document served by OpenSearchDescriptionDocument.
			var link = CreateAtomElement("link", string.Empty);
			link.AddAttribute(new SyndicationAttribute("rel", "search"));
			link.AddAttribute(new SyndicationAttribute("type", "application/opensearchdescription+xml"));
			link.AddAttribute(new SyndicationAttribute("href", Url.Action("OpenSearchDescriptionDocument", "OpenSearch", null, "https")));
			await writer.Write(link);

			for (var i = 0; i < 5; i++)
			{
				var item = new SyndicationItem()
				{
					Title = $"Item #{i + 1}",
					Description = "The new Microsoft.SyndicationFeed.ReaderWriter is now available as a NuGet package!",
					Published = DateTimeOffset.UtcNow
				};

				item.AddLink(new SyndicationLink(new Uri("https://github.com/dotnet/SyndicationFeedReaderWriter")));

				// CreateContent renders the item as a standard RSS item element. The sfdc fields
				// are then added as extra child elements in the OpenSearchNS.Salesforce namespace.
				var atomEntry = new SyndicationContent(formatter.CreateContent(item));
				atomEntry.AddField(new SyndicationContent("sfdc:link", OpenSearchNS.Salesforce, "/sflink"));
				atomEntry.AddField(new SyndicationContent("sfdc:recordType", OpenSearchNS.Salesforce, "Item"));
				atomEntry.AddField(new SyndicationContent("sfdc:Name", OpenSearchNS.Salesforce, $"docname_{i}.docx"));
				// Appending i gives a trailing digit, so for i = 2 the value ends in
				// eid=000000002.
				atomEntry.AddField(new SyndicationContent("sfdc:ItemUri", OpenSearchNS.Salesforce, "nornenia-item://hierarchy=13@eid=00000000" + i.ToString()));

				await writer.Write(atomEntry);
			}

			// Pushes any buffered XML to the response body asynchronously before the writer is
			// disposed.
			await xmlWriter.FlushAsync();
		}

		private SyndicationContent CreateOpenSearchElement(string name, object value) => new(name, OpenSearchNS.OpenSearch, value.ToString());

		private SyndicationContent CreateAtomElement(string name, object value) => new(name, OpenSearchNS.Atom, value.ToString());

		private string GetBaseUrl()
		{
			var request = HttpContext.Request;
			return request.Scheme + "://" + request.Host.ToUriComponent();
		}
	}

	/// <summary>
	/// StringWriter normally reports UTF-16 as its Encoding. This override reports the encoding
	/// passed in, so an XmlWriter over it declares that encoding.
	/// </summary>
	internal sealed class StringWriterWithEncoding : StringWriter
	{
		private readonly Encoding encoding;

		public StringWriterWithEncoding(Encoding encoding)
		{
			this.encoding = encoding;
		}

		public override Encoding Encoding
		{
			get { return encoding; }
		}
	}

	/// <summary>
	/// Namespace URIs for the opensearch, sfdc, atom and dc prefixes used in Search.
	/// </summary>
	public sealed class OpenSearchNS
	{
		public const string OpenSearch = "http://a9.com/-/spec/opensearch/1.1/";
		public const string Salesforce = "http://salesforce.com/2016/federatedsearch/1.0";
		public const string Atom = "http://www.w3.org/2005/Atom";
		public const string DublinCore = "http://purl.org/dc/elements/1.1/";
	}
}
