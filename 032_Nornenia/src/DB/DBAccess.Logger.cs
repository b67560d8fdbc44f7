/*
 * Provides two nested helpers for database logging. DBCommandLogger wraps an inner command object
 * and hands parameter building, command text, timeout, transaction and preparation to it, holding
 * that object until Dispose releases it. DBConnectionLogger is a connection that tracks a
 * per-connection count of active scripts, statement-logging limits and lazily created descriptors
 * for four logging tables whose names start with the default schema. Its full constructor runs
 * InitializeLoggingTablesVersion, which reads settings, creates the table descriptors, resolves
 * setup versions and, for non-system sessions, synchronises the script table, disposing the
 * connection if any step fails. Static helpers classify a calling assembly file name against fixed
 * name lists.
 */
#nullable enable

using System.Data;


using Serilog;
using Serilog.Context;


namespace Nornenia.DB {
	public partial class DBAccess: System.MarshalByRefObject {

		#region DBCommandLogger

		public partial class DBCommandLogger: System.IDisposable {

			/// <summary>
			/// Each parameter member below forwards unchanged to the wrapped command; the string
			/// the AddParameter* methods return comes from that command, not from this wrapper.
			/// </summary>
			public string AddParameterIn(string name, ColumnInfo info, object? value) {
				return _dbCommand.AddParameterIn(name, info, value);
			}

			public string AddParameterInValue(string name, object? value) {
				return _dbCommand.AddParameterInValue(name, value);
			}

			public string AddParameterIn(string name, DbType dbType, object? value, int maxLen) {
				return _dbCommand.AddParameterIn(name, dbType, value, maxLen);
			}

			public string AddParameterIn(string name, DbType dbType, object? value, byte scale, byte precision) {
				return _dbCommand.AddParameterIn(name, dbType, value, scale, precision);
			}

			public string AddParameterInType(string name, DbType dbType) {
				return _dbCommand.AddParameterInType(name, dbType);
			}

			public string AddParameterInType(string name, DbType dbType, int maxLength) {
				return _dbCommand.AddParameterInType(name, dbType, maxLength);
			}

			public string AddParameterIn(string name, DbType dbType, object? value) {
				return _dbCommand.AddParameterIn(name, dbType, value);
			}


			public string AddParameterOut(string name, DbType dbType) {
				return _dbCommand.AddParameterOut(name, dbType);
			}

			public string AddParameterOut(string name, DbType dbType, int maxLen) {
				return _dbCommand.AddParameterOut(name, dbType, maxLen);
			}

			public string AddParameterOut(string name, DbType dbType, byte scale, byte precision) {
				return _dbCommand.AddParameterOut(name, dbType, scale, precision);
			}

			public string AddParameterArrayOra<T>(string paramName, string fullTypeName, DbType dbType, T[] data) {
				return _dbCommand.AddParameterArrayOra<T>(paramName, fullTypeName, dbType, data);
			}

			public void SetParamValue(int idx, object? value) {
				_dbCommand.SetParamValue(idx, value);
			}

			public void SetParamValue(string name, object? value) {
				_dbCommand.SetParamValue(name, value);
			}

			public string BuildParamName(string name) {
				return _dbCommand.BuildParamName(name);
			}

			public void Cancel() {
				_dbCommand.Cancel();
			}

			/// <summary>
			/// FormatCommandText below writes through this setter, so both paths end up in the
			/// wrapped command's CommandText.
			/// </summary>
			public string CommandText {
				get => _dbCommand.CommandText;
				set => _dbCommand.CommandText = value;
			}

			/// <summary>
			/// string.Format throws ArgumentNullException when format is null; the null-forgiving
			/// operators only silence compiler warnings and do not change that. Example: format
			/// "SELECT * FROM {0}" with args ["T"] sets CommandText to "SELECT * FROM T".
			/// </summary>
			public void FormatCommandText(string? format, params object?[]? args) {
				CommandText = string.Format(format!, args!);
			}

			public virtual int CommandTimeout {
				get => _dbCommand.CommandTimeout;
				set => _dbCommand.CommandTimeout = value;
			}

			public virtual CommandType CommandType {
				get => _dbCommand.CommandType;
				set => _dbCommand.CommandType = value;
			}


