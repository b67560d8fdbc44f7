/*
 * Runs a service that either hosts the web application or runs one console command and exits. Main
 * builds the host first, then checks the command-line switches in a fixed order. The first switch
 * that matches runs in its own service scope and returns an exit code, and the host runs only when
 * no switch matches. The database commands build a context from DatabaseConfiguration through
 * DbContextFactory, and the upgrade can seed the migration history before calling Migrate. The
 * sync and dump commands use CmdConfigure to resolve the cloud and subscription filter, then walk
 * the subscriptions that ISubscriptionStore lists for that cloud.
 */
using cyroRel.CloudSync.API;
using cyroRel.CloudSync.Cmd;
using cyroRel.CloudSync.DB;
using cyroRel.CloudSync.O365;
using cyroRel.Web.Common.Config;
using cyroRel.Web.Common.Config.Registry;
using cyroRel.Web.Common.Utils.Config;

using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;

using Serilog;
using Serilog.Sinks.SystemConsole.Themes;

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;


namespace cyroRel.CloudSync
{
	public static class Program
	{
		/// <summary>
		/// Fix for a database whose cloud tables were created by cyroRel.Enterprise and not through
		/// migrations. It runs only when IP_CLOUD exists but IP_CLOUD_DB_HISTORY does not. It
		/// creates the history table and marks InitialCreate as applied, and also TOA if
		/// IP_CLOUD_O365 already has FOLDER_URI, so Migrate() does not try to create existing
		/// objects. {0} is the schema, filled in by string.Format.
		/// </summary>
		private const string workAroundMsSql =
		@"IF  NOT EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[{0}].[IP_CLOUD_DB_HISTORY]') AND type in (N'U')) AND
        EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[{0}].[IP_CLOUD]')            AND type in (N'U'))
BEGIN
	EXEC ('CREATE TABLE [{0}].[IP_CLOUD_DB_HISTORY](
		[MigrationId] [nvarchar](150) NOT NULL,
		[ProductVersion] [nvarchar](32) NOT NULL,
	 CONSTRAINT [PK_IP_CLOUD_DB_HISTORY] PRIMARY KEY ([MigrationId] ASC)
	)');

	EXEC ('INSERT INTO [{0}].[IP_CLOUD_DB_HISTORY] (MigrationId,ProductVersion) VALUES (''20220113130543_InitialCreate'',''6.0.1'')');

    IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'IP_CLOUD_O365' AND TABLE_SCHEMA = '{0}' AND COLUMN_NAME = 'FOLDER_URI')
    BEGIN
        EXEC ('INSERT INTO [{0}].[IP_CLOUD_DB_HISTORY] (MigrationId,ProductVersion) VALUES (''20220113141914_TOA'',''6.0.1'')');
    END

END;
";
		/// <summary>
		/// Oracle counterpart of the script above. The schema is upper-cased before formatting
		/// because Oracle keeps unquoted names in upper case, so OWNER and the quoted identifiers
		/// must match that form. The block goes ahead only when exactly one of the two object names
		/// is found for that owner. Doubled double quotes are needed inside the verbatim C# string.
		/// </summary>
		private const string workAroundOracle = @"
declare
counter pls_integer;
begin
SELECT count(*) INTO counter FROM ALL_OBJECTS WHERE OBJECT_NAME IN('IP_CLOUD_DB_HISTORY','IP_CLOUD') and OWNER = '{0}';
IF counter = 1 THEN
    EXECUTE IMMEDIATE 'CREATE TABLE ""{0}"".""IP_CLOUD_DB_HISTORY"" 
      (	""MigrationId"" NVARCHAR2(150), 
        ""ProductVersion"" NVARCHAR2(32),
        CONSTRAINT PK_IP_CLOUD_DB_HISTORY PRIMARY KEY (""MigrationId"")
       )
    ';
    EXECUTE IMMEDIATE 'INSERT INTO ""{0}"".""IP_CLOUD_DB_HISTORY"" (""MigrationId"",""ProductVersion"") VALUES (''20220113132159_InitialCreate'',''6.0.1'')';

