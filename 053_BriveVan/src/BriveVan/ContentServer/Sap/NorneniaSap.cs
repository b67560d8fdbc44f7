using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace BriveVan.ContentServer.Sap
{
	/// <summary>
	/// SOAP client proxy of the SAP-side web service NorneniaSap (SapWsUpdate), in the form of a generated
	/// Reference.cs. Its XML namespace is the ASP.NET default "http://tempuri.org/".
	/// </summary>
	[DesignerCategory("code")]
	[WebServiceBinding(Name = "NorneniaSapSoap", Namespace = "http://tempuri.org/")]
	public class NorneniaSap : SoapHttpClientProtocol
	{
		/// <summary>Bulk form: docIds[0][row] = SAP document id, docIds[1][row] = SAP document type.</summary>
		[SoapDocumentMethod("http://tempuri.org/AddHierarchyAndGetDescProperties", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public DocResult[] AddHierarchyAndGetDescProperties(string repository, int archId, int unitId, string[][] docIds)
		{
			object[] results = Invoke("AddHierarchyAndGetDescProperties", new object[] { repository, archId, unitId, docIds });
			return (DocResult[])results[0];
		}
	}
}