			/// <summary>
			/// Yields an empty string when no connection is attached, so it can be read before a
			/// connection exists; otherwise the connection string is passed to
			/// GetConnectionNameWoCredentials.
			/// </summary>
			string ConnectionNameWoCredentials {
				get {
					return (_Connection == null) ? string.Empty : GetConnectionNameWoCredentials(_Connection.ConnectionString);
				}
			}


			public virtual IDbDataParameter CreateParameter() {
				return _dbCommand.CreateParameter();
			}

			public virtual IDataParameterCollection Parameters {
				get {
					return _dbCommand.Parameters;
				}
			}

			public virtual void Prepare() {
				_dbCommand.Prepare();
			}

			public virtual IDbTransaction Transaction {
				get => _dbCommand.Transaction;
				set {
					_dbCommand.Transaction = value;
				}
			}

			public virtual UpdateRowSource UpdatedRowSource {
				get => _dbCommand.UpdatedRowSource;
				set => _dbCommand.UpdatedRowSource = value;
			}

			/// <summary>
			/// Disposes the wrapped command once and nulls the reference, so a second Dispose does
			/// nothing. After that, forwarding members dereference null and throw
			/// NullReferenceException, while CreateExecutableSqlStatement returns an empty string.
			/// </summary>
			public virtual void Dispose() {
				if(_dbCommand != null) {
					_dbCommand.Dispose();
					_dbCommand = null!;
				}

				// just to be sure
				System.GC.SuppressFinalize(this);
			}

			/// <summary>
			/// The finalizer has no body; Dispose suppresses it, so a disposed instance skips the
			/// finalization queue.
			/// </summary>
			~DBCommandLogger() {
			}


			/// <summary>
			/// Same effect as SetParamValue by position; the overload below does the same by
			/// parameter name.
			/// </summary>
			public void SetParameter(int i, object? param) {
				SetParamValue(i, param);
			}


			public void SetParameter(string name, object? param) {
				SetParamValue(name, param);
			}


			/// <summary>
			/// Adds an input parameter whose initial value is DBNull.Value and drops the string
			/// AddParameterIn returns, so callers refer to it later by the name they passed or by
			/// its position when SetParameter replaces the value.
			/// </summary>
			public void AddParameter(string name, DbType paramtype) {
				_ = AddParameterIn(name, paramtype, System.DBNull.Value);
			}

			public string AddParameter(string name, ColumnInfo info, ParameterDirection direction) {
				return _dbCommand.AddParameter(name, info, direction);
			}

			/// <summary>
			/// Returns a string form of the value; GetParameterValueEx below gives the raw object,
			/// by name or by index.
			/// </summary>
			public string GetParameterValue(string name) {
				return _dbCommand.GetParameterValue(name);
			}

			public object? GetParameterValueEx(string name) {
				return _dbCommand.GetParameterValueEx(name);
			}


			public object? GetParameterValueEx(int index) {
				return _dbCommand.GetParameterValueEx(index);
			}


			/// <summary>
			/// Creates a string representation of the SQL query for logging and debugging purposes.
			/// </summary>
			public string CreateExecutableSqlStatement() {
				// Guards against use after Dispose by returning an empty string instead of
				// throwing; the false argument is passed unchanged to the wrapped command.
				if(_dbCommand == null) {
					return string.Empty;
				}
				return _dbCommand.CreateExecutableSqlStatement(false);
			}
		}

		#endregion


		#region DBConnectionLogger

		/// <summary>
		/// <para>Establishes a database connection to perfom CRUD and logging operations on log tables of the cyroRel Archive.</para> 
		/// </summary>
		public partial class DBConnectionLogger: NorneniaDBConnection {

			public const string
				SettingCustomDmlMaxLogCount = "cyroRel_CustomDmlMaxLogCount",
				SettingWriteStackTraceInLogger = "cyroRel_WriteStackTraceInLogger";

			public const string LOB_DirectoryAliasSuffixOracle = "_LOB_DIRECTORY";


			/// <summary>
			/// The 'FileName' value of a DLL assembly from the ScriptPackageManager, as used across the Nornenia.Archive DLL.
			/// </summary>
			/// <remarks>
			/// DLL assemblies may have a different (e.g. branch-specific) ProductVersion.
			/// </remarks>
			const string SPMAssemblyFileName = "scriptpackagemanager.dll";

			const string NorneniaAssemblyFileName = "nornenia.archive.dll";

