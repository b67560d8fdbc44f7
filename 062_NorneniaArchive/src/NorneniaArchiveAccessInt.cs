/*
 * Hands out archive sessions through one shared factory instance: each Connect or ConnectRaw
 * overload builds a new NorneniaArchiveConnection and differs only in the isRaw flag and in which
 * user, tenant and location values it passes. The connection constructor settles the user
 * identity, lets a session-event check refuse the session, and only then loads the configuration
 * and sets up the file access layers. ArchiveDbScope wraps one unit of database work: it borrows a
 * connection and transaction already registered on the archive connection, or opens its own from
 * the archive configuration, and on Dispose releases only what it owns before writing any
 * collected audit entries. The ResetConfiguration and ConnectConfiguration overloads all end in
 * one static routine on NorneniaArchiveConnection, and the Compare methods test documents and
 * contents for equal metadata.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Data;

using log4net;
using Nornenia.Archive.API;
using Nornenia.Plugins;
using static Nornenia.DB.DBAccess;
using Nornenia.ArchiveFileAccess;

namespace Nornenia.Archive
{
	//
	// Implements the factory used to create a connection to NORNENIA
	//
	public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
	{
		// singleton shared between all connections
		internal static readonly NorneniaArchiveAccessInt instance = new NorneniaArchiveAccessInt();

		public NorneniaArchiveAccessInt()
		{
		}

		#region NorneniaArchiveAccess Members

		/// <summary>
		/// Holds the database connection, transaction, configuration pair and pending audit entries
		/// for one operation, and is meant to be used in a using block so that Dispose runs whether
		/// the work succeeds or fails.
		/// </summary>
		internal class ArchiveDbScope : c9774e507c98a99050730448712a63d9b, IDisposable
		{
			/// <summary>
			/// Configuration the scope was created for; its key picks the registered connection in
			/// Create, and its factory method opens a new connection when none is registered.
			/// </summary>
			public A.c5a797b628ed18a064b58fea3e33ce57a.c28c667ba620207e67271b8f80ba3b587 ArchiveConfig;
			public A.c5a797b628ed18a064b58fea3e33ce57a.c28c667ba620207e67271b8f80ba3b587.c03caa467233c453495193768fd149b20 SubConfig;
			public List<AuditLogEntry> AuditEntries;

			/// <summary>
			/// Create sets this in every branch, so the true default matters only to code that
			/// builds a scope some other way; it decides whether Commit and Dispose act on the
			/// connection or only drop their references.
			/// </summary>
			public bool OwnsConnection = true;
			/// <summary>
			/// Passed along with AuditEntries to the static writer in Dispose; the writer is not
			/// called if no entry was ever added.
			/// </summary>
			public bool AuditFlag;
			public bool IsRaw;

			private ArchiveDbScope(A.c5a797b628ed18a064b58fea3e33ce57a.c28c667ba620207e67271b8f80ba3b587 archiveConfig, A.c5a797b628ed18a064b58fea3e33ce57a.c28c667ba620207e67271b8f80ba3b587.c03caa467233c453495193768fd149b20 subConfig)
			{
				this.ArchiveConfig = archiveConfig;
				this.SubConfig = subConfig;
			}

			public bool HasConnectionLogger
			{
				get
				{
					// A plain type test on the connection field, so a scope built on an ordinary
					// connection reports false and the CreateCommandLogger methods then throw.
					return this.cf0367d235f0b24f1466514412b6fdf5b is DBConnectionLogger;
				}
			}

			public void AddAuditEntry(AuditLogEntry entry)
			{
				// The list is created on first use, which lets Dispose skip the audit write
				// entirely when nothing was recorded.
				if (this.AuditEntries == null)
				{
					this.AuditEntries = new List<AuditLogEntry>();
				}
				this.AuditEntries.Add(entry);
			}

			/// <summary>
			/// Picks one of three sources for the connection, in order: a connection logger
			/// registered under the archive key, then a plain registered connection, then a new
			/// connection opened from the configuration with its own transaction. Only the third
			/// case makes the scope the owner; the other two leave the registered connection to
			/// whoever registered it.
			/// </summary>
			public static ArchiveDbScope Create(A.c5a797b628ed18a064b58fea3e33ce57a.c28c667ba620207e67271b8f80ba3b587 archiveConfig, A.c5a797b628ed18a064b58fea3e33ce57a.c28c667ba620207e67271b8f80ba3b587.c03caa467233c453495193768fd149b20 subConfig, NorneniaArchiveConnection connection, bool isRaw)
			{
				var scope = new ArchiveDbScope(archiveConfig, subConfig);

				DBConnectionLogger connectionLogger;
				// The transaction that belongs to the registered logger is written straight into
				// the scope through the out argument, so it is set even before the branch runs.
				if (connection.TryGetDbConnectionLogger(archiveConfig.c1ed7a81680992e6ebdc7a3d1b27b1f39, out connectionLogger, out scope.c8913f5543dad62f56a66882881b39f69))
				{
					NorneniaArchiveConnection.c65a8a05e37c298328e047659a84b7abe entry;
					// If this second lookup also finds an entry under the same archive key, the
					// scope refuses to pick between them and throws instead of returning.
					if (connection.c306c670bc5f34372580e8e857beeddc9(archiveConfig.c1ed7a81680992e6ebdc7a3d1b27b1f39, out entry))
					{
						throw new InvalidOperationException(string.Format(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(61886), archiveConfig.c1ed7a81680992e6ebdc7a3d1b27b1f39, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(62280), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(62311)));
					}
					scope.cf0367d235f0b24f1466514412b6fdf5b = connectionLogger;
					scope.OwnsConnection = false;
				}
				else if (!connection.TryGetDbConnection(archiveConfig.c1ed7a81680992e6ebdc7a3d1b27b1f39, out scope.cf0367d235f0b24f1466514412b6fdf5b, out scope.c8913f5543dad62f56a66882881b39f69))
				{
					// Fallback when nothing is registered for this key: a fresh connection and a
					// transaction begun on it, both disposed by this scope later.
					scope.cf0367d235f0b24f1466514412b6fdf5b = archiveConfig.c2318e80199abfea9c86c1b6c2ef58959();
					scope.c8913f5543dad62f56a66882881b39f69 = scope.cf0367d235f0b24f1466514412b6fdf5b.BeginTransaction();
					scope.OwnsConnection = true;
				}
				else
				{
					scope.OwnsConnection = false;
				}

				// Set last, after the connection choice, so a throw above leaves no scope returned
				// at all.
				scope.IsRaw = isRaw;
				return scope;
			}

			/// <summary>
			/// Commands are always bound to the scope's current transaction; after Commit has
			/// cleared it, new commands get a null transaction.
			/// </summary>
			public NorneniaDBCommand CreateCommand()
			{
				return cf0367d235f0b24f1466514412b6fdf5b.CreateCommand(c8913f5543dad62f56a66882881b39f69);
			}

			public NorneniaDBCommand CreateCommand(string commandText)
			{
				return cf0367d235f0b24f1466514412b6fdf5b.CreateCommand(c8913f5543dad62f56a66882881b39f69, commandText);
			}

			public DBCommandLogger CreateCommandLogger()
			{
				// Only a scope built on a registered connection logger can produce command
				// loggers; all other scopes throw InvalidOperationException with the archive key
				// in the message.
				if (this.HasConnectionLogger)
				{
					return ((DBConnectionLogger)this.cf0367d235f0b24f1466514412b6fdf5b).CreateCommandLogger(this.c8913f5543dad62f56a66882881b39f69);
				}
				throw new InvalidOperationException(string.Format(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(62354), this.ArchiveConfig.c1ed7a81680992e6ebdc7a3d1b27b1f39, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(62311)));
			}

			public DBCommandLogger CreateCommandLogger(string commandText)
			{
				if (this.HasConnectionLogger)
				{
					return ((DBConnectionLogger)this.cf0367d235f0b24f1466514412b6fdf5b).CreateCommandLogger(this.c8913f5543dad62f56a66882881b39f69, commandText);
				}
				throw new InvalidOperationException(string.Format(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(62354), this.ArchiveConfig.c1ed7a81680992e6ebdc7a3d1b27b1f39, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(62311)));
			}

			/// <summary>
			/// For an owned connection the transaction is disposed before the connection it belongs
			/// to; for a borrowed one both references are only cleared, so the registered
			/// connection stays open for its owner. Audit entries are written after the connection
			/// is released, so the writer does not run inside this scope's transaction.
			/// </summary>
			public void Dispose()
			{
				if (this.OwnsConnection)
				{
					if (this.c8913f5543dad62f56a66882881b39f69 != null)
					{
						this.c8913f5543dad62f56a66882881b39f69.Dispose();
						this.c8913f5543dad62f56a66882881b39f69 = null;
					}
					if (this.cf0367d235f0b24f1466514412b6fdf5b != null)
					{
						this.cf0367d235f0b24f1466514412b6fdf5b.Dispose();
						this.cf0367d235f0b24f1466514412b6fdf5b = null;
					}
				}
				else
				{
					this.cf0367d235f0b24f1466514412b6fdf5b = null;
					this.c8913f5543dad62f56a66882881b39f69 = null;
				}
				if (this.AuditEntries != null)
				{
					// write collected audit log entries to database
					NorneniaArchiveAccessInt.NorneniaArchiveConnection.c85698d9e437efbd78804158deab368c5(this.AuditEntries, this.AuditFlag);
				}

				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Builds a short description from a fixed format; a missing configuration or
			/// sub-configuration is replaced by the same fixed text, and the connection appears as
			/// one of two fixed texts depending on whether it is still held.
			/// </summary>
			public override string ToString()
			{
				string format = A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(62596);
				string archiveText = ArchiveConfig == null ? A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(62619) : ArchiveConfig.ToString();
				string subText = SubConfig == null ? A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(62619) : SubConfig.ToString();
				string connectionText = this.cf0367d235f0b24f1466514412b6fdf5b == null ? A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(62651) : A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(62628);
				return string.Format(format, archiveText, subText, connectionText);
			}

			/// <summary>
			/// Commits only a transaction this scope began; for a borrowed one it just clears the
			/// reference and leaves committing to the owner. The connection is not closed here, so
			/// Dispose is still needed after Commit, and since the transaction is then null Dispose
			/// only disposes the connection.
			/// </summary>
			public void Commit()
			{
				// close transaction
				if (this.OwnsConnection)
				{
					if (this.c8913f5543dad62f56a66882881b39f69 != null)
					{
						this.c8913f5543dad62f56a66882881b39f69.Commit();
						this.c8913f5543dad62f56a66882881b39f69 = null;
						return;
					}
				}
				else
				{
					this.c8913f5543dad62f56a66882881b39f69 = null;
				}
			}
		}

		/// <summary>
		/// Plain holder of plugin and name data for one client, with no behaviour of its own;
		/// entries live in the static clientInfos map.
		/// </summary>
		internal class ClientInfoEntry
		{
			public Plugin ArchivePlugin;
			public List<IPlugIn> ClientPlugins;
			public string ClientName;
			public List<string> Names;
			public ClientInfoEntry() { }
		}

		//
		// Establish a connection, given the specified user name and location
		//
		public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
		{
			#region Fields

			/// <summary>
			/// Static, so every connection in the process shares these client entries keyed by an
			/// int.
			/// </summary>
			private static IDictionary<int, ClientInfoEntry> clientInfos;
			// The user specified at connection time.
			private readonly PAUser user;
			private const int DefaultTimeout = 300000; // 5 minutes
			/// <summary>
			/// Static, unlike the per-connection config field that the constructor fills.
			/// </summary>
			private static A.c5a797b628ed18a064b58fea3e33ce57a sharedConfig;

			private const string ItemStatusColumn = "ITEM_STATUS";
			private const string WebDavNameColumn = "WEBDAVNAME";
			private const string DocFileSizeColumn = "DOCFILESIZE";
			private const string AclIdColumn = "ACL_ID";
			private const string AclAssignmentTypeColumn = "ACL_ASSIGNMENT_TYPE";
			private const string DocSysTypeColumn = "DOCSYSTYPE";

			// The tenant of the user specified at connection time.
			private readonly int tenantId;
			// The user name specified at connection time
			private readonly string userName;

			// The machine name where the connection has been created
			private readonly string userMachine;

			// sequence number shared by all connections
			private static int sequence;
			// The location used by this connection
			private readonly int location;
			/// <summary>
			/// Raw mode flag fixed at construction; the ConnectRaw overloads pass true, the Connect
			/// overloads false.
			/// </summary>
			private bool isRaw;
			private HsmFileAccess hsmFileAccess;
			private Nornenia3FileAccess nornenia3FileAccess;
			private NorneniaLocalStorageAccess localStorageAccess;
			private A.c5a797b628ed18a064b58fea3e33ce57a config;
			/// <summary>
			/// Sorted by a short key; ArchiveDbScope.Create looks up registered connections and
			/// loggers through this connection, using the archive configuration's key.
			/// </summary>
			private SortedList<short, c65a8a05e37c298328e047659a84b7abe> connectionEntries;
			private SortedList<short, c60f97cd612fe96ec143caca0b2795e0a> loggerEntries;

			#endregion Fields

			#region Constructors

			/// <summary>
			/// Name-only overload: forwards with 0 and null as the two extra arguments, so no user
			/// id or tenant is supplied.
			/// </summary>
			internal NorneniaArchiveConnection(string userName,
				string userMachine, int location,
				bool isRaw)
				: this(userName, userMachine, location, isRaw, 0, null)
			{
			}

			internal NorneniaArchiveConnection(PAUser user,
				string userMachine, int location,
				bool isRaw)
			{
				// A null user gives an anonymous connection: name, machine and user are null and
				// tenant is 0, even if a machine name was passed in.
				if (user == null)
				{
					this.user = null;
					this.userName = null;
					this.tenantId = 0;

					this.userMachine = null;
				}
				else
				{
					// Machine names are lower-cased; an empty or null value falls back to this
					// process's machine name, so "HOST1" and "host1" end up the same.
					this.userMachine = string.IsNullOrEmpty(userMachine) ? System.Environment.MachineName.ToLower() : userMachine.ToLower();
					this.userName = user.Name;
					this.tenantId = user.TenantId;
					this.user = user;
				}
				this.isRaw = isRaw;
				log.InfoFormat(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(90314), new object[]{this.userName,
					this.userMachine,
					location,
					isRaw});

				// The session-created check runs before the configuration is loaded, so a refused
				// session throws NorneniaConnectionRefused without creating any file access
				// objects.
				if (c5c8690082be1a7616736cbb34cfaa3c7.ce7fb5050fc95c2ecf580a482d09ec1a8(this, SessionEventType.Created))
				{
					throw new NorneniaConnectionRefused(this, this.userName, this.userMachine);
				}

				this.config = cdae11fd89f135e9208dcc2c7ea5d5b4d();

				// load file access layer
				this.hsmFileAccess = new HsmFileAccess(this.config.c3224ead28e56264ebcbae14f1a685537, this.config.cfedd19bff1dbd054754b79a9c5f0b3ea, this.config.c3f2a7739c32e5e079088cb69600bb5a0);
				this.hsmFileAccess.AsciiFileNames = this.config.cf0d46c5b88d28069269e0e76aac13b22;
				// Location 0 means the configuration's default location; any other value is kept
				// as given.
				this.location = (location == 0) ? this.config.cedeaf6085347d7c88d73bb7d0d66b630 : location;

				// Local storage access exists only when the configuration holds a non-empty value
				// for it; otherwise the field stays null.
				if (!string.IsNullOrEmpty(this.config.ca0c92861f580e289bd046e7897604e88))
				{
					this.localStorageAccess = new NorneniaLocalStorageAccess(this.config.ca0c92861f580e289bd046e7897604e88);
				}
			}

			#endregion Constructors
		}

		public override object InitializeLifetimeService()
		{
			return null; // keep alive "forever"
		}

		public override string ConfigFile
		{
			get
			{
				// Returns null while no configuration loader has been set up yet.
				NorneniaConfigLoader loader = NorneniaArchiveConnection.configLoader;
				if (loader == null)
				{
					return null;
				}
				return loader.FilePath;
			}
		}

		public string ConfigHash
		{
			get { return NorneniaArchiveConnection.ConfigHash; }
		}

		public static void ResetConfiguration()
		{
			// Reload with no explicit file, watching for changes, with plugins, without all states
			// and outside any caller transaction.
			ResetConfiguration(null, true);
		}

		public static void ResetConfiguration(string configFile, bool watchForChanges)
		{
			NorneniaArchiveConnection.cf6434dc01b7147642f20ddff250c41ec(configFile, watchForChanges, false, false, null, null);
		}

		/// <summary>
		/// Avoids a reload when the requested file is already the one in use. Both paths are made
		/// absolute and compared case-insensitively, so "C:\cfg\a.config" and "c:\CFG\a.config"
		/// count as equal. If they differ, the file is loaded once more to get the path the loader
		/// really resolves, and that is compared again; any exception from this probe is ignored
		/// and the code falls through to a full reload.
		/// </summary>
		public static NorneniaArchiveAccess ConnectConfiguration(string configFile)
		{
			NorneniaConfigLoader loader = NorneniaArchiveConnection.configLoader;
			string currentFile = loader == null ? null : loader.FilePath;
			if (!string.IsNullOrEmpty(currentFile))
			{
				currentFile = Path.GetFullPath(currentFile);
			}
			// An empty or null argument is kept as is, so it matches only when the current path is
			// equally empty or null; "" and null are not equal here.
			string requestedFile = string.IsNullOrEmpty(configFile) ? configFile : Path.GetFullPath(configFile);
			if (string.Equals(currentFile, requestedFile, StringComparison.OrdinalIgnoreCase))
			{
				return Single;
			}
			try
			{
				// A load that yields no configuration or no file path becomes the empty string,
				// which then cannot match a non-empty current path.
				requestedFile = new NorneniaConfigLoader().Load(configFile, false)?.CurrentConfiguration?.FilePath ?? string.Empty;
				if (string.Equals(currentFile, requestedFile, StringComparison.OrdinalIgnoreCase))
				{
					return Single;
				}
			}
			catch (Exception)
			{
			}
			// Full reload with watching on, plugins loaded and not all states; the same shared
			// instance is returned either way.
			ResetConfiguration(configFile, true, false, false);
			return Single;
		}

		public static void ResetConfiguration(string configFile, bool watchForChanges, bool withoutPlugins)
		{
			ResetConfiguration(configFile, watchForChanges, withoutPlugins, false, null, null);
		}

		public static void ResetConfiguration(string configFile, bool watchForChanges, bool withoutPlugins, bool includeAllStates)
		{
			ResetConfiguration(configFile, watchForChanges, withoutPlugins, includeAllStates, null, null);
		}

		public static void ResetConfiguration(string configFile, bool watchForChanges, bool withoutPlugins, NorneniaDBConnection connection, IDbTransaction transaction)
		{
			NorneniaArchiveConnection.cf6434dc01b7147642f20ddff250c41ec(configFile, watchForChanges, withoutPlugins, false, connection, transaction);
		}

		public static void ResetConfiguration(string configFile, bool watchForChanges, bool withoutPlugins, bool includeAllStates, NorneniaDBConnection connection, IDbTransaction transaction)
		{
			NorneniaArchiveConnection.cf6434dc01b7147642f20ddff250c41ec(configFile, watchForChanges, withoutPlugins, includeAllStates, connection, transaction);
		}

		/// <summary>
		/// Uses the connection and transaction carried by the logging context; a null context or a
		/// context without a connection throws ArgumentNullException before any reload starts.
		/// </summary>
		public static void ResetConfiguration(string configFile, bool watchForChanges, bool withoutPlugins, bool includeAllStates, DBContextLogger dbContextLogger)
		{
			DBConnectionLogger connection = dbContextLogger == null ? null : dbContextLogger.Connection;
			if (connection == null)
			{
				throw new ArgumentNullException(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(15815));
			}
			NorneniaArchiveConnection.cf6434dc01b7147642f20ddff250c41ec(configFile, watchForChanges, withoutPlugins, includeAllStates, connection, dbContextLogger.Transaction);
		}

		public override Nornenia.Archive.API.PAUser FindUserByName(string userName)
		{
			return NorneniaArchiveConnection.FindUserByName(userName);
		}

		public override Nornenia.Archive.API.PAUser FindUserById(int userId)
		{
			return NorneniaArchiveConnection.FindUserById(userId);
		}

		/// <summary>
		/// Checks if a nornenia user account table exists on the server
		/// </summary>
		/// <returns>true if a nornenia user account table exists</returns>
		public static bool UserTableExists()
		{
			return NorneniaArchiveConnection.UserTableExists();
		}

		/// <summary>
		/// This method is not called by NORNENIA anymore - we have not deleted the configuration yet because
		/// we need this information to migrate NORNENIA3 settings. Will be deleted soon.
		/// </summary>
		public static void ConfigurationMergeFileToFile(string intoExeFile, string fromExeFile)
		{
			NorneniaArchiveConnection.c630d8328879e995b758956899640ef07(intoExeFile, fromExeFile);
		}

		/// <summary>
		/// This method is not called by NORNENIA anymore - we have not deleted the configuration yet because
		///  we need this information to migrate NORNENIA3 settings. Will be deleted soon.
		/// </summary>
		public static void ConfigurationMergeConfigToConfig(Configuration intoConfig, Configuration fromConfig)
		{
			NorneniaArchiveConnection.c5d0139b9aab5c104dcee0ed15b6814ca(intoConfig, fromConfig);
		}

		/// <summary>
		/// Reads the NORNENIA 3 configuration from the Windows registry (obsolete)
		/// </summary>
		/// <returns>always null</returns>
		[Obsolete("Reading NORNENIA3 settings is not supported any more!", true)]
		public static NorneniaConfigSection ConfigurationReadRegistry()
		{
			return null;
		}

		/// <summary>
		/// This method is called by ManagementTool.exe after plugin import in order to signal NORNENIA that the plugins
		/// have been modified and need to be reloaded (see: UserControlTreePlugIns.onStartStopPropagateChangesPerThread()).
		/// </summary>
		public static void RestartPlugins()
		{
			NorneniaArchiveConnection.c836e5113a3c53d9f85d484d15c6fc390();
		}

		#endregion NorneniaArchiveAccess Members

		/// <summary>
		/// All callers share this one instance; it holds no per-session state, which lives in each
		/// NorneniaArchiveConnection.
		/// </summary>
		public static NorneniaArchiveAccessInt Single
		{
			get { return instance; }
		}

		#region INorneniaArchive Members

		/// <summary>
		/// The name-based overloads pass location 0 when the caller gives none, and 0 for a missing
		/// user id or tenant; Connect and ConnectRaw differ only in the isRaw flag.
		/// </summary>
		[Obsolete("Prefer the overload with the PAUser as argument!")]
		public override INorneniaArchive ConnectRaw(string userName, string userMachine)
		{
			return new NorneniaArchiveConnection(userName, userMachine, 0, true);
		}

		[Obsolete("Prefer the overload with the PAUser as argument!")]
		public override INorneniaArchive ConnectRaw(string userName, string userMachine, int location)
		{
			return new NorneniaArchiveConnection(userName, userMachine, location, true);
		}

		[Obsolete("Prefer the overload with the PAUser as argument!")]
		public override INorneniaArchive Connect(string userName, string userMachine)
		{
			return new NorneniaArchiveConnection(userName, userMachine, 0, false);
		}

		[Obsolete("Prefer the overload with the PAUser as argument!")]
		public override INorneniaArchive Connect(string userName, string userMachine, int location)
		{
			return new NorneniaArchiveConnection(userName, userMachine, location, false);
		}

		[Obsolete("Prefer the overload with the PAUser as argument!")]
		public override INorneniaArchive Connect(string userName, int userId, string userMachine, int location)
		{
			return new NorneniaArchiveConnection(userName, userMachine, location, false, userId, 0);
		}

		[Obsolete("Prefer the overload with the PAUser as argument!")]
		public override INorneniaArchive Connect(string userName, int userId, string userMachine)
		{
			return new NorneniaArchiveConnection(userName, userMachine, 0, false, userId, 0);
		}

		[Obsolete("Prefer the overload with the PAUser as argument!")]
		public override INorneniaArchive ConnectRaw(string userName, int userId, string userMachine)
		{
			return new NorneniaArchiveConnection(userName, userMachine, 0, true, userId, 0);
		}

		[Obsolete("Prefer the overload with the PAUser as argument!")]
		public override INorneniaArchive ConnectRaw(string userName, int userId, string userMachine, int location)
		{
			return new NorneniaArchiveConnection(userName, userMachine, location, true, userId, 0);
		}

		[Obsolete("Prefer the overload with the PAUser as argument!")]
		public override INorneniaArchive Connect(string userName, int userId, int tenantId, string userMachine, int location)
		{
			return new NorneniaArchiveConnection(userName, userMachine, location, false, userId, tenantId);
		}

		[Obsolete("Prefer the overload with the PAUser as argument!")]
		public override INorneniaArchive Connect(string userName, int userId, int tenantId, string userMachine)
		{
			return new NorneniaArchiveConnection(userName, userMachine, 0, false, userId, tenantId);
		}

		[Obsolete("Prefer the overload with the PAUser as argument!")]
		public override INorneniaArchive ConnectRaw(string userName, int userId, int tenantId, string userMachine)
		{
			return new NorneniaArchiveConnection(userName, userMachine, 0, true, userId, tenantId);
		}

		[Obsolete("Prefer the overload with the PAUser as argument!")]
		public override INorneniaArchive ConnectRaw(string userName, int userId, int tenantId, string userMachine, int location)
		{
			return new NorneniaArchiveConnection(userName, userMachine, location, true, userId, tenantId);
		}

		/// <summary>
		/// The optional location of 0 is replaced by the configuration's default location in the
		/// PAUser constructor.
		/// </summary>
		public override INorneniaArchive ConnectRaw(Nornenia.Archive.API.PAUser paUser, string userMachine, int location = 0)
		{
			return new NorneniaArchiveConnection(paUser, userMachine, location, true);
		}

		public override INorneniaArchive Connect(Nornenia.Archive.API.PAUser paUser, string userMachine, int location = 0)
		{
			return new NorneniaArchiveConnection(paUser, userMachine, location, false);
		}
		#endregion INorneniaArchive Members

		#region Static Methods

		/// <summary>
		/// Two property maps are equal when they have the same count, every key of the first exists
		/// in the second, and each pair agrees on Type, Value and Changed. The count check first is
		/// what makes a one-way key scan enough: {a,b} against {a,c} has equal counts but fails
		/// when b is not found.
		/// </summary>
		internal static bool CompareUserProps(IDictionary<string, IDescValue> props1, IDictionary<string, IDescValue> props2)
		{
			int count = props1.Count;
			if (props2.Count != count)
				return false;

			foreach (string key in props1.Keys)
			{
				IDescValue left = props1[key];
				IDescValue right;
				if (!props2.TryGetValue(key, out right))
					return false;

				if (left.Type != right.Type)
					return false;

				// Both values present: IComparable values must compare as 0, others are compared
				// with the != operator; exactly one null value makes the maps unequal, two nulls
				// count as equal.
				if (left.Value != null && right.Value != null)
				{
					IComparable comp = left.Value as IComparable;
					if (comp != null)
					{
						if (comp.CompareTo(right.Value) != 0)
							return false;
					}
					else if (left.Value != right.Value)
						return false;
				}
				else if (left.Value != null || right.Value != null)
					return false;

				if (left.Changed != right.Changed)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Determines if two content are equal. Ignoring the actual content (byte stream data)
		/// </summary>
		public static bool CompareConts(IList<IContent> c1, IList<IContent> c2)
		{
			// Contents are matched by position, so the same items in a different order are not
			// equal.
			int count = c1.Count;
			if (c2.Count != count)
				return false;

			for (int i = 0; i < count; ++i)
			{
				if (!CompareCont(c1[i], c2[i]))
					return false;
			}

			return true;
		}

		public static bool CompareCont(IContent c1, IContent c2)
		{
			if (!NorneniaArchiveAccessInt.CompareUserProps(c1.UserProps, c2.UserProps))
				return false;

			if (c1.ConId != c2.ConId)
				return false;

			// The cheap HsmID check runs before the full Equals on the file id; the version is
			// compared last.
			if (c1.File.Id.HsmID != c2.File.Id.HsmID)
				return false;

			if (!c1.File.Id.Equals(c2.File.Id))
				return false;

			return c1.Version == c2.Version;
		}

		public static bool CompareDoc(IDocument d1, IDocument d2)
		{
			return CompareDoc(d1, d2, true);
		}

		/// <summary>
		/// Property maps are always compared; content lists only when bCompareContent is true, and
		/// the two-argument overload passes true.
		/// </summary>
		public static bool CompareDoc(IDocument d1, IDocument d2, bool bCompareContent)
		{
			if (!NorneniaArchiveAccessInt.CompareUserProps(d1.UserProps, d2.UserProps))
				return false;

			if (bCompareContent)
				return NorneniaArchiveAccessInt.CompareConts(d1.Contents, d2.Contents);

			return true;
		}
		#endregion Static Methods
	}
}
