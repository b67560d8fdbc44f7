using System;
using System.Xml.Serialization;

namespace BriveVan.ContentServer.Sap
{
	[Serializable]
	[XmlType(Namespace = "http://tempuri.org/")]
	public class NameValueType
	{
		public string Name { get; set; }
		public string Type { get; set; }
		public string Value { get; set; }
	}
}
