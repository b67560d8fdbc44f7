using Nornenia.Config;

namespace BriveVan
{
	public static class BriveVanConfigLoaderCompat
	{
		/// <summary>Load the section from the application's own config file.</summary>
		public static T Load<T>(this NorneniaConfigLoader<T> loader) where T : NorneniaConfigSectionBase, new() => loader.Load(null);

		public static T LoadAndWatch<T>(this NorneniaConfigLoader<T> loader) where T : NorneniaConfigSectionBase, new() => loader.LoadAndWatch(null);
	}
}
