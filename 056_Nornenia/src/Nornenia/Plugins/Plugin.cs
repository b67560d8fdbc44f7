/*
 * Represents one plugin stored as a plugin row plus file rows in database tables. It loads its
 * settings and files, can write the files into a folder named after the plugin, saves changes
 * back, and can delete itself. It runs its assemblies either in a new AppDomain or in the caller's
 * domain. Load fills the fields, the files list and Path. Execute, GetObject, GetFilePath and
 * ConfigFile call EnsureRunning first, which starts a stopped plugin and turns on the folder
 * watcher. A change in that folder marks the plugin ShutDown and starts one delayed stop thread,
 * and the next use starts it again. Status, loader, domain and files are shared by all these
 * paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using log4net;
using System.Runtime.CompilerServices;

using Database;
using Nornenia.DB;
using Nornenia.DB.Data;
using static Nornenia.DB.DBAccess;

namespace Nornenia.Plugins
{
	/// <summary>
	/// Properties marked XmlAttribute are written by XML serialization; the loader, domain, watcher
	/// and derived file lists carry XmlIgnore or are plain fields.
	/// </summary>
	[Serializable]
	public class Plugin : IDisposable
	{
		#region Public EventHandlers

		/// <summary>
		/// Raised first in Stop, while the loader and domain are still alive, with null event args.
		/// </summary>
		public event EventHandler OnBeforeStop;
		/// <summary>
		/// Raised last in Stop, after the loader is disposed, the domain unloaded and status set to
		/// Stopped.
		/// </summary>
		public event EventHandler OnAfterStop;
		/// <summary>
		/// Raised at the end of Run, once status is Running.
		/// </summary>
		public event EventHandler OnStart;

		#endregion

		#region Protected Member variables

		private static readonly ILog log =
			LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		#endregion

		#region Private Member variables

		// Data Members
		private int id;
		private string name;
		private int version;
		private string internalId;
		private string componentId;
		private bool executeInAppDomain;
		private string type;
		/// <summary>
		/// Holds assemblies, config and other files together; AssembliesOnly, OtherFilesOnly and
		/// ConfigFile filter it by FileType.
		/// </summary>
		private List<PluginFile> files;
		private List<string> pluggableTypes;

		// Running state Members
		private PluginStatus status;
		/// <summary>
		/// Only the Watch setter enables its events, and that setter copies Path into the watcher
		/// before doing so.
		/// </summary>
		private FileSystemWatcher pluginWatcher;
		private string path;
		/// <summary>
		/// Stays null when the plugin runs inside the caller's AppDomain; Stop unloads it only when
		/// set.
		/// </summary>
		private AppDomain domain = null;
		/// <summary>
		/// Non-null between Run and Stop; Execute and GetObject call into it after EnsureRunning.
		/// </summary>
		private AssemblyLoadProxy loader = null;
		private bool active;
		/// <summary>
		/// Guarded by lock(this) so at most one delayed stop thread exists at a time.
		/// </summary>
		private bool stopThreadActive;

		#endregion

		#region CTOR and DTOR implementation

		/// <summary>
		/// An id of -1 marks a plugin that has never been saved, which makes Save insert rather
		/// than update. The watcher handlers are attached here, but events stay off until Watch is
		/// set to true.
		/// </summary>
		public Plugin()
		{
			// data members
			InternalID = null;
			path = null;
			id = -1;
			version = 1;
			executeInAppDomain = false;
			status = PluginStatus.Stopped;
			active = true;
			files = new List<PluginFile>();
			pluggableTypes = new List<string>();

			this.pluginWatcher = new FileSystemWatcher();
			// Changes to any file in the plugin folder itself trigger an automatic stop;
			// subfolders are ignored.
			this.pluginWatcher.Filter = "*.*";
			this.pluginWatcher.IncludeSubdirectories = false;
			this.pluginWatcher.EnableRaisingEvents = false;
			this.pluginWatcher.Changed += WatcherActionHandler;
			this.pluginWatcher.Created += WatcherActionHandler;
			this.pluginWatcher.Deleted += WatcherActionHandler;
			this.pluginWatcher.Renamed += WatcherRenamedHandler;
		}

		/// <summary>
		/// Takes the plugin type from the context's NameSpace; all other fields keep the defaults
		/// of the parameterless constructor.
		/// </summary>
		public Plugin(PluginContext context) : this()
		{
			this.Type = context.NameSpace;
		}

		#endregion

		#region Public Member variables

		// Data Members

		[XmlAttribute]
		public int ID
		{
			get { return id; }
			set { id = value; }
		}

		[XmlAttribute]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		[XmlAttribute]
		public FrameworkRuntime Runtime { get; set; } = FrameworkRuntime.NetFramework;

		/// <summary>
		/// A NetStandard plugin matches any runtime; otherwise the runtimes must be equal, e.g. a
		/// NetFramework plugin is compatible with NetFramework only.
		/// </summary>
		public bool IsRuntimeCompatible(FrameworkRuntime runtime) => Runtime == FrameworkRuntime.NetStandard || Runtime == runtime;

		[XmlAttribute]
		public int Version
		{
			get { return version; }
			set { version = value; }
		}

		[XmlAttribute]
		public string InternalID
		{
			get { return internalId; }
			set { internalId = value; }
		}

		[XmlAttribute]
		public string ComponentID
		{
			get { return componentId; }
			set { componentId = value; }
		}

		[XmlIgnore]
		internal AssemblyLoadProxy Loader
		{
			get { return loader; }
			set { loader = value; }
		}

		[XmlIgnore]
		public AppDomain Domain
		{
			get { return domain; }
			set { domain = value; }
		}

		/// <summary>
		/// Reads and sets the watcher's EnableRaisingEvents; the watcher path is assigned only when
		/// enabling and Path is non-empty.
		/// </summary>
		public bool Watch
		{
			get { return pluginWatcher.EnableRaisingEvents; }
			set
			{
				if (!string.IsNullOrEmpty(Path) && value)
				{
					pluginWatcher.Path = Path;
				}
				pluginWatcher.EnableRaisingEvents = value;
			}
		}

		[XmlIgnore]
		public string Path
		{
			get { return path; }
			set
			{
				if (this.path != value)
				{
					this.path = value.Replace("file:///", string.Empty);
					if (!string.IsNullOrEmpty(this.path))
					{
						if (!System.IO.Directory.Exists(this.path))
						{
							System.IO.DirectoryInfo dirInfo = System.IO.Directory.CreateDirectory(this.path);
						}
					}
				}
			}
		}
	
		public bool ExecuteInAppDomain
		{
			get { return executeInAppDomain; }
			set { executeInAppDomain = value; }
		}

		public string Type
		{
			get { return type; }
			set { type = value; }
		}

		public bool Active
		{
			get { return active; }
			set { active = value; }
		}

		#endregion

		#region Public functions and Properties
		[XmlIgnore]
		public List<string> PluggableTypes
        {
			get { return this.pluggableTypes; }
        }

		public List<PluginFile> Files
		{
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Reviewed. Admin are free to flood the system.")]
			get { return files; }
			set { this.files = value; }
		}

		/// <summary>
		/// Marked obsolete as an error, so any code that reads it fails to compile. It builds new
		/// PluginAssembly objects from the assembly files.
		/// </summary>
		[Obsolete("Use the property 'AssembliesOnly' which returns the Nornenia.Plugins.PluginFile class instead! The list returned by this function is only a copy!", true)]
		[XmlIgnore]
		public List<PluginAssembly> Assemblies
		{
			get
			{
				List<PluginAssembly> res = new List<PluginAssembly>();
				foreach (PluginFile file in this.AssembliesOnly)
				{
					PluginAssembly pAss = new PluginAssembly();

					pAss.AssemblyContent = file.FileContent;
					pAss.AssemblyFQN = file.AssemblyFQN;
					pAss.AssemblyFullname = file.FileFullname;
					pAss.AssemblyLastModified = file.FileLastModified;
					pAss.AssemblyName = file.FileName;
					pAss.Id = file.Id;
					pAss.Plugin = pAss.Plugin;

					res.Add(pAss);
				}
				return res;
			}
		}

		/// <summary>
		/// FindAll returns a new list on each call, but its items are the same PluginFile objects
		/// held in files.
		/// </summary>
		[XmlIgnore]
		public List<PluginFile> AssembliesOnly
		{
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Reviewed. Admin are free to flood the system.")]
			get
			{
				return this.files.FindAll(delegate(PluginFile pf) { return pf.FileType == FileType.Assembly; });
			}
		}

		[XmlIgnore]
		public List<PluginFile> OtherFilesOnly
		{
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Reviewed. Admin are free to flood the system.")]
			get
			{
				return this.files.FindAll(delegate(PluginFile pf) { return pf.FileType == FileType.Other; });
			}
		}

		/// <summary>
		/// Compares names case-insensitively and returns the first match, or null when none
		/// matches.
		/// </summary>
		public PluginFile FindFileByName(string fileName)
		{
			foreach (PluginFile file in files)
			{
				if (string.Compare(fileName, file.FileName, true) == 0) return file;
			}
			return null;
		}
		/// <summary>
		/// Same lookup as FindFileByName, matched on the assembly FQN instead, also
		/// case-insensitive.
		/// </summary>
		public PluginFile FindFileByFQN(string assemblyFQN)
		{
			foreach (PluginFile file in files)
			{
				if (string.Compare(assemblyFQN, file.AssemblyFQN, true) == 0) return file;
			}
			return null;
		}

		/// <summary>
		/// The watcher is switched off first so no file event can schedule another stop while Stop
		/// releases the loader and domain.
		/// </summary>
		public void Dispose()
		{
			Watch = false;
			Stop();
		}

		#region History

		/// <summary>
		/// Every Load overload forwards to LoadInternal. It saves to disk and does not force
		/// overwrite unless the overload says otherwise.
		/// </summary>
		[Obsolete("Switch to the overload with the DBContextLogger. This overload will be removed in the 2021.1 release!")]
		public void Load(NorneniaDBConnection connection, PluginContext context)
		{
			LoadInternal(connection, null, context, true, false);
		}

		/// <summary>
		/// Throws ArgumentNullException when the logger context or its connection is null; the
		/// context's own transaction is passed on.
		/// </summary>
		public void Load(DBContextLogger dbContextLogger, PluginContext context)
		{
			DBConnectionLogger dbCn = dbContextLogger?.Connection;
			if (dbCn is null)
				throw new ArgumentNullException(nameof(dbContextLogger));

			LoadInternal(dbCn, dbContextLogger.Transaction, context, true, false);
		}

		/// <summary>
		/// Loads a plugin with all its properties and files.
		/// </summary>
		/// <param name="connection">Database connection</param>
		/// <param name="transaction">Database transaction</param>
		/// <param name="context">PluginContext this plugin belongs to, which contains meta information about tables and the base directory.</param>
		public void Load(NorneniaDBConnection connection, IDbTransaction transaction, PluginContext context)
		{
			LoadInternal(connection, transaction, context, true, false);
		}

		/// <summary>
		/// Loads a plugin with all its properties and files.
		/// </summary>
		/// <param name="connection">Database connection</param>
		/// <param name="transaction">Database transaction</param>
		/// <param name="context">PluginContext this plugin belongs to, which contains meta information about tables and the base directory.</param>
		/// <param name="forceOverwrite">If set to true, the plugin will overwrite all the files on the local machine</param>
		public void Load(NorneniaDBConnection connection, IDbTransaction transaction, PluginContext context, bool forceOverwrite)
		{
			LoadInternal(connection, transaction, context, true, forceOverwrite);
		}

		[Obsolete("Switch to the overload with the DBContextLogger. This overload will be removed in the 2021.1 release!")]
		public void Load(NorneniaDBConnection connection, PluginContext context, bool saveToDisk)
		{
			LoadInternal(connection, null, context, saveToDisk, false);
		}

		public void Load(DBContextLogger dbContextLogger, PluginContext context, bool saveToDisk)
		{
			var dbCn = dbContextLogger?.Connection;
			if (dbCn is null)
				throw new ArgumentNullException(nameof(dbContextLogger));
			LoadInternal(dbCn, dbContextLogger.Transaction, context, saveToDisk, false);
		}

		public void Load(DBContextLogger dbContextLogger, PluginContext context, bool saveToDisk, bool forceOverwrite)
		{
			DBConnectionLogger dbCn = dbContextLogger?.Connection;
			if (dbCn is null)
				throw new ArgumentNullException(nameof(dbContextLogger));

			LoadInternal(dbCn, dbContextLogger.Transaction, context, saveToDisk, forceOverwrite);
		}

		/// <summary>
		/// Returns the column index, or -1 when the reader throws IndexOutOfRangeException for a
		/// missing column, logging a warning in that case.
		/// </summary>
		private static int GetIntDBOrdinalCaseInsensitive(IDataReader dr, string fieldName)
        {
			try
            {
				return dr.GetOrdinal(fieldName);
            }
			catch(IndexOutOfRangeException)
            {
				log.WarnFormat("No " + fieldName + " was returened by the SP query! We assume the genereted PostgreSQL/Oracle Function is still incompatible. " +
					"Please update framework DB functions and reinstall the plugin cause it is missing the new field.");
				return -1;
			}
        }

		/// <summary>
		/// ID must be set before calling, because both queries select by it. The plugin row fills
		/// the fields, and each file row becomes a PluginFile linked back to this plugin. Files are
		/// written to disk only when saveToDisk is true.
		/// </summary>
		internal void LoadInternal(NorneniaDBConnection connection, IDbTransaction transaction, PluginContext context, bool saveToDisk, bool forceOverwrite, bool fromMainQuery = false)
		{
			using (new NorneniaStopWatch(log, "Loading plugin"))
			{
				// Set when the file_type column is missing; all further files are then treated as assemblies
				bool labelAsOther = false;

				// Loading the basic information
				string loadingCommand;
				if (!fromMainQuery)
					loadingCommand = "select * from " + context.PluginFullTableName;
				else
					loadingCommand = "SELECT main.*, main.AssemblyFQNDictionary FROM " + context.PluginFullTableName + " main";
        
				// Selects the plugin row for the current id; a missing row ends the load with an
				// exception before any file is touched.
				using (IDataReader rd = connection.ExecuteSelect(transaction, loadingCommand, "id", id))
				{
					if (!rd.Read())
						throw new Exception(String.Format("Plugin with ID {0} has no entry in the table PLUGIN.", id));
					name = rd.GetValue<string>("name");
					internalId = rd.GetValue<string>("internal_id");
					componentId = rd.GetValue<string>("component_id");
					version = Convert.ToInt32(rd.GetValue<object>("version"));
					executeInAppDomain = Convert.ToBoolean(rd.GetValue<object>("execute_in_appdomain", true));
					type = rd.GetValue<string>("type");
					active = Convert.ToBoolean(rd.GetValue<object>("active"));

					// is there a runtime field
					int ord = GetIntDBOrdinalCaseInsensitive(rd, "runtime");
					// A missing runtime column gives NetFramework; otherwise the stored string is
					// parsed with NetFramework as the fallback.
					Runtime = (ord < 0) ? FrameworkRuntime.NetFramework: rd.GetStringEnum("runtime", FrameworkRuntime.NetFramework);
				}

				if (saveToDisk)
				{
					// The folder is PluginDirectory combined with Name-ID, e.g. "Reports-12".
					// Setting Path already creates a missing folder.
					Path = System.IO.Path.Combine(context.PluginDirectory, Name + "-" + ID.ToString());
					if (!System.IO.Directory.Exists(Path))
					{
						System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(Path);
					}
					else if (forceOverwrite)
					{
						// With forceOverwrite an existing folder is removed recursively and
						// created again. A failed delete is only logged, and the files are then
						// rewritten into whatever is left.
						try
						{
							System.IO.Directory.Delete(Path, true);
						}
						catch (IOException ex)
						{
							log.Warn("Unable to delete directory '" + Path + "'. Please see exception below!", ex);
						}
						System.IO.Directory.CreateDirectory(Path);
					}
				}

				// Cleaning files
				files.Clear();

				// Loading Files
				using (IDataReader rd = connection.ExecuteSelect(transaction, "select * from " + context.PluginAssemblyFullTableName, "plugin_id", ID))
				{
					// Each row is kept in memory with its content, so Save and GetAvailableTypes
					// can use the bytes without reading the disk.
					while (rd.Read())
					{
						PluginFile file = new PluginFile();
						file.Plugin = this;
						file.Id = Convert.ToInt32(rd.GetValue<object>("id"));
						file.AssemblyFQN = rd.GetValue<string>("assembly_fqn");
						file.FileName = rd.GetValue<string>("assembly_name");
						file.FileLastModified = rd.GetValue<DateTime>("assembly_last_modified");
						file.FileContent = rd.GetValue<byte[]>("assembly_content");  
						// The first row that lacks file_type raises the catch; the flag then makes
						// later rows skip the column and become assemblies directly.
						try
						{
							if (labelAsOther)
							{
								file.FileType = FileType.Assembly;
							}
							else
							{
								file.FileType = (FileType)rd.ConvertValue<int>("file_type");
							}
						}
						catch (IndexOutOfRangeException)
						{
							log.WarnFormat("No file_type field is returned by the query!", new object[0]);
							// Couldn't find the file_type column
							file.FileType = FileType.Assembly;
							labelAsOther = true;
						}

						log.DebugFormat("Loaded plugin '{0}' (ID:{1}) file with name '{2}' and type '{3}'", this.Name, this.ID, file.FileName, file.FileType);

						if (saveToDisk)
						{
							file.FileFullname = System.IO.Path.Combine(Path, file.FileName);
							// A file is rewritten when forced, when it is missing, or when its
							// local write time is not later than the stored time. For example,
							// local 10:00 with stored 10:05 is rewritten, and local 10:10 is kept.
							// Equal times also rewrite.
							if (forceOverwrite || !System.IO.File.Exists(file.FileFullname) || System.IO.File.GetLastWriteTime(file.FileFullname) <= file.FileLastModified)
							{
								int assemblyLen = 0;
								// File.Create truncates an existing file, so the written bytes
								// fully replace the old content.
								using (FileStream fs = System.IO.File.Create(file.FileFullname))
								{
									byte[] info = rd.GetValue<byte[]>("assembly_content");
									fs.Write(info, 0, info.Length);
									assemblyLen = info.Length;
								}
								log.DebugFormat("Loaded plugin '{0}' (ID:{1}) - file with name '{2}' and size {3} Bytes {4} - saved to disk",
									this.Name, this.ID, file.FileName, assemblyLen, forceOverwrite ? "(overridden existing file)" : "");
							}
							else
							{
								log.InfoFormat("Loaded plugin '{0}' (ID:{1}) - file '{2}' up to date (last mod '{3}') ",
									this.Name, this.ID, file.FileName, file.FileLastModified);
							}

						}
						// Every row is added whether written or not; FileFullname is set only when
						// saveToDisk is true.
						files.Add(file);
					}
				}
			}
		}

		#endregion

		#region Save

		/// <summary>
		/// Both Save overloads forward to SaveSubmitLogic with the connection and transaction they
		/// were given.
		/// </summary>
		[Obsolete("Switch to the overload with the DBContextLogger. This overload will be removed in the 2021.1 release!")]
		public void Save(NorneniaDBConnection connection, PluginContext context, IDbTransaction tr)
		{
			SaveSubmitLogic(connection, context, tr);
		}

		public void Save(DBContextLogger dbContextLogger, PluginContext context)
		{
			DBConnectionLogger dbCn = dbContextLogger?.Connection;
			if (dbCn is null)
				throw new ArgumentNullException(nameof(dbContextLogger));

			SaveSubmitLogic(dbCn, context, dbContextLogger.Transaction);
		}

		/// <summary>
		/// A DBConnectionLogger connection selects the logged context and a script logger; any
		/// other connection selects a plain DBContext, so exactly one of the two is non-null. The
		/// script is committed at the end, or marked failed with the exception text before
		/// rethrowing.
		/// </summary>
		void SaveSubmitLogic(NorneniaDBConnection connection, PluginContext context, IDbTransaction transaction)
		{
			DBConnectionLogger decoratedCnx = connection as DBConnectionLogger;
			bool inLoggedContext = decoratedCnx != null;
			
			using (var dbContextLogger = inLoggedContext ? DBContextLogger.CreateExternalDBContext(decoratedCnx, transaction) : null)
			using (var dbContext = inLoggedContext ? null : DBContext.CreateExternalDBContext(connection, transaction))
			using (var dbLogger = dbContextLogger?.Connection.Factory.BeginScript(ScriptType.Login))
			{
				try
				{
					// Save file information/settings into DB
					if (ID == -1)
					{
						// With ID -1 the plugin row is inserted and ID takes the generated key;
						// the file rows below depend on that key for plugin_id.
						if (inLoggedContext)
							ID = ((NorneniaDBConnection)dbContextLogger.Connection).ExecuteInsertID(
								dbContextLogger.Transaction,
								context.DbSchema, context.PluginTableName, "id",
								"name", name,
								"internal_id", InternalID,
								"component_id", ComponentID,
								"execute_in_appdomain", ExecuteInAppDomain,
								"type", Type,
								"version", version,
								"active", active,
								"runtime", this.Runtime.ToString());
						else
							ID = dbContext.Connection.ExecuteInsertID(
								dbContext.Transaction,
								context.DbSchema, context.PluginTableName, "id",
								"name", name,
								"internal_id", InternalID,
								"component_id", ComponentID,
								"execute_in_appdomain", ExecuteInAppDomain,
								"type", Type,
								"version", version,
								"active", active,
								"runtime", this.Runtime.ToString());
					}
					else
					{
						// For an existing plugin, PluginManager.Unload is called with the context
						// and ID before the row is updated.
						PluginManager.Unload(context, ID);
						if (inLoggedContext)
							((NorneniaDBConnection)dbContextLogger.Connection).ExecuteUpdate(dbContextLogger.Transaction, context.DbSchema, context.PluginTableName, "id", ID,
							"name", name,
							"internal_id", InternalID,
							"component_id", ComponentID,
							"execute_in_appdomain", ExecuteInAppDomain,
							"type", Type,
							"version", version,
							"active", active,
							"runtime", this.Runtime.ToString());
						else
							dbContext.Connection.ExecuteUpdate(dbContext.Transaction, context.DbSchema, context.PluginTableName, "id", ID,
							"name", name,
							"internal_id", InternalID,
							"component_id", ComponentID,
							"execute_in_appdomain", ExecuteInAppDomain,
							"type", Type,
							"version", version,
							"active", active,
							"runtime", this.Runtime.ToString());
					}


					// Collects the id of every file that is kept, new or existing, so rows not in
					// this list can be removed afterwards.
					List<int> newIDs = new List<int>();

					// Save files included in the package
					foreach (PluginFile file in files)
					{
						// Content comes from memory when present; otherwise the whole file at
						// FileFullname is read from disk.
						byte[] content = null;
						if (file.FileContent == null)
							using (FileStream fs = System.IO.File.OpenRead(file.FileFullname))
							{
								content = new byte[fs.Length];
								int len = fs.Read(content, 0, (int)fs.Length);
							}
						else
							content = file.FileContent;

						// New files (Id -1) are inserted with their file_type. Existing files are
						// updated with names and content only, so their stored file_type stays as
						// first inserted.
						if (file.Id == -1)
						{
							if (inLoggedContext)
								file.Id = ((NorneniaDBConnection)dbContextLogger.Connection).ExecuteInsertID(
									dbContextLogger.Transaction,
									context.DbSchema, context.PluginAssemblyTableName, "id",
									"plugin_id", ID,
									"assembly_fqn", file.AssemblyFQN,
									"assembly_name", file.FileName,
									"assembly_content", content,
									"file_type", file.FileType);
							else
								file.Id = dbContext.Connection.ExecuteInsertID(
									dbContext.Transaction,
									context.DbSchema, context.PluginAssemblyTableName, "id",
									"plugin_id", ID,
									"assembly_fqn", file.AssemblyFQN,
									"assembly_name", file.FileName,
									"assembly_content", content,
									"file_type", file.FileType);

						} 
						else
						{
							if (inLoggedContext)
								((NorneniaDBConnection)dbContextLogger.Connection).ExecuteUpdate(
									dbContextLogger.Transaction, context.DbSchema, context.PluginAssemblyTableName, "id", file.Id,
								"plugin_id", ID,
								"assembly_fqn", file.AssemblyFQN,
								"assembly_name", file.FileName,
								"assembly_content", content);
							else
								dbContext.Connection.ExecuteUpdate(
									dbContext.Transaction, context.DbSchema, context.PluginAssemblyTableName, "id", file.Id,
								"plugin_id", ID,
								"assembly_fqn", file.AssemblyFQN,
								"assembly_name", file.FileName,
								"assembly_content", content);

						}
						
						newIDs.Add(file.Id);
					}

					// Delete files that are no longer included in the package
					List<int> deleteList = new List<int>();
					// Reads every file row stored for this plugin through the connection and
					// transaction passed in, and queues each id missing from newIDs.
					using (IDataReader rd = connection.ExecuteSelect(transaction, "select * from " + context.PluginAssemblyFullTableName, "plugin_id", ID))
					{
						while (rd.Read())
						{
							int fileId = Convert.ToInt32(rd.GetValue<object>("id"));
							if (!newIDs.Contains(fileId)) deleteList.Add(fileId);
						}
					}

					if (deleteList.Count > 0)
					{
						// One delete command is built with plugin_id fixed; its id parameter is
						// reset for each queued row and executed.
						Dictionary<string, object> deleteParams = new Dictionary<string, object>() { { "plugin_id", ID }, { "id", null } };
						// The logged delete is used when a logger context exists; otherwise the
						// plain context creates the command.
						NorneniaDBCommandBuilder.Delete deleteCommand = dbContextLogger?.Connection.CreateDeleteLogger(dbContextLogger.Transaction, context.PluginAssemblyFullTableName, deleteParams);
						if (deleteCommand == null)
							deleteCommand = dbContext.Connection.CreateDelete(dbContext.Transaction, context.PluginAssemblyFullTableName, deleteParams);

						using (var delete1 = deleteCommand)
						{
							foreach (int fileId in deleteList)
							{
								delete1.SetParamValue("id", fileId);
								int ret = delete1.Execute();
							}
						}
					}

					dbLogger?.CommitScript();

				}
				catch (Exception ex)
				{
					dbLogger?.SetAsFailed(ex.ToString());
					throw;
				}
			}
		}
		#endregion

		#region Delete

		/// <summary>
		/// Forwards with a null transaction, which makes the private Delete open and commit its own
		/// transaction.
		/// </summary>
		[Obsolete("Switch to the overload with the DBContextLogger. This overload will be removed in the 2021.1 release!")]
		public void Delete(NorneniaDBConnection connection, PluginContext context)
		{
			Delete(connection, null, context);
		}
		public void Delete(DBContextLogger dbContextLogger, PluginContext context)
		{
			DBConnectionLogger dbCn = dbContextLogger?.Connection;
			if (dbCn is null)
				throw new ArgumentNullException(nameof(dbContextLogger));

			Delete(dbCn, dbContextLogger.Transaction, context);
		}

		/// <summary>
		/// File rows are deleted before the plugin row. A logged connection, or a missing
		/// transaction, makes this method open, commit and dispose its own transaction. Otherwise
		/// it runs inside the caller's transaction and leaves the commit to the caller.
		/// </summary>
		void Delete(NorneniaDBConnection connection, IDbTransaction transaction, PluginContext context)
		{
			using (new NorneniaStopWatch(log, "Deleting plugin " + ID.ToString()))
			{
			DBConnectionLogger decoratedConn = connection as DBConnectionLogger;
			bool isCLoggedContext = decoratedConn != null;

			bool shouldCommit = isCLoggedContext || transaction == null;
			IDbTransaction tr = shouldCommit ? connection.BeginTransaction() : transaction;
			try
			{
				// The logged context is built with the caller's transaction, while both deletes
				// run on tr.
				using (var dbLoggerContext = isCLoggedContext ? DBContextLogger.CreateExternalDBContext(decoratedConn, transaction) : null)
				using (var dbContext = isCLoggedContext ? null : DBContext.CreateExternalDBContext(connection, tr))
				using (var dbLogger = dbLoggerContext?.Connection.Factory.BeginScript(ScriptType.Login))
				{
					try
					{
						if (dbLoggerContext is null)
							dbContext.Connection.ExecuteDelete(tr, context.PluginAssemblyFullTableName, "plugin_id", ID);
						else
							dbLoggerContext.Connection.ExecuteDelete(tr, context.PluginAssemblyFullTableName, "plugin_id", ID);

						if (dbLoggerContext is null)
							dbContext.Connection.ExecuteDelete(tr, context.PluginFullTableName, "id", ID);
						else
							dbLoggerContext.Connection.ExecuteDelete(tr, context.PluginFullTableName, "id", ID);

						if (shouldCommit)
							tr.Commit();

						dbLogger?.CommitScript();
					}
					catch (Exception ex)
					{
						dbLogger?.SetAsFailed(ex.ToString());
						throw;
					}
				}
			}
			finally
			{
				// Disposes only a transaction this method began; a caller's transaction is left
				// open.
				if (shouldCommit)
					tr.Dispose();
			}
			}
		}
		#endregion
		#endregion

		#region Overlays: Running-related

		/// <summary>
		/// Starts the plugin if needed, then forwards the type, method and arguments to the loader.
		/// </summary>
		public Object Execute(string typeName, string methodName, Type[] methodParamTypes, Object[] methodParams)
		{
			// Check Status
			EnsureRunning();
			return loader.CreateAndInvoke(typeName, methodName, methodParamTypes, methodParams);
		}

		/// <summary>
		/// Matches Other-type files only, case-insensitively. It returns null when none matches,
		/// and the path is set only if the plugin was loaded with saveToDisk.
		/// </summary>
		public string GetFilePath(string fileName)
		{
			// Check Status
			EnsureRunning();
			foreach (PluginFile file in files)
			{
				if (file.FileType == FileType.Other)
				{
					if (fileName.Equals(file.FileName, StringComparison.InvariantCultureIgnoreCase))
					{
						return file.FileFullname;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the path of the first Config-type file, or null when there is none; it starts
		/// the plugin first.
		/// </summary>
		public string ConfigFile
		{
			get
			{
				// Check Status
				EnsureRunning();
				foreach (PluginFile file in files)
				{
					if (file.FileType == FileType.Config)
					{
						return file.FileFullname;
					}
				}

				return null;
			}

		}

		/// <summary>
		/// The name is split at its first comma, e.g. "A.B.Report, A.Reports" gives class
		/// "A.B.Report" and assembly "A.Reports". Further commas stay in the assembly part.
		/// </summary>
		public T GetObject<T>(string typeFqn)
		{
			// Check Status
			EnsureRunning();
			int indx = typeFqn.IndexOf(',');
			if (indx < 0) throw new ArgumentException("Error loading object from given type FQN. Type FQN must follow this convention: Full.Qualified.ClassName, Full.Qualified.AssemblyName");

			string className = typeFqn.Substring(0, indx).Trim();
			string assemblyName = typeFqn.Substring(indx + 1, typeFqn.Length - (indx + 1)).Trim();

			T plugInstance = (T)loader.CreateRemoteInstance(assemblyName, className);
			// The proxy result is checked against the two exception types, and each is rethrown as
			// a new exception of that type.
			if (plugInstance != null && plugInstance is AssemblyNotLoadedException)
				throw new AssemblyNotLoadedException();

			if (plugInstance == null || plugInstance is ObjectLoadFailureException)
				throw new ObjectLoadFailureException("Error obtaining class " + className + ". Assembly '" + className + "' was probably loaded partially. Check all dependencies of this assembly are included in the plug-in package!\nAccessing code snippet:\nType type = Plugin.GetObject(\"" + Name + "\");\n");

			return plugInstance;
		}

		public List<string> GetAvailableTypes(NorneniaDBConnection connection, PluginContext context, Type type)
		{
			return GetAvailableTypes(connection, context, false, type);
		}
		/// <summary>
		/// Uses a temporary loader in its own domain, so the plugin's running loader and domain are
		/// not touched. Content missing from memory is read from the database by file id without a
		/// transaction. The loader is disposed and the domain unloaded even when a lookup throws.
		/// </summary>
		public List<string> GetAvailableTypes(NorneniaDBConnection connection, PluginContext context, bool allowSameAppDomain, Type type)
		{
			// These locals hide the fields of the same names.
			AppDomain domain = null;
			AssemblyLoadProxy loader = null;
			NewLoader("", Name + type.ToString() + "TypesLoader", allowSameAppDomain, out domain, out loader);

			List<string> res = new List<string>();

			try
			{
				foreach (PluginFile pFile in this.Files)
				{
					if (pFile.FileType == FileType.Assembly)
					{
						byte[] assemblyFileContent = null;
						// Load the actual content if it is not loaded yet
						if (pFile.FileContent == null)
						{
							using (IDataReader rd = connection.ExecuteSelect(null, "select * from " + context.PluginAssemblyFullTableName, "id", pFile.Id))
							{
								if (rd.Read())
								{
                                    assemblyFileContent = rd.GetValue<byte[]>("assembly_content");
                                }
								else
								{
									throw new Exception("Plugin Assembly File cannot be loaded from DB!");
								}
							}
						}
						else
						{
							assemblyFileContent = pFile.FileContent;
						}
					

						res.AddRange(loader.FindPluginTypes(type, assemblyFileContent));
					}
				}
			}
			finally
			{
				loader.Dispose();
				if (domain != null) { AppDomain.Unload(domain); }
			}
			return res;
		}

		#endregion

		#region Running State functions and Actions

		/// <summary>
		/// In AppDomain mode a new domain probes the plugin folder. Otherwise the folder is added
		/// to the current domain's private path and each assembly is loaded there by full file
		/// name, which needs files saved to disk.
		/// </summary>
		public void  Run()
		{
			// A plugin can be executed in a seperate APPDomain or inside the App Domain of the caller
			if (ExecuteInAppDomain)
			{
				NewLoader(this.Path, Name, false, out domain, out loader);
			}
			else
			{
                // Check if the plugin is already in the private bin path or not
                if (AppDomain.CurrentDomain.SetupInformation?.PrivateBinPath == null ||
                    !AppDomain.CurrentDomain.SetupInformation.PrivateBinPath.Contains(this.Path))
                {
					// Skipped when the current private path already contains the folder as a
					// substring, which avoids appending it twice.
					AppDomain.CurrentDomain.AppendPrivatePath(this.Path);
				}
				// Assembly.LoadFrom() looks even in the private bin path
				foreach (PluginFile file in files)
				{
					if (file.FileType == FileType.Assembly)
					{
						Assembly assembly = Assembly.LoadFrom(file.FileFullname);
					}
				}

				domain = null;
				loader = new AssemblyLoadProxy();
			}

			status = PluginStatus.Running;

			// Fire Event for Plugin Started
			if (OnStart != null) OnStart(this, null);
		}

		/// <summary>
		/// Safe to call when not running: both releases check for null, and the events fire either
		/// way.
		/// </summary>
		public void Stop()
		{
			// Fire Event for Plugin going to stop
			if (OnBeforeStop != null) OnBeforeStop(this, null);

			if (loader != null) { loader.Dispose(); loader = null; }
			if (domain != null) { AppDomain.Unload(domain); domain = null; }
			status = PluginStatus.Stopped;

			// Fire Event for Plugin stoped
			if (OnAfterStop != null) OnAfterStop(this, null);
		}

		/// <summary>
		/// Creates a new AppDomain having private binary path set for the plugin.
		/// </summary>
		private void NewLoader(string privateBin, string appName, bool allowSameAppDomain, out AppDomain domain, out AssemblyLoadProxy loader)
		{
			// Shadow copying runs copies of the assemblies, so the originals in privateBin can be
			// replaced while loaded; that matches the watcher's restart on folder changes.
			try
			{
				AppDomainSetup appDomSetup = new AppDomainSetup();
				appDomSetup.ShadowCopyFiles = "true";
				appDomSetup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
				appDomSetup.PrivateBinPathProbe = "*"; //Turn off standard Private bin path probing
				// The plugin folder is appended after the current private path, e.g.
				// "lib;C:/plugins/Reports-12"; a null current path yields
				// ";C:/plugins/Reports-12".
				appDomSetup.PrivateBinPath = AppDomain.CurrentDomain.SetupInformation.PrivateBinPath + ";" + privateBin;
				appDomSetup.ShadowCopyDirectories = privateBin;
				appDomSetup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
				appDomSetup.ApplicationName = AppDomain.CurrentDomain.SetupInformation.ApplicationName + appName;
				appDomSetup.CachePath = AppDomain.CurrentDomain.SetupInformation.CachePath;
				domain = AppDomain.CreateDomain(appName, AppDomain.CurrentDomain.Evidence, appDomSetup);

				domain.ReflectionOnlyAssemblyResolve += CurrentDomain_ReflectionOnlyAssemblyResolve;
				domain.AssemblyResolve += cyroRel.Archive.API.Utils.LegacyAssemblyResolver.AssemblyResolve;
				// Creates the proxy inside the new domain from this class's own assembly and
				// unwraps it for calls across the domain boundary.
				loader = (AssemblyLoadProxy)domain.CreateInstanceFromAndUnwrap(this.GetType().Assembly.Location, typeof(AssemblyLoadProxy).FullName);
			}
			catch (System.Security.SecurityException)
			{
				// The fallback to a loader in the current domain happens only when
				// allowSameAppDomain is true; Run passes false, so a security failure there
				// propagates.
				if (!allowSameAppDomain)
					throw;
				else
				{
					loader = new AssemblyLoadProxy();
					domain = null;
				}
			}
		}

		/// <summary>
		/// Tries LegacyAssemblyResolver's reflection-only lookup first, then a reflection-only load
		/// by the requested name.
		/// </summary>
		private Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
		{
			var assm = cyroRel.Archive.API.Utils.LegacyAssemblyResolver.AssemblyResolveReflectionOnly(sender, args);
			// Fall to Net Framework resolve directory
			if (assm == null)
				assm = Assembly.ReflectionOnlyLoad(args.Name);

			return assm;
		}

		/// <summary>
		/// Starts the plugin if it is not (already) running.
		/// </summary>
		private void EnsureRunning()
		{
			// A ShutDown plugin is stopped first, so its old loader and domain are released before
			// Run builds new ones; Watch is then turned on again.
			if (status == PluginStatus.ShutDown) Stop();
			if (status != PluginStatus.Running) 
			{
				Run();
				Watch = true;
			};
		}
		/// <summary>
		/// Only a single, re-triggerable stop thread should run, which sleeps 1 second, before stoping the current plugin. After one stop, another thread can be started.
		/// If modifications at the Plugin folder last longer than 1 second, this thread can be started again. This is the best behavior possible without
		/// breaking and within a happily running system.
		/// </summary>
		private void ClearSingleStopAutomatonThread()
		{
			// The flag is checked and set under the lock, so bursts of watcher events start one
			// thread.
			lock (this)
			{
				if (!stopThreadActive)
				{
					// Start a watch thread which will sleep for a while and then triggers the Stopping of the plugin
					// In case someone is actually still using a plugin, it will throw an exceptiton, while someone 
					// replaces the DLL's
					stopThreadActive = true;
					Thread t = new Thread(new ParameterizedThreadStart(ClearSingleStopAutomatonThreadDelayedStop));
					t.Start();
				}
			}
		}
		private void ClearSingleStopAutomatonThreadDelayedStop(object pluginRef)
		{
			// Waits one second so a burst of file changes can settle, then stops only if the
			// status is still ShutDown.
			System.Threading.Thread.Sleep(1000);
			// A plugin that a call has restarted since the change already runs the new files
			// and is left running.
			if (status == PluginStatus.ShutDown) Stop();
			lock (this)
			{
				// Clearing the flag lets a later change schedule another delayed stop.
				stopThreadActive = false;
			}
		}

		private void WatcherRenamedHandler(object sender, RenamedEventArgs e)
		{
			// A rename in the folder has the same effect as any other change: the plugin is marked
			// ShutDown, and its next use restarts it.
			status = PluginStatus.ShutDown;
			ClearSingleStopAutomatonThread();
		}

		private void WatcherActionHandler(object sender, FileSystemEventArgs e)
		{
			// Every change, create or delete in the folder marks the plugin ShutDown, and the next
			// EnsureRunning restarts it even before the delayed stop runs.
			status = PluginStatus.ShutDown;
			ClearSingleStopAutomatonThread();
		}
		#endregion
	}
}
