using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace BriveVan.ContentServer.SapWs
{
	/// <summary>
	/// SOAP client proxy of the SAP-side web service NorneniaSapWS (SapWsUpdate), in the form of a generated
	/// Reference.cs. Its XML namespace is the ASP.NET default "http://tempuri.org/".
	/// </summary>
	[DesignerCategory("code")]
	[WebServiceBinding(Name = "NorneniaSapWSSoap", Namespace = "http://tempuri.org/")]
	public class NorneniaSapWS : SoapHttpClientProtocol
	{
		/// <summary>Files the document in the SAP hierarchy and returns its descriptor values.</summary>
		[SoapDocumentMethod("http://tempuri.org/AddHierarchyAndGetDescProperties", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public NameValueType[] AddHierarchyAndGetDescProperties(int archId, int unitId, string sapDocType, string updateType, string sapDocId, bool addHierarchy, bool overwrite, NameValueType[] properties)
		{
			object[] results = Invoke("AddHierarchyAndGetDescProperties", new object[] { archId, unitId, sapDocType, updateType, sapDocId, addHierarchy, overwrite, properties });
			return (NameValueType[])results[0];
		}
	}
}
