using System;
using Nornenia.Config;

namespace Nornenia.Archive
{
	/// <summary>
	/// .NET Remoting client of 062's ArchiveServer: gets the remoted NorneniaArchiveAccess (032) from the channel the
	/// section "Nornenia.Archive.Server" (ArchiveSvSection) of the config file names — IPC port name, else TCP port on
	/// this machine — and connects to an archive.
	/// The object URI is that of the missing ArchiveClient base (waits for 062): ObjectUri.
	/// </summary>
	public class NorneniaClient
	{
		public const string ObjectUri = "NorneniaArchiveAccess";

		private readonly string url;
		private readonly object sync = new object();
		private NorneniaArchiveAccess access;

		public NorneniaClient() : this(null, null) { }

		public NorneniaClient(string configFile) : this(configFile, null) { }

		/// <param name="configFile">config file with the ArchiveSvSection; null = the application config</param>
		/// <param name="url">remoting URL of the archive; null = built from the section</param>
		public NorneniaClient(string configFile, string url)
		{
			this.url = url ?? UrlFromConfig(configFile);
		}

		public string Url => url;

		private static string UrlFromConfig(string configFile)
		{
			var loader = new NorneniaConfigLoader<ArchiveSvSection>();
			ArchiveSvSection section = loader.LoadAndWatch(configFile);
			if (section?.IpcChannel != null && !string.IsNullOrEmpty(section.IpcChannel.PortName))
				return "ipc://" + section.IpcChannel.PortName + "/Archive/" + ObjectUri;
			if (section?.TcpChannel != null && section.TcpChannel.Port != 0)
				return "tcp://localhost:" + section.TcpChannel.Port + "/" + ObjectUri;
			throw new InvalidOperationException("No archive server channel (IpcChannel/TcpChannel) is configured.");
		}

		/// <summary>The remoted archive access (proxy, created on first use).</summary>
		public NorneniaArchiveAccess NorneniaArchive
		{
			get
			{
				lock (sync)
				{
					if (access == null)
						access = (NorneniaArchiveAccess)Activator.GetObject(typeof(NorneniaArchiveAccess), url);
					return access;
				}
			}
		}

		/// <summary>Connects as the current Windows user from this machine.</summary>
		public INorneniaArchive Connect()
		{
			return NorneniaArchive.Connect(Environment.UserDomainName + "\\" + Environment.UserName, Environment.MachineName);
		}
	}
}