			/// <summary>
			/// Number of scripts currently active on this connection; DecrementActiveScriptCount
			/// keeps it from going below zero.
			/// </summary>
			int activeScriptCount;

			/// <summary>
			/// Set by the full constructor before initialization; when true,
			/// InitializeLoggingTablesVersion skips SyncScriptTabIfAnyExMessagesInDs.
			/// </summary>
			internal bool isSystem;

			bool useConstantSetupVersion;

			/// <summary>
			/// Prefix for every logging table name built in InitTables; it may be empty, but the
			/// constructor rejects null.
			/// </summary>
			readonly string defaultSchema;

			SetupVersion? logApiVersion;
			ScriptLogger? scriptLogger;
			int scriptDetailsCount;
			int standbyCustomDmlLogCount;
			StatementType? systemStatementType;
			string? defaultDatabaseUserName;
			bool logFirstXOnly_;
			/// <summary>
			/// These defaults (10 statements, stack traces on) are overwritten in
			/// InitializeLoggingTablesVersion with the results of GetCustomDmlMaxLogCount and
			/// GetWriteStackTraceInLogger.
			/// </summary>
			int customDmlMaxLogCount = 10;
			bool writeStackTraceInLogger = true;
			int loggedStatementsCount;
			int currentCustomDmlLogCount;

			int? repairStatementIdOnRetryObjectNotFound;

			private System.Data.IDbTransaction? transaction; // = null

			/// <summary>
			/// The four table descriptors stay null until InitTables runs, and the *Tab properties
			/// throw ApplicationException while they are null.
			/// </summary>
			IP_SETUP_VERSION? tabSetupVersion;
			IP_SCRIPT? tabScript;
			IP_SCRIPT_DETAILS? tabScriptDetails;
			IP_SCRIPT_PACKAGE? tabScriptPackage;

			bool loggerInitialized;
			LoggerFactory? loggerFactory;


			#region Properties

			public int ActiveScriptCount {
				get => activeScriptCount;
				internal set { activeScriptCount = value; }
			}

			/// <summary>
			/// True only while no script is active; SingleActiveScript below is true only for
			/// exactly one.
			/// </summary>
			internal bool NoActiveScript {
				get {
					return ActiveScriptCount == 0;
				}
			}

			internal bool SingleActiveScript {
				get {
					return ActiveScriptCount == 1;
				}
			}

			internal void IncrementActiveScriptCount() {
				ActiveScriptCount++;
			}

			internal void DecrementActiveScriptCount() {
				// The prefix decrement lowers the count first and Max then clamps it: 3 becomes 2,
				// while 0 becomes -1 and is set back to 0, so an unmatched decrement never leaves
				// the count negative.
				ActiveScriptCount = System.Math.Max(--ActiveScriptCount, 0);
			}

			public string DefaultSchema {
				get {
					return defaultSchema;
				}
			}

			public System.Data.IDbTransaction? LogTransaction {
				get {
					return transaction;
				}
			}


			public SetupVersion? SetupVersion {
				get => logApiVersion;
				private set {
					logApiVersion = value;
				}
			}

			/// <summary>
			/// Reads the field once into a local, so the null check and the ScriptId read use the
			/// same logger; null means no script logger is attached.
			/// </summary>
			public int? ScriptId {
				get {
					var logger = scriptLogger;
					if(logger == null) {
						return null;
					}
					return logger.ScriptId;
				}
			}

			public ScriptLogger? ScriptLogger {
				get => scriptLogger;
				private set { scriptLogger = value; }
			}

			public int ScriptDetailsCount {
				get => scriptDetailsCount;
				private set { scriptDetailsCount = value; }
			}

			public ScriptType? ScriptType {
				get {
					var logger = scriptLogger;
					if(logger == null) {
						return null;
					}
					return logger.ScriptType;
				}
			}

			/// <summary>
			/// Gets or sets the nillable type of the statement currently being processed by the logger.
			/// </summary>
			internal StatementType? SystemStatementType {
				get { return systemStatementType; }
				private set { systemStatementType = value; }
			}

			/// <summary>
			/// Non-nullable form of ScriptId for code that needs a running script; throws
			/// OperationCanceledException when no logger is attached or its ScriptId has no value.
			/// </summary>
			internal int scriptId_ {
				get {
					var scriptId = ScriptId;
					if(!scriptId.HasValue) {
						throw new System.OperationCanceledException(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(41480/*"ScriptLogger is null!"*/));
					}
					return scriptId.Value;
				}
			}

