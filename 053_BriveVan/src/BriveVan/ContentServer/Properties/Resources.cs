using System.Resources;

namespace BriveVan.ContentServer.Properties
{
	/// <summary>Strings of the config page (the designer file and .resx are not in the repo; Properties/Resources.resx
	/// holds the key as value).</summary>
	internal static class Resources
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager =>
			resourceMan ?? (resourceMan = new ResourceManager("BriveVan.ContentServer.Properties.Resources", typeof(Resources).Assembly));

		/// <summary>The SLD "third party system" registration text sent to SAP.</summary>
		internal static string ThirdPartySystemHS => ResourceManager.GetString("ThirdPartySystemHS");
	}
}
