using System.Threading.Tasks;

using cyroRel.API;
using cyroRel.API.Plugins;

namespace cyroRel.Web.EnterpriseServices {
	/// <summary>
	/// Represents the cyroRel plugins.
	/// </summary>
	public interface IPlugins {
		/// <summary>
		/// Initializes the cyroRel plugins.
		/// </summary>
		/// <param name="_hierarchyProvider"><see cref="IHierarchyProvider"/>.</param>
		/// <param name="localPluginsPath"></param>
		/// <returns></returns>
		public Task<string> InitializePlugins(IHierarchyProvider _hierarchyProvider, string localPluginsPath);

		/// <summary>
		/// Gets the cyroRel plugins.
		/// </summary>
		public PluginManager PluginManager { get; }
	}
}