    SELECT COUNT(*) INTO counter FROM all_tab_columns WHERE TABLE_NAME = 'IP_CLOUD_O365' AND OWNER = '{0}'  AND COLUMN_NAME = 'FOLDER_URI';
    IF counter = 1 THEN
        EXECUTE IMMEDIATE 'INSERT INTO ""{0}"".""IP_CLOUD_DB_HISTORY"" (""MigrationId"",""ProductVersion"") VALUES (''20220113142017_TOA'',''6.0.1'')';
    END IF;

END IF;
end;
";
		/// <summary>
		/// Returns the process exit code: 0 on success, and 1 from help, a failed command or an
		/// ArgumentException.
		/// </summary>
		public static int Main(string[] args)
		{
			// A console logger is set up before the host is built, so failures during Build are
			// still logged by the fatal handler below.
			Log.Logger = new LoggerConfiguration()
				.MinimumLevel.Override("Microsoft.AspNetCore", Serilog.Events.LogEventLevel.Warning)
				.WriteTo.Console(Serilog.Events.LogEventLevel.Verbose, outputTemplate:"[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
				.CreateLogger();
			try
			{
				// The host is built even for one-off commands, because those commands resolve
				// their services from host.Services.
				var host = CreateHostBuilder(args).Build();
				var arguments = new CmdArguments(args, false);

				// The order of the checks matters: a command line that holds both /CONFIG and
				// /dbUpgrade runs only the configuration.
				if (arguments.HasArgument("/CONFIG"))
				{
					return RunConfiguration(arguments, host) ? 0 : 1;
				}

				if (arguments.HasArgument("/help") || arguments.HasArgument("/?"))
				{
					RunShowHelp();
					return 0;
				}

				// When an upgrade fails because of leftover arguments, RunShowHelp lists them and
				// its return value of 1 becomes the exit code.
				if (arguments.HasArgument("/dbUpgrade"))
				{
					var skipFix = arguments.HasArgument("/skipFix");
					if (RunDbUpgrade(arguments, host, !skipFix))
						return 0;
					return RunShowHelp(arguments);
				}

				if (arguments.HasArgument("/dbScript"))
				{
					if (RunDbScript(arguments, host))
						return 0;
					return RunShowHelp(arguments);
				}

				if (arguments.HasArgument("/SyncNow"))
				{
					if (RunSyncNow(arguments, host, ManualSyncType.SyncSubscription))
						return 0;
					return RunShowHelp(arguments);
				}
				if (arguments.HasArgument("/ClearEmptyFolder"))
				{
					if (RunSyncNow(arguments, host, ManualSyncType.ClearEmptyFolder))
						return 0;
					return RunShowHelp(arguments);
				}
				if (arguments.HasArgument("/Dump"))
				{
					if (RunDump(arguments, host))
						return 0;
					return RunShowHelp(arguments);
				}
				// Reached only when no command switch was given; this blocks until the host stops.
				host.Run();
			}
			catch (System.ArgumentException e)
			{
				// Argument errors, such as a missing O365 tenant in RunSyncNow or RunDump, print
				// their message and the help text instead of being logged as fatal.
				Console.WriteLine(e.Message);
				RunShowHelp();
				return 1;
			}
			catch (Exception ex)
			{
				Log.Fatal(ex, "Host terminated unexpectedly");
				Console.WriteLine(ex);

				// The log is flushed here because finally blocks of the current thread do not run
				// once Environment.Exit is called.
				Log.CloseAndFlush();
				Environment.Exit(1);
				throw;
			}
			finally
			{
				Log.CloseAndFlush();
			}

			return 0;
		}

		/// <summary>
		/// Always returns 1, so callers can return its result directly as a failure exit code.
		/// </summary>
		private static int RunShowHelp(CmdArguments? args = null)
		{
			// Arguments that no command consumed are shown first, so a misspelled option is
			// visible above the general help.
			if (args?.HasUnused == true)
			{
				Console.WriteLine();
				Console.WriteLine("Unknown arguments found: " + args.GetUnused());
			}

			Console.WriteLine();
			Console.WriteLine("Creates or Updates the database to the current version");
			Console.WriteLine("cyroRel.CloudSync.exe /dbUpgrade [skipFix]");
			Console.WriteLine("    /skipFix      skips the fix for tables created by cyroRel.Enterprise");

			Console.WriteLine();
			Console.WriteLine("Export the database scripts");
			Console.WriteLine("cyroRel.CloudSync.exe /dbScript [/delta] [/file <file-name>] ");
			Console.WriteLine("    /delta        if set  exports only the required steps");

			Console.WriteLine();
			Console.WriteLine("Configure the settings in the database");
			Console.WriteLine("cyroRel.CloudSync.exe /Config [/?] [List] [...] ");
			Console.WriteLine("    /List         show the configuration");
			Console.WriteLine("    /?            use this for detailed help about editing the configuration");
			Console.WriteLine();
			Console.WriteLine("Synchronize the data and close");
			Console.WriteLine("cyroRel.CloudSync.exe /SyncNow [/CloudId <id>] [/SubscriptionId <Id1,Id2, Id3,...>]");
			Console.WriteLine("    /CloudId <id>          the id of the cloud to sync (can be empty to automatically find it)");
			Console.WriteLine("    /SubscriptionId <Ids>  comma separated list of subscription ids to sync (can be empty to sync all)");

			Console.WriteLine();
			Console.WriteLine("clean empty folders and close");
			Console.WriteLine("cyroRel.CloudSync.exe /ClearEmptyFolder [/CloudId <id>] [/SubscriptionId <Id1,Id2, Id3,...>]");
			Console.WriteLine("    /CloudId <id>          the id of the cloud to sync (can be empty to automatically find it)");
			Console.WriteLine("    /SubscriptionId <Ids>  comma separated list of subscription ids to sync (can be empty to sync all)");
			Console.WriteLine();

			Console.WriteLine("list all files and folders as CSV");
			Console.WriteLine("cyroRel.CloudSync.exe /dump [/CloudId <id>] [/SubscriptionId <Id1,Id2, Id3,...>]");
			Console.WriteLine("    /CloudId <id>          the id of the cloud to sync (can be empty to automatically find it)");
			Console.WriteLine("    [/SubscriptionId <Ids>] comma separated list of subscription ids to list (can be empty to list all)");
			Console.WriteLine("    [/log <filePath>]      if set the output is written to this file");
			Console.WriteLine("    [/delta <id>]          use this as last delta of fetch all");
			Console.WriteLine("                           use 'db' to read the delta from the database");
			Console.WriteLine("                           (if the delta is too old, a full fetch is done)");
			return 1;
		}

		private static bool RunConfiguration(CmdArguments args, IHost host)
		{
			// The configuration help returns false, which makes Main exit with 1.
			if (args.HasAnyArgument("/?", "/help"))
			{
				CmdConfigure.ShowHelp();
				return false;
			}

			// The scope disposes scoped services such as the store when the method returns.
			using var scope = host.Services.CreateScope();

			var storeService    = scope.ServiceProvider.GetRequiredService<ISubscriptionStore>();
			var cyroRelService  = scope.ServiceProvider.GetRequiredService<IcyroRelService>();
			var appSettingsOptn = scope.ServiceProvider.GetRequiredService<IOptions<AppSettings>>();
			var config = new CmdConfigure(args, storeService, cyroRelService, appSettingsOptn?.Value);
			return config.Run();
		}

		/// <summary>
		/// Runs at most twice: a call that applies the workaround calls itself again with
		/// allowRetry false, which skips the workaround branch on the second pass.
		/// </summary>
		private static bool RunDbUpgrade(CmdArguments args, IHost host, bool allowRetry = true)
		{
			// Leftover arguments stop the upgrade before any database access, and Main then shows
			// help.
			if (args.HasUnused)
			{
				return false;
			}

			var appliedWorkaround = false;
			using var scope       = host.Services.CreateScope();
			var factory           = new DbContextFactory();
			var databaseConfig    = scope.ServiceProvider.GetRequiredService<DatabaseConfiguration>().Config;
			var context           = factory.CreateDbContext(databaseConfig.Type, databaseConfig.Scheme, databaseConfig.CreateConnectionString());
			Console.WriteLine("AppliedMigrations:");
			var appliedMigrations = context.Database.GetAppliedMigrations()?.ToList();
			// The workaround is tried only when the history table reports no applied migrations,
			// so a database that is already managed by migrations is never touched by it.
			if (appliedMigrations == null || appliedMigrations.Count == 0)
			{
				if (allowRetry)
				{
					try
					{
						// A scheme that fails the name check skips the workaround, and the
						// database is then migrated directly in this call.
						if (databaseConfig.Type == DatabaseType.MsSql && IsSafeSchemeName(databaseConfig.Scheme))
						{
							// The schema is placed into the SQL text by string.Format, which is
							// why IsSafeSchemeName must pass first.
							var wa = string.Format(CultureInfo.InvariantCulture, Program.workAroundMsSql, databaseConfig.Scheme);
							context.Database.ExecuteSqlRaw(wa);
							appliedWorkaround = true;
						}

						if (databaseConfig.Type == DatabaseType.Oracle && IsSafeSchemeName(databaseConfig.Scheme))
						{
							// Worked trace: suppose IP_CLOUD exists without a history table. The
							// script inserts InitialCreate, and TOA when FOLDER_URI exists. The
							// second pass then lists those entries as applied, and Migrate runs
							// only the later migrations.
							var wa = string.Format(CultureInfo.InvariantCulture, Program.workAroundOracle, databaseConfig.Scheme.ToUpper(CultureInfo.InvariantCulture));
							context.Database.ExecuteSqlRaw(wa);
							appliedWorkaround = true;
						}
					}
					catch (DbException e)
					{
						// The flag is set only after ExecuteSqlRaw returns, so a failed script
						// leaves it false and the migration goes ahead in this same call.
						Console.WriteLine("Warning: Error executing workaround for cyroRel.Enterprise\r\n" + e.Message);
					}
				}

				Console.WriteLine("  <none>");
			}
			else
			{
				foreach (var item in appliedMigrations)
				{
					Console.WriteLine("  " + item);
				}
			}

			// When the workaround ran, migration is deferred to the retry so that the applied and
			// pending lists are read again after the script. This also happens when the script's
			// own conditions made it insert nothing.
			if (!appliedWorkaround)
			{
				Console.WriteLine("PendingMigrations:");
				var pendingMigrations = context.Database.GetPendingMigrations()?.ToList();
				if (pendingMigrations == null || pendingMigrations.Count == 0)
				{
					Console.WriteLine("  <none>");
				}
				else
				{
					foreach (var item in pendingMigrations)
					{
						Console.WriteLine("  " + item);
					}
				}

				Console.WriteLine("starting migration...");
				context.Database.Migrate();
				return true;
			}

			return RunDbUpgrade(args, host, false); // try again
		}

		/// <summary>
		/// Allows only letters, digits, '_', '$', '#' and '@' with at least one character. For
		/// example "dbo" passes, while "my-schema" or a name with brackets or quotes fails.
		/// </summary>
		private static bool IsSafeSchemeName(string? scheme)
		{
			return !string.IsNullOrEmpty(scheme) && Regex.IsMatch(scheme, "^[A-Za-z0-9_$#@]+$");
		}

		/// <summary>
		/// Writes the schema script to the console or to a file. Returning false sends Main to the
		/// help text for leftover arguments.
		/// </summary>
		private static bool RunDbScript(CmdArguments args, IHost host)
		{
			using var scope    = host.Services.CreateScope();
			var factory        = new DbContextFactory();
			var databaseConfig = scope.ServiceProvider.GetRequiredService<DatabaseConfiguration>().Config;
			var context        = factory.CreateDbContext(databaseConfig.Type, databaseConfig.Scheme, databaseConfig.CreateConnectionString());
			Console.WriteLine("Exporting Scripts");
			string dbScript = string.Empty;
			var    migrator = context.Database.GetService<IMigrator>();
			// /delta produces an idempotent script in which each migration is guarded by a check
			// of the history table, so it can run against a database at any migration level.
			if (args.HasArgument("/delta"))
			{
				if (migrator == null)
				{
					throw new InvalidOperationException("Unable to fetch the 'IMigrator'! Try not using the '/delta' argument!");
				}

				dbScript = migrator.GenerateScript(null, null, MigrationsSqlGenerationOptions.Idempotent);
			}
			else if (migrator == null)
			{
				// Without a migrator service, the whole model's create script is used, and it has
				// no migration history inserts.
				dbScript = context.Database.GenerateCreateScript();
			}
			else
			{
				dbScript = migrator.GenerateScript(null, null, MigrationsSqlGenerationOptions.Script);
			}

			// /file is read before the HasUnused check below, and the script has already been
			// generated at that point.
			string outputFile = args.GetArgumentStr("/file", string.Empty);
			if (args.HasUnused)
			{
				return false;
			}

			if (string.IsNullOrEmpty(outputFile))
			{
				Console.WriteLine(dbScript);
			}
			else
			{
				// An existing file is overwritten.
				File.WriteAllText(outputFile, dbScript);
			}

			return true;
		}

		/// <summary>
		/// Only SyncSubscription and ClearEmptyFolder are mapped in RunSyncNow; any other value
		/// throws there.
		/// </summary>
		private enum ManualSyncType
		{
			SyncSubscription = 0,
			ClearEmptyFolder = 3,
			Skip = 4,
		}


		/// <summary>
		/// Sends one SyncRequest per selected subscription to the BackgroundSyncService instance
		/// registered as a hosted service.
		/// </summary>
		private static bool RunSyncNow(CmdArguments args, IHost host, ManualSyncType syncType)
		{
			using var scope = host.Services.CreateScope();
			var factory     = new DbContextFactory();

			Console.WriteLine($"Sync Now - {syncType}");
			var appSettingsOptn = scope.ServiceProvider.GetRequiredService<IOptions<AppSettings>>();
			var storeService    = scope.ServiceProvider.GetRequiredService<ISubscriptionStore>();
			// A missing tenant throws ArgumentException, which Main reports together with the help
			// text.
			if (appSettingsOptn?.Value.O365?.Tenant == null)
			{
				throw new ArgumentException("Missing configuration for 'O365' in AppSettings.json");
			}

			var config                   = new CmdConfigure(args, storeService, null, appSettingsOptn?.Value);
			var cloud                    = config.GetCloud();
			var subscriptionids          = config.GetSubscriptionIds();
			if (args.HasUnused)
			{
				return false;
			}

			// The sync service is taken from the registered hosted services rather than resolved
			// by type, so it is null when that service is not registered.
			var backgroundSyncService = scope.ServiceProvider.GetServices<IHostedService>().FirstOrDefault(s => s is BackgroundSyncService) as BackgroundSyncService;

			if (backgroundSyncService == null)
			{
				Console.WriteLine("Unable to fetch  sync service - is it disabled?");
				return false;
			}

			// An empty id list means every subscription of the cloud is processed.
			var subscriptions = storeService.ListSubscription(cloud.CloudId);
			// start sub-sync
			foreach (var sub in subscriptions)
			{
				if (subscriptionids.Any() && !subscriptionids.Contains(sub.Id))
				{
					Console.WriteLine($"SubScription: CloudId: {cloud.CloudId,3}, SubscriptionId: {sub.Id,3} - SKIP");
					continue;
				}

				Console.WriteLine($"SubScription: CloudId: {cloud.CloudId,3}, SubscriptionId: {sub.Id}");

				SyncType rt;
				switch (syncType)
				{
					case ManualSyncType.SyncSubscription:
						rt = SyncType.SyncSubscription;
						break;
					case ManualSyncType.ClearEmptyFolder:
						// Only an explicit false skips the subscription; null Settings or a null
						// flag still clear empty folders, because null == false is false for a
						// nullable bool.
						if (sub.Settings?.DeleteOnArchive == false)
						{
							Console.WriteLine($"SubScription: CloudId: {cloud.CloudId,3}, SubscriptionId: {sub.Id,3} - SKIP (DeleteOnArchive is not set)");
							continue;
						}

						rt = SyncType.SyncClearEmptyFolder;
						break;
					default:
						throw new ArgumentException($"Invalid command for manual sync: {syncType}");
				}

				// The tenant string is parsed as a Guid on each request; a malformed value throws
				// FormatException, which Main's general handler treats as fatal with exit code 1.
				var rq = new SyncRequest(rt)
				{
					SubscriptionId = sub.SubscriptionId,
					TenantId = new Guid(appSettingsOptn?.Value.O365?.Tenant),
					ClientState = sub.ClientState,
					Resource = sub.Resource,
				};

				backgroundSyncService.ExecuteTask(rq, CancellationToken.None);
			}

			return true;
		}

		/// <summary>
		/// Lists every item reported by FindChanges for each selected subscription as
		/// semicolon-separated lines, written to the console or to the /log file. Ctrl+C stops the
		/// dump early.
		/// </summary>
		private static bool RunDump(CmdArguments args, IHost host)
		{
			using var cancel = new CancellationTokenSource();
			var outputLog = args.GetArgumentStr("/log", string.Empty);
			var delta     = args.GetArgumentStr("/delta", string.Empty);
			// Setting e.Cancel keeps the process alive, so the cancelled token can end FindChanges
			// and the partial counts are still printed.
			ConsoleCancelEventHandler cancelHandler = (sender, e) =>
			{
				e.Cancel = true;
				Console.WriteLine("cancelling...");
				cancel.Cancel();
			};
			// The handler is removed in the finally block so that it does not outlive this
			// command.
			Console.CancelKeyPress += cancelHandler;

			Console.WriteLine("Press CTRL+C to cancel");

			try
			{
				// FileMode.Create truncates an existing file, and FileShare.Read lets other
				// readers follow the output while it is written.
				using var logFile = string.IsNullOrEmpty(outputLog) ? null : new StreamWriter(outputLog, Encoding.UTF8, new FileStreamOptions()
				{
					Mode = FileMode.Create,
					Access = FileAccess.Write,
					Share = FileShare.Read,
				});

				using var scope = host.Services.CreateScope();

				var appSettingsOptn = scope.ServiceProvider.GetRequiredService<IOptions<AppSettings>>();
				var graphService    = scope.ServiceProvider.GetRequiredService<IGraphService>();
				var storeService    = scope.ServiceProvider.GetRequiredService<ISubscriptionStore>();

				TextWriter log = logFile ?? Console.Out;

				if (appSettingsOptn?.Value.O365?.Tenant == null)
				{
					throw new ArgumentException("Missing configuration for 'O365' in AppSettings.json");
				}

				var config          = new CmdConfigure(args, storeService, null, appSettingsOptn?.Value);
				var cloud           = config.GetCloud();
				var subscriptionids = config.GetSubscriptionIds();
				if (args.HasUnused)
				{
					return false;
				}

				// This header row has the same eight columns, in the same order, as each item row
				// written below.
				log.WriteLine("CloudId;SubId;ItemId;WebUrl;CreationDate;LastModifiedDate;FileType;Size");
				foreach (var sub in storeService.ListSubscription(cloud.CloudId))
				{
					if (subscriptionids?.Count > 0 && !subscriptionids.Contains(sub.Id))
					{
						continue;
					}

					// "db" in any casing uses each subscription's stored delta. Any other
					// non-empty value is passed unchanged to every subscription, and an empty
					// value passes no delta.
					var subDelta = delta;
					if (!string.IsNullOrEmpty(delta) && delta.Equals("db", StringComparison.InvariantCultureIgnoreCase))
					{
						subDelta = sub.Delta;
					}
					var countDoc    = 0;
					var countFolder = 0;
					Console.WriteLine("SubScription: SubscriptionId: {0,3} - delta {1}", sub.Id, string.IsNullOrEmpty(subDelta) ? "<none>" : subDelta);
					// The resource path is ensured before FindChanges because that call reads
					// sub.ResourcePath.
					BackgroundSyncService.EnsureResourcePath(graphService, sub);
					try
					{
						// Wait with the token throws OperationCanceledException on Ctrl+C. The
						// catch below swallows it, so the counts for the interrupted subscription
						// are still printed before the loop breaks.
						graphService.FindChanges(sub.ResourcePath, subDelta, deltaObj =>
						{
							var t = deltaObj.Item;
							if (t != null)
							{
								var lastModified = ToDateString(t.FileSystemInfo?.LastModifiedDateTime);
								var created      = ToDateString(t.FileSystemInfo?.CreatedDateTime);
								var webUrl       = t.WebDavUrl ?? t.WebUrl;
								// The URL is quoted in the CSV with inner quotes doubled, so a"b
								// is written as "a""b". WebDavUrl takes precedence over WebUrl
								// when both are set.
								var webUrlStr    = webUrl?.Replace("\"", "\"\"", StringComparison.OrdinalIgnoreCase);
								log.WriteLine($"{cloud.CloudId};{sub.Id};{t.Id};\"{webUrlStr}\";{created};{lastModified};{t.File?.MimeType};{t.Size}");
								// Items without a File facet are counted as folders.
								if (t.File == null)
								{
									countFolder++;
								}
								else
								{
									countDoc++;
								}
							}
						}, cancel.Token).Wait(cancel.Token);
					}
					catch (OperationCanceledException)
					{
					}

					Console.WriteLine($"  documents: {countDoc,6}");
					Console.WriteLine($"  folder   : {countFolder,6}");
					if (cancel.IsCancellationRequested)
					{
						Console.WriteLine("Cancelled, result is not complete!");
						break;
					}
				}

				return true;
			}
			finally
			{
				Console.CancelKeyPress -= cancelHandler;
			}
		}

		[SuppressMessage("Design", "MA0051:Method is too long", Justification = "Not a problem")]
		public static IHostBuilder CreateHostBuilder(string[]? args)
		{
			// this function is for init code steps which needs the dependency information
			// because all other code can be initialized without it  (Url.Config, Startup)
			var Host = Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder(args);
			// The same sources feed both the host configuration and the app configuration, so
			// host-level settings such as URLs also see the registry and JSON values.
			Host.ConfigureHostConfiguration(BuildConfiguration);

			Host.ConfigureAppConfiguration(BuildConfiguration);

			return Host
				.ConfigureWebHostDefaults(webBuilder =>
				{
					// The listen endpoints come from the cloudsync entry of UrlsConfig.Service,
					// and startup errors are captured rather than ending the process at once.
					webBuilder.CaptureStartupErrors(true).UseCustomKestrel(UrlsConfig.Service.cloudsync, true);
					webBuilder
						.UseStartup<Startup>()
						.UseSetting(WebHostDefaults.DetailedErrorsKey, "true")
						.UseSetting(WebHostDefaults.SuppressStatusMessagesKey, "true")
						.UseSetting(WebHostDefaults.CaptureStartupErrorsKey, "true");
				})
				.UseSerilog((hostingContext, loggerConfiguration) =>
				{
					// Settings are read from the loaded configuration first, and a plain console
					// sink without colour themes is then added.
					loggerConfiguration
						.ReadFrom.Configuration(hostingContext.Configuration)
						.Enrich.FromLogContext()
						.WriteTo.Console(Serilog.Events.LogEventLevel.Verbose, outputTemplate:"[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}", theme: ConsoleTheme.None);
				}, writeToProviders: false) // write only to serilog as Defined in AppSettings (Console)
				.UseWindowsService();
		}

		/// <summary>
		/// Later sources override earlier ones: registry, appsettings.json, the environment file,
		/// the machine file, then environment variables. For example, a key set in both
		/// appsettings.json and appsettings.&lt;machine&gt;.json takes the machine file's value.
		/// </summary>
		internal static void BuildConfiguration(IConfigurationBuilder builder)
		{
			// appsettings.json is required, so a missing file fails the host build, and Main exits
			// with 1 through its fatal handler.
			builder
				.SetBasePath(AppContext.BaseDirectory)
				.AddRegistry32Bit("Software\\HS Europe\\Config\\Urls", "Urls")
				.AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
				.AddJsonFile($"appsettings.{Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") ?? "Production"}.json", optional: true, reloadOnChange: true)
				.AddJsonFile($"appsettings.{Environment.MachineName}.json", optional: true, reloadOnChange: true)
				.AddEnvironmentVariables();
		}

		/// <summary>
		/// Converts to UTC before formatting, so 14:30 at offset +02:00 is written as 12:30. A null
		/// input gives an empty CSV field.
		/// </summary>
		private static string ToDateString(DateTimeOffset? dateTimeOffset)
		{
			var dt = dateTimeOffset?.UtcDateTime;
			return dt?.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) ?? string.Empty;
		}
	}
}