			/// <summary>
			/// Forbid/Allow further statements to be logged after as much statements have been logged than the given <see cref="CustomDmlMaxLogCount"/> value.
			/// </summary>
			internal bool LogFirstXOnly {
				get => logFirstXOnly_;
				private set { logFirstXOnly_ = value; }
			}

			internal int CustomDmlMaxLogCount {
				get => customDmlMaxLogCount;
				private set { customDmlMaxLogCount = value; }
			}

			/// <summary>
			/// For internal statistics only.
			/// </summary>
			public bool WriteStackTraceInLogger {
				get => writeStackTraceInLogger;
				private set { writeStackTraceInLogger = value; }
			}

			public int LoggedStatementsCount {
				get { return loggedStatementsCount; }
				internal set { loggedStatementsCount = value; }
			}

			/// <summary>
			/// For internal purpose only or in circumstances of unattended batch processing to avoid long log loads.
			/// </summary>
			internal int CurrentCustomDmlLogCount {
				get { return currentCustomDmlLogCount; }
				set { currentCustomDmlLogCount = value; }
			}

			internal int? RepairStatementIdOnRetryObjectNotFound {
				get { return repairStatementIdOnRetryObjectNotFound; }
				private set { repairStatementIdOnRetryObjectNotFound = value; }
			}

			/// <summary>
			/// Resolved on first read from one of two constant strings chosen by IsMSSQL and cached
			/// in defaultDatabaseUserName, so every later read returns that same string.
			/// </summary>
			public string CurrentDatabaseUserName {
				get {
					if(defaultDatabaseUserName == null) {
						defaultDatabaseUserName = IsMSSQL
								? A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(27894)
								: A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(27432);
					}
					return defaultDatabaseUserName;
				}
			}


			#region DB properties


			/// <summary>
			/// Throws ApplicationException with LoggingTablesNotCreated until InitTables has
			/// assigned the descriptor; ScriptTab, ScriptDetailsTab and ScriptPackageTab follow the
			/// same rule.
			/// </summary>
			public IP_SETUP_VERSION SetupVersionTab {
				get {
					if(tabSetupVersion == null) {
						throw new System.ApplicationException(LoggingTablesNotCreated);
					}
					return tabSetupVersion;
				}
			}

			public IP_SCRIPT ScriptTab {
				get {
					if(tabScript == null) {
						throw new System.ApplicationException(LoggingTablesNotCreated);
					}
					return tabScript;
				}
			}

			public IP_SCRIPT_DETAILS ScriptDetailsTab {
				get {
					return tabScriptDetails ??
				 throw new System.ApplicationException(LoggingTablesNotCreated);
				}
			}

			public IP_SCRIPT_PACKAGE ScriptPackageTab {
				get {
					if(tabScriptPackage == null) {
						throw new System.ApplicationException(LoggingTablesNotCreated);
					}
                    return tabScriptPackage;
				}
			}

			/// <summary>
			/// Uses ??= so a repeated call keeps descriptors already created. Each name is
			/// defaultSchema joined directly to the table name with no separator, so the schema
			/// string must carry its own separator if the database needs one.
			/// </summary>
			void InitTables() {
				tabSetupVersion ??= new IP_SETUP_VERSION(this.defaultSchema + A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(41614/*"IP_SETUP_VERSION"*/));
                tabScript ??= new IP_SCRIPT(this.defaultSchema + A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(41649/*"IP_SCRIPT"*/));
                tabScriptDetails ??= new IP_SCRIPT_DETAILS(this.defaultSchema + A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(41670/*"IP_SCRIPT_DETAILS"*/));
                tabScriptPackage ??= new IP_SCRIPT_PACKAGE(this.defaultSchema + A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(41707/*"IP_SCRIPT_PACKAGE"*/));
			}

			#endregion


			#endregion


