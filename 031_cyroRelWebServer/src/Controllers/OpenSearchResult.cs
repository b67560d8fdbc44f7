/*
 * Builds an OpenSearch description document in memory with XmlWriter and sends it as the HTTP
 * response. ShortName, Description and SearchUrlTemplate are read only when the result executes,
 * and they are written into the XML as they stand.
 */
using System.Text;
using System.Xml;
using Microsoft.AspNetCore.Mvc;

namespace cyroRel.Web.Server.Controllers
{
	/// <summary>
	/// The result of OpenSearchController.OpenSearchDescriptionDocument: an OpenSearch 1.1 description document
	/// (application/opensearchdescription+xml) whose search URL template points at the controller's RSS search action.
	/// </summary>
	public class OpenSearchResult : ActionResult
	{
		/// <summary>
		/// At execution this gets a "; charset=utf-8" suffix before it goes into the response
		/// header.
		/// </summary>
		public const string ContentType = "application/opensearchdescription+xml";

		public string ShortName { get; set; }

		public string Description { get; set; }

		/// <summary>URL template of the search action (RSS results), with OpenSearch parameters such as {searchTerms}.</summary>
		public string SearchUrlTemplate { get; set; }

		public override async Task ExecuteResultAsync(ActionContext context)
		{
			ArgumentNullException.ThrowIfNull(context);

			using var text = new StringWriterWithEncoding(Encoding.UTF8);
			// The inner using block disposes the XmlWriter before the text is read, which flushes
			// its buffered output; reading the text inside the block could give a cut-off
			// document.
			using (var writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8 }))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("OpenSearchDescription", OpenSearchNS.OpenSearch);
				// Declares a second namespace under the prefix sfdc on the root element, though
				// none of the elements written here use it.
				writer.WriteAttributeString("xmlns", "sfdc", null, OpenSearchNS.Salesforce);
				writer.WriteElementString("ShortName", OpenSearchNS.OpenSearch, ShortName);
				writer.WriteElementString("Description", OpenSearchNS.OpenSearch, Description);
				writer.WriteElementString("InputEncoding", OpenSearchNS.OpenSearch, "UTF-8");
				writer.WriteElementString("OutputEncoding", OpenSearchNS.OpenSearch, "UTF-8");
				// This single Url element advertises RSS results, and its template attribute
				// carries SearchUrlTemplate with only XML attribute escaping, so placeholders such
				// as {searchTerms} reach the client unchanged.
				writer.WriteStartElement("Url", OpenSearchNS.OpenSearch);
				writer.WriteAttributeString("type", "application/rss+xml");
				writer.WriteAttributeString("template", SearchUrlTemplate);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}

			// The content type is set before the body is written, because headers cannot change
			// once the response starts.
			var response = context.HttpContext.Response;
			response.ContentType = ContentType + "; charset=utf-8";
			await response.WriteAsync(text.ToString(), Encoding.UTF8);
		}
	}
}
