/*
 * Defines the logger-side data types for database scripts. A connection logger lazily creates one
 * LoggerFactory, whose Begin methods build a script logger on that connection, call Begin on it
 * and return it typed. DBContextLogger pairs a connection with an optional transaction and commits
 * or releases them depending on whether it owns them. ScriptInfo checks the script type and builds
 * file-name stems from the setup version. ScriptFullInfo adds the script id, package path, SQL
 * text and a location index, and ScriptLogger adds per-script state flags on top of ScriptInfo.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data.Sql;
using System.Reflection;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using Nornenia.Utils;

namespace Nornenia.DB
{
    public partial class DBAccess : MarshalByRefObject
    {
		public partial class DBConnectionLogger : NorneniaDBConnection
		{
			public LoggerFactory Factory
			{
				get
				{
					// The null-coalescing assignment creates the factory on first access only, so
					// every later call returns the same instance. It passes the name of the
					// calling assembly's manifest module.
					LoggerFactory castedValue =  loggerFactory ?? (loggerFactory = new LoggerFactory(this, Assembly.GetCallingAssembly().ManifestModule.Name));
					loggerFactory = castedValue;
					return castedValue;
				}
			}

			public partial class LoggerFactory
			{
				private DBConnectionLogger connection = null;

				internal LoggerFactory(DBConnectionLogger connection, string moduleName)
				{
					// The factory keeps only the connection, so each logger it begins is tied to
					// this connection.
					this.connection = connection;
				}

				internal SetupInitialScriptLogger BeginSetupInitialScript(string setupName, int major, int minor, int build, int revision, Assembly assembly)
				{
					// Begin is called on the new logger, and its result is cast back to the
					// concrete logger type so callers get the specific API.
					return (SetupInitialScriptLogger)new SetupInitialScriptLogger(connection, setupName, major, minor, build, revision, assembly).Begin();
				}

				internal SetupAssemblyScriptLogger BeginSetupAssemblyScript(Assembly assembly)
				{
					return (SetupAssemblyScriptLogger)new SetupAssemblyScriptLogger(connection, assembly).Begin();
				}

				public ScriptLogger BeginScript(string customScriptTypeName, string fileName)
				{
					// The custom-type overload goes through ScriptInfo's custom constructor, so a
					// blank type name or file name throws before Begin runs.
					return (ScriptLogger)new ScriptLogger(connection, customScriptTypeName, fileName).Begin();
				}

				public ScriptLogger BeginScript(ScriptType scriptType)
				{
					// Passing ScriptType.NotSet or ScriptType.Custom here throws ArgumentException
					// from ScriptInfo before Begin runs.
					return (ScriptLogger)new ScriptLogger(connection, scriptType).Begin();
				}

				public PackageScriptLogger BeginPackageScript()
				{
					return (PackageScriptLogger)new PackageScriptLogger(connection).Begin();
				}
			}

			private enum IdentityGenerationType
			{
				None = 0,
				Identity = 1,
				SequenceTrigger = 2
			}
		}
		

		public class DBContextLogger : IDisposable 
        {
			private DBConnectionLogger connection = null;
			private IDbTransaction transaction = null;
			private bool ownConnection = false;

			/// <summary>
			/// The private constructor sets ownConnection to true, but both factory methods
			/// overwrite it with an object initializer, so the factory used decides ownership.
			/// </summary>
			private DBContextLogger(DBConnectionLogger connection, IDbTransaction transaction)
			{
			    DBConnectionLogger castedconnection = connection;
			    IDbTransaction castedtransaction = transaction;
			    this.connection = castedconnection;
			    this.transaction = castedtransaction;
				ownConnection = true;
			}

			public DBConnectionLogger Connection
			{
				get { return connection; }
			}

			public IDbTransaction Transaction
			{
				get { return transaction; }
			}

			public bool OwnConnection
			{
				get { return ownConnection; }
			}

			public static DBContextLogger CreateExternalDBContext(DBConnectionLogger connection, IDbTransaction transaction)
			{
				// An external context wraps a connection and transaction that belong to the
				// caller, so Commit and Dispose only drop the references.
				return new DBContextLogger(connection, transaction) { ownConnection = false };
			}

			public static DBContextLogger CreateOwnDBContext(DBConnectionLogger connection, bool openTransaction)
			{
				IDbTransaction transaction = null;
				// The transaction is opened on the connection before the context exists; with
				// openTransaction false, Commit does nothing and Dispose disposes only the
				// connection.
				if (openTransaction) transaction = connection.BeginTransaction();
				return new DBContextLogger(connection, transaction) { ownConnection = true };
			}

			bool NotOwnConnection 
			{
				get { return !ownConnection; }
			}

			public void Commit()
			{
				// Only an owning context commits. The reference is kept afterwards, and Dispose
				// disposes it later.
				if (ownConnection)
				{
					transaction?.Commit();
				}
				else transaction = null; //Connetion not open on constructor
			}

			public void Dispose()
			{
				// For an owned context, the transaction is disposed before the connection it was
				// opened on. Fields are nulled, so a second Dispose call does nothing more.
				if (ownConnection)
				{
					transaction?.Dispose();
					transaction = null;
					if (connection != null)
					{
						connection.Dispose();
						connection = null;
					}
				}
				else
				{
					connection = null; //Connection not open on constuctor!
					transaction = null;
				}
				// The finalizer is empty, so suppressing it only spares the finalizer queue.
				GC.SuppressFinalize(this);
			}

			~DBContextLogger()
			{
			}
		}

		public class ScriptInfo
		{
			private int? scriptId = null;
			private readonly ScriptType scriptType = ScriptType.NotSet;
			private readonly string customScriptTypeName = null;

			private SetupVersion setupVersion = null;
			protected string customFileName = null;

			/// <summary>
			/// This constructor is for the predefined script types only. NotSet and Custom are
			/// rejected, so custom scripts must use the overload that takes a type name and a file
			/// name.
			/// </summary>
			internal ScriptInfo(SetupVersion setupVersion, ScriptType scriptType)
			{
                if (scriptType == Nornenia.DB.ScriptType.NotSet)
                {
                    throw new ArgumentException("You have to define a ScriptType unless ScriptTyp=Custom.");
                }
                if (scriptType == ScriptType.Custom)
                {
                    throw new ArgumentException(
                        $"Don't use this method if scriptType={scriptType} and if you want to define you're custom script type. Use the appropriate other method with @{nameof(customScriptTypeName)}.");
                }
				this.SetupVersion = setupVersion;
				this.scriptType = scriptType;
			}

			internal ScriptInfo(SetupVersion setupVersion, string customScriptTypeName, string customFileName)
			{
				// Null, empty and whitespace-only names all throw ArgumentNullException.
				if (string.IsNullOrWhiteSpace(customScriptTypeName))
				{
					throw new ArgumentNullException(nameof(customScriptTypeName));
				}
				if (string.IsNullOrWhiteSpace(customFileName))
				{
					throw new ArgumentNullException(nameof(customFileName));
				}
				this.SetupVersion = setupVersion;
                this.scriptType = ScriptType.Custom;
				this.customScriptTypeName = customScriptTypeName;
				// The stored file name is what PathHelper.CreateFileName returns for the given
				// name and the limit 100, not the raw argument.
				this.customFileName = PathHelper.CreateFileName(customFileName, 100);
			}

			public int? ScriptId
			{
				get { return scriptId; }
                private set { this.scriptId = value; }
            }

			public ScriptType ScriptType
			{
				get { return this.scriptType; }
			}

			public string CustomScriptTypeName
			{
				get { return this.customScriptTypeName; }
			}

			public SetupVersion SetupVersion
			{
				get { return this.setupVersion; }
                private set { this.setupVersion = value; }
            }

			/// <summary>
			/// Subclasses override this stem, and ScriptFullInfo prefixes it with the script id.
			/// Without a custom file name, the enum name of ScriptType is used.
			/// </summary>
			protected virtual string ScriptFileNameSuffixWithoutExtension {
				get 
				{  
					/// Default - Like 1.2.3.4_CustomScriptFileName.sql
					return this.SetupVersion.VersionStringUnderline + "_" + (customFileName ?? ScriptType.ToString());
				}
			}

			internal void SetScriptId(int id)
			{
				// This is the only write path for ScriptId, because the property setter is
				// private.
				this.ScriptId = id;
			}

			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();
				// A null ScriptId prints as an empty value. The custom type name takes precedence
				// over the enum name.
				sb.AppendLine(SetupVersion.ToString())
					.Append("ScriptId: ")  .AppendLine(ScriptId.ToString())
					.Append("Script type: ").AppendLine(CustomScriptTypeName ?? ScriptType.ToString());
				       
				return sb.ToString();
			}

		}

		public class ScriptFullInfo : ScriptInfo
		{
			public ScriptFullInfo(int scriptId, SetupVersion setupVersion, ScriptType scriptType, string packageRootPath, string sqlStatements)
				: base(setupVersion, scriptType)
			{
				// Both constructors set the id, so ScriptId is never null on a ScriptFullInfo.
				// SqlStatements may be null, but packageRootPath may not.
				SetScriptId(scriptId);
				this.SqlStatements = sqlStatements;
				this.PackageRootPath = packageRootPath ?? throw new ArgumentNullException(nameof(packageRootPath));
			}
			
			public ScriptFullInfo(int scriptId, SetupVersion setupVersion, string customScriptTypeName, string fileName, string packageRootPath, string sqlStatements)
				: base(setupVersion, customScriptTypeName, fileName)
			{
				SetScriptId(scriptId);
				this.SqlStatements = sqlStatements;
				this.PackageRootPath = packageRootPath ?? throw new ArgumentNullException(nameof(packageRootPath));
			}


			protected override string ScriptFileNameSuffixWithoutExtension {
				get {
					// The id comes first. For example, with id 12, a version stem V and no custom
					// name for type Setup, the result is "12_V_Setup".
					return (ScriptId ?? throw new ArgumentNullException(nameof(packageRootPath))).ToString() + "_" + this.SetupVersion.VersionStringUnderline + "_" + (customFileName ?? ScriptType.ToString());
				}
			}

			public string ScriptFileName {
				get {
					// An unset LocationIndex leaves the name starting with "_". For example, index
					// 7, id 12, version stem V and type LogFirstXOnly give
					// "7_12_V_LogFirstXOnly.trunc".
					return "" + (LocationIndex?.ToString("") ?? "") + "_" + this.ScriptFileNameSuffixWithoutExtension + "" + ScriptFileExtension;
				}
			}

			public string ScriptFileExtension
			{
				get
				{
					// Only LogFirstXOnly scripts use the ".trunc" extension. Every other type,
					// including Custom, uses ".sql".
					return this.ScriptType == ScriptType.LogFirstXOnly ? ".trunc" : ".sql";
				}
			}

			public string ScriptInfoFileName
			{
				get 
				{
					// This uses the same stem and index prefix as ScriptFileName, so the info file
					// sits next to its script under a matching name with ".nfo".
					return "" + (LocationIndex?.ToString("") ?? "") + "_" + this.ScriptFileNameSuffixWithoutExtension + ".nfo";
				}
			}
			
			private string packageRootPath;
			private string sqlStatements;
			private string scriptHash;
			private int? locationIndex = null;


			public string PackageRootPath { get => packageRootPath; private set => packageRootPath = value; }
			public string SqlStatements { get => sqlStatements; private set => sqlStatements = value; }
			/// <summary>
			/// ScriptHash is the only publicly settable member here. The constructors leave it
			/// null.
			/// </summary>
			public string ScriptHash { get => scriptHash; set => scriptHash = value; }
			public int? LocationIndex { get => locationIndex; private set => locationIndex = value; }

			public void SetLocationIndex(int locationIndex)
			{
				// Only values above 9999 are rejected. Zero and negative values are stored as
				// given.
				var maxLocationIndex = 9999;
				if (locationIndex > maxLocationIndex)
				{
					throw new NotSupportedException($"Es werden derzeit nur maximal {maxLocationIndex} Pfade pro Prädikat unterstützt.");
				}

				this.LocationIndex = locationIndex; 
			}

			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();
				// The base text (version, id and type) is followed by the computed file name and
				// the package root path.
				sb.AppendLine(base.ToString())
					.Append("FileName: " ).AppendLine(ScriptFileName)
					.Append("Location in Package: ").AppendLine(PackageRootPath);
				return sb.ToString();
			}
		}

		public partial class ScriptLogger : ScriptInfo, IScriptLogger, IDisposable
		{
			/// <summary>
			/// The statement type that ScriptLogger expects exports to come from.
			/// </summary>
			public const StatementType ExpectingExportFromType = StatementType.CustomStatement;

			readonly private DBConnectionLogger connectionLogger = null;

            private bool _isCommitted = false;
			protected bool isCommitted { get => _isCommitted; private set => _isCommitted = value; }
			
			private bool _isFailedScript = false;
			protected bool isFailedScript { get => _isFailedScript; private set => _isFailedScript = value; }

			private bool createScriptOnDemand = false;
			public bool CreateScriptOnDemand { get => createScriptOnDemand; private set => createScriptOnDemand = value; }
			
			private bool _isDelayedScript = false;
			protected bool isDelayedScript { get => _isDelayedScript; private set => _isDelayedScript = value; }

			private string delayedScript = null;
			protected string DelayedScript { get => delayedScript; private set => delayedScript = value; }

			private bool disposed = false;

			/// <summary>
			/// The setup version is read from the connection logger while the base constructor call
			/// is being built, which happens before the null check in this body.
			/// </summary>
			internal ScriptLogger(DBConnectionLogger connectionLogger, ScriptType scriptType) : base(connectionLogger.SetupVersion, scriptType)
			{
			    DBConnectionLogger castedconnectionLogger = connectionLogger ?? throw new ArgumentNullException(nameof(connectionLogger));
			    this.connectionLogger = castedconnectionLogger;
			}
			internal ScriptLogger(DBConnectionLogger connectionLogger, string customScriptTypeName, string customScriptName) : base(connectionLogger.SetupVersion, customScriptTypeName, customScriptName)
			{
				this.connectionLogger = connectionLogger ?? throw new ArgumentNullException(nameof(connectionLogger));
			}
			/// <summary>
			/// This overload takes the setup version explicitly instead of reading it from the
			/// connection logger.
			/// </summary>
			internal ScriptLogger(DBConnectionLogger connectionLogger, SetupVersion setupVersion, ScriptType scriptType) : base(setupVersion, scriptType)
			{
			    DBConnectionLogger castedconnectionLogger = connectionLogger ?? throw new ArgumentNullException(nameof(connectionLogger));
			    this.connectionLogger = castedconnectionLogger;
			}

			protected internal DBConnectionLogger ConnectionLogger
			{
				get { return connectionLogger; }
			}

			/// <summary>
			/// Ermöglicht, das eventuell offene Skript auf Wunsch bei Logger-Ende zu setzen
			/// </summary>
			protected void SetAsDelayedScript()
			{
				isDelayedScript = true;
			}

			protected void SetCreateScriptOnDemandFlag()
			{
				// CreateScriptOnDemand is publicly readable, but only this class and its
				// subclasses can set or clear it, through this method and
				// ClearCreateScriptOnDemandFlag.
				CreateScriptOnDemand = true;
			}

			protected void ClearCreateScriptOnDemandFlag()
			{
				CreateScriptOnDemand = false;
			}
		}
	}
}