			/// <param name="callingAssemblyName">The assembly name of DLL that calls the logger.</param>
			/// <param name="connectionString">Database connection string</param>
			/// <param name="databaseType">Type of database (Oracle or microsoft SQL)</param>
			/// <param name="defaultSchema">Default schema</param>
			internal DBConnectionLogger(string callingAssemblyName, string connectionString, DatabaseType databaseType, string defaultSchema) : base(connectionString, databaseType) {

				// Null checks run before the readonly fields are assigned; an empty defaultSchema
				// passes.
				if(defaultSchema == null) {
					throw new System.ArgumentNullException(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47618));
				}

				// The name is stored lower-cased by the current culture's rules; a null name makes
				// ?. yield null, which triggers the ArgumentNullException.
				var loweredCallingAssemblyName = callingAssemblyName?.ToLower();
				if(loweredCallingAssemblyName == null) {
					throw new System.ArgumentNullException(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47645));
				}

				this.defaultSchema = defaultSchema;
				this.callingAssemblyName = loweredCallingAssemblyName;
			}


			internal readonly string callingAssemblyName;


			/// <param name="callingAssemblyName">The assembly name of DLL that calls the logger.</param>
			/// <param name="connectionString">Database connection string</param>
			/// <param name="databaseType">Type of database (Oracle or microsoft SQL)</param>
			/// <param name="defaultSchema">Default schema</param>
			/// <param name="callingAssembly">The assembly whose version is compared with the logging version.</param>
			/// <param name="isSystem">Suppresses the synchronisation of the script table after initialization.</param>
			internal DBConnectionLogger(string callingAssemblyName, string connectionString, DatabaseType databaseType, string defaultSchema, System.Reflection.Assembly? callingAssembly, int? versionMajor = null, int? versionMinor = null, int? versionBuild = null, int? versionRevision = null, bool isSystem = false) : this(callingAssemblyName, connectionString, databaseType, defaultSchema) {
				// isSystem must be set before InitializeLoggingTablesVersion, which reads it to
				// decide on the script table synchronisation. callingAssembly carries the
				// null-forgiving operator, so a null value is not rejected here.
				this.isSystem = isSystem;
				InitializeLoggingTablesVersion(callingAssembly!, versionMajor, versionMinor, versionBuild, versionRevision);
			}

