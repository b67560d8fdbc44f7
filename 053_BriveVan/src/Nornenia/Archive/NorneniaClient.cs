using System;
using Nornenia.Archive.API;
using Nornenia.Config;

namespace Nornenia.Archive
{
	/// <summary>
	/// .NET Remoting client of 062's ArchiveServer: gets the remoted NorneniaArchiveAccess (032) from the channel the
	/// section "Nornenia.Archive.Server" (ArchiveSvSection) of the config file names — IPC port name, else TCP port on
	/// this machine — and connects to an archive.
	/// The object URI (ObjectUri) is that of the ArchiveClient base, which is not in the build.
	/// </summary>
	public class NorneniaClient
	{
		public const string ObjectUri = "NorneniaArchiveAccess";

		private readonly string configFile;
		private string url;
		private readonly object sync = new object();
		private NorneniaArchiveAccess access;

		public NorneniaClient() : this(null, null) { }

		public NorneniaClient(string configFile) : this(configFile, null) { }

		/// <param name="configFile">config file with the ArchiveSvSection; null = the application config</param>
		/// <param name="url">remoting URL of the archive; null = built from the section</param>
		public NorneniaClient(string configFile, string url)
		{
			this.configFile = configFile;
			this.url = url;
		}

		/// <summary>The remoting URL (read from the config on first use).</summary>
		public string Url
		{
			get
			{
				lock (sync)
				{
					return url ?? (url = UrlFromConfig(configFile));
				}
			}
		}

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
				string target = Url;
				lock (sync)
				{
					if (access == null)
						access = (NorneniaArchiveAccess)Activator.GetObject(typeof(NorneniaArchiveAccess), target);
					return access;
				}
			}
		}

		/// <summary>The archive user of the current Windows user.</summary>
		public PAUser NorneniaUser => NorneniaArchive.GetCurrentUser();

		/// <summary>Raw connection (no user rights applied) as the server, anonymous.</summary>
		public INorneniaArchive ConnectRaw()
		{
			return NorneniaArchive.ConnectRawForServerAnonymous();
		}

		/// <summary>Connects as the given archive user from this machine.</summary>
		public INorneniaArchive Connect(PAUser user)
		{
			return NorneniaArchive.Connect(user, Environment.MachineName);
		}

		/// <summary>Connects as the current Windows user from this machine.</summary>
		public INorneniaArchive Connect()
		{
			return NorneniaArchive.Connect(Environment.UserDomainName + "\\" + Environment.UserName, Environment.MachineName);
		}
	}
}
