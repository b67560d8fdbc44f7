using Nornenia.Archive;

namespace BriveVan.SapWsUpdate
{
	/// <summary>Descriptor names the SAP web-service update works with.</summary>
	public static class SapWsMessageBroker
	{
		/// <summary>The SAP document id descriptor of an archived document.</summary>
		public static readonly DescValue SapDocIdDesc = new DescValue("SAPDOCID", typeof(string));
	}
}
