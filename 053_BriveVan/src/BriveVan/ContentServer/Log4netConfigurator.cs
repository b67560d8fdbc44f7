using System.IO;
using log4net.Config;

namespace BriveVan.ContentServer
{
	/// <summary>log4net set-up from the "log4net" section of the given config file (the ContentServer web.config the
	/// tools get), or of the application config when none is given.</summary>
	public static class Log4netConfigurator
	{
		public static void Configure(string configFile)
		{
			if (!string.IsNullOrEmpty(configFile) && File.Exists(configFile))
				XmlConfigurator.Configure(new FileInfo(configFile));
			else
				XmlConfigurator.Configure();
		}
	}
}
