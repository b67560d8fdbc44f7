// SOAP client proxies of the SAP-side web services NorneniaSapWS and NorneniaSap, written from their uses in
// SapWsUpdate (the generated Reference.cs files are not in the repo). The services' XML namespace is not known:
// "http://tempuri.org/" (the ASP.NET default) is used.
using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace BriveVan.ContentServer.SapWs
{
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

	[Serializable]
	[XmlType(Namespace = "http://tempuri.org/")]
	public class NameValueType
	{
		public string Name { get; set; }
		public string Type { get; set; }
		public string Value { get; set; }
	}
}

namespace BriveVan.ContentServer.Sap
{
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

	[Serializable]
	[XmlType(Namespace = "http://tempuri.org/")]
	public class DocResult
	{
		public string SapDocId { get; set; }
		public NameValueType[] NameValueTypeTab { get; set; }
	}

	[Serializable]
	[XmlType(Namespace = "http://tempuri.org/")]
	public class NameValueType
	{
		public string Name { get; set; }
		public string Type { get; set; }
		public string Value { get; set; }
	}
}
