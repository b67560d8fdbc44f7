using System;
using System.Xml.Serialization;

namespace BriveVan.ContentServer.Sap
{
	[Serializable]
	[XmlType(Namespace = "http://tempuri.org/")]
	public class DocResult
	{
		public string SapDocId { get; set; }
		public NameValueType[] NameValueTypeTab { get; set; }
	}
}