			/// <summary>
			/// These names are forbidden for CallingAssemblyName in order to avoid some mistakes.
			/// </summary>
			internal static System.Collections.Generic.List<string> NotAllowedCallingAssembliesForUpgradeMode =
					new System.Collections.Generic.List<string> {
						A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47664/*"script.exe"*/),
						A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47699/*"TestNornenia.dll"*/),
						A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47744),
						A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47795),
						A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47866),
						A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(42100/*"nornenia.dll"*/)
					};

			/// <summary>
			/// Both name lists are searched in AuthorizeSetupVersion_ with List.Contains, which
			/// uses ordinal, case-sensitive equality against the file name passed in.
			/// </summary>
			private static System.Collections.Generic.List<string> LegacyScriptingApplicationNamesOnly =
					new System.Collections.Generic.List<string> {
						A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47951),
						A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47976)
					};

			/// <summary>
			/// Message for the ApplicationException thrown by the *Tab properties before InitTables
			/// has run.
			/// </summary>
			static string LoggingTablesNotCreated = A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(48015/*"Tables not available as long ADatabaseSetup is not created on startup!"*/);

			internal void InitializeLoggingTablesVersion(System.Reflection.Assembly callingAssembly, int? versionMajor = null, int? versionMinor = null, int? versionBuild = null, int? versionRevision = null) {
				try {
					// Rejects a calling assembly name equal, ignoring case, to the reserved name
					// in the inline comment, before any setting or table is touched; the thrown
					// InvalidEnumArgumentException goes through the catch below like any other
					// failure.
					if(string.Equals(callingAssemblyName, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(41744/*"setup"*/), System.StringComparison.InvariantCultureIgnoreCase)) {
						throw new System.ComponentModel.InvalidEnumArgumentException(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(41757/*"Call the appropriate DBConnectionLogger constructor overload to create a setup session log entry."*/));
					}

					CustomDmlMaxLogCount = GetCustomDmlMaxLogCount();

					WriteStackTraceInLogger = GetWriteStackTraceInLogger();

					InitTables();

					// When versionMajor is null, all four version parts are passed as null, so
					// minor, build or revision values given without a major are ignored.
					if(versionMajor == null) {
						GetSetupVersions(callingAssembly, null, null, null, null);
					} else {
						GetSetupVersions(callingAssembly, versionMajor, versionMinor, versionBuild, versionRevision);
					}

					if(!isSystem) {
						SyncScriptTabIfAnyExMessagesInDs();
					}
				} catch(System.Exception) {
					// Any failure disposes the connection and rethrows with throw;, which keeps
					// the original stack trace and leaves the caller no partly initialised logger.
					Dispose();
					throw;
				}
			}

			(SetupVersion calledVersion, SetupVersion? actualDatabaseVersion) GetSetupVersionsWoCheckImpl(System.Reflection.Assembly callingAssembly, int? versionMajor = null, int? versionMinor = null, int? versionBuild = null, int? versionRevision = null) {
				// Builds one version from the calling assembly through ProductOrFileVersion and,
				// only when versionMajor is supplied, a second version from the given parts,
				// reading missing parts as 0.
				var v = ProductOrFileVersion(callingAssembly);
				var logSetupVersionProxy = new SetupVersion(string.Empty, v.Major, v.Minor, v.Build, v.Revision, status: ComponentStatus.Enabled);
				// noVersion is true exactly when a major version was supplied.
				var noVersion = versionMajor != null;
				SetupVersion? actualDatabaseVersion
						= null;
				if(noVersion) {
					actualDatabaseVersion = new SetupVersion(string.Empty, versionMajor.GetValueOrDefault(), versionMinor.GetValueOrDefault(), versionBuild.GetValueOrDefault(), versionRevision.GetValueOrDefault(), status: ComponentStatus.Enabled);
					if(actualDatabaseVersion.VersionMajor != logSetupVersionProxy.VersionMajor) {
						throw new System.UnauthorizedAccessException(
								A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(41850/*"No authorization for current request - actual VersionMajor = "*/)
								+ actualDatabaseVersion.VersionDscr
								+ A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(41899/*", called VersionMajor = "*/)
								+ logSetupVersionProxy.VersionDscr
								+ A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(5345/*"."*/));
					}
				}
				// The second item is null when no version parts were passed.
				return (logSetupVersionProxy, actualDatabaseVersion);
			}

			public static void AuthorizeSetupVersion(string setupType, System.Reflection.Assembly callingAssembly) {
				// Lower-cases the manifest module file name before the lookups, because
				// AuthorizeSetupVersion_ matches names exactly.
				var _ = AuthorizeSetupVersion_(setupType, callingAssembly.ManifestModule.Name.ToLower());
			}


			/// <summary>
			/// Returns three flags: whether setupType qualifies as a setup type, whether the file
			/// name is in NotAllowedCallingAssembliesForUpgradeMode, and whether it equals the
			/// single name tested for isLegacyApi. A null file name throws ArgumentNullException
			/// before anything is logged.
			/// </summary>
			internal static (bool isSetupType, bool isNotAllowedCallingAssemblyName, bool isLegacyApi) AuthorizeSetupVersion_(string setupType, string callingAssemblyFileName) {
				if(callingAssemblyFileName == null) {
					throw new System.ArgumentNullException(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(41996/*"callingAssemblyFileName"*/));
				}
				DBAccess.Logger.Debug(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(42035/*"DLL="*/) + callingAssemblyFileName);
				bool isNotAllowedCallingAssemblyName =
						NotAllowedCallingAssembliesForUpgradeMode.Contains(callingAssemblyFileName);


				bool isLegacyScriptingApplication =
						LegacyScriptingApplicationNamesOnly.Contains(callingAssemblyFileName);

				bool isLegacyApi =
						callingAssemblyFileName == A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(42100/*"nornenia.dll"*/);
				bool isScriptPackageManager =
						callingAssemblyFileName == A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(42149/*"scriptpackagemanager.dll"*/);

				// Enum.TryParse ignores case here and also accepts numeric strings, so "0" parses
				// even without a matching name; the second operand compares two fixed strings and
				// does not read setupType.
				bool isSetupType =
						System.Enum.TryParse(setupType, true, out SetupType setupType_parsed)
						&& !string.Equals(
								nameof(Nornenia.DB.SetupType.Setup), // for legacy reasons
								A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(41744/*"setup"*/),
								System.StringComparison.InvariantCultureIgnoreCase);
				return (isSetupType, isNotAllowedCallingAssemblyName, isLegacyApi);
			}


		}

		#endregion

	}
}
