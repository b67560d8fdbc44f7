/*
 * Serves HTTP requests that name a command as the first query token, dispatching each one to the
 * matching Exec_ handler and mapping exceptions to status codes. Before a handler reads or changes
 * a document it can check a signed URL against the certificates held by that repository. The
 * static constructor loads the settings, certificates and cache once. Reloads of the configuration
 * or of the .cer directory rebuild this state under repositoriesLock. Requests and failures can be
 * written to dated trace folders, which age out after keepTraceDays days.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Timers;
using System.Web;
using System.Web.Security;
using System.Web.Services;

using cyroRel.Archive.API;
using cyroRel.Templates.Engine;
using cyroRel.Templates.Renderer.SharpScript;
using cyroRel.Web.Secure;

using log4net;

using Microsoft.Extensions.DependencyInjection;

using Nornenia.Archive;
using Nornenia.Config;
using NorneniaStopWatch;
using Nornenia.Utils;

namespace BriveVan.ContentServer {
	[WebService(Namespace=@"http://tempuri.org/")]
	[WebServiceBinding(ConformsTo=WsiProfiles.BasicProfile1_1)]
	public partial class ArchiveLink : IHttpHandler {
		public const string ServerVersion = "2026.1";
		public const string ServerBuild = "2026.1.85.0";

		/// <summary>
		/// Both loggers take the declaring type from the static field initializer, so the log
		/// source is ArchiveLink itself.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private static readonly SwLog norneniaLog = new SwLog(MethodBase.GetCurrentMethod().DeclaringType);
		private static TemplateEngine templateEngine;

		private static NorneniaConfigLoader<ArchiveLinkSection> loader;
		/// <summary>
		/// Replaced as a whole on each configuration reload, so code that needs one consistent view
		/// copies it to a local first, as ReadCertificate and GetSignatureCheck do.
		/// </summary>
		internal static ArchiveLinkSettings Settings;
		private static CyroRelSettings ipSettings;
		private static readonly NorneniaClient norneniaClient;
		/// <summary>
		/// Writers are ReadCertificate and Archivelink_ConfigChanged; GetSignatureCheck takes it as
		/// a reader so it never sees a repository while its certificates are being swapped.
		/// </summary>
		private static ReaderWriterLock repositoriesLock = new ReaderWriterLock();

		private static DelayedFileSystemWatcher certificatewatcher;

		/// <summary>
		/// Runs once per AppDomain before first use; if it rethrows, every later use of the type
		/// fails with a TypeInitializationException.
		/// </summary>
		static ArchiveLink() {
			try {
				Log4netConfigurator.Configure(null);
				log.Info("Startup of ArchiveLink");

				// should be much faster to have a always connected client in a static variable)
				// so that connection is created when the server is fetch fist request after IIS startup
				// (for expample by an watchdog regularly checking if that server is still alive)

				norneniaClient = new NorneniaClient(null);

				loader = new NorneniaConfigLoader<ArchiveLinkSection>();
				loader.ConfigChanged += Archivelink_ConfigChanged;
				// The ConfigChanged handler is attached before LoadAndWatch, so any change raised
				// while loading is not missed.
				var config = loader.LoadAndWatch();

				ipSettings = CyroRelSettings.ReadConfig();
				Settings = ArchiveLinkSettings.ReadConfig(ipSettings);

				var tplOptions = new TemplateEngineOptions(null) {
					Renderer = new SharpScriptTemplateRenderer()
				};

				templateEngine = new TemplateEngine(tplOptions);

				SetCertificatePath();

				// Watches only the approved certificate folder, and only .cer files; the pending
				// folder is not watched.
				certificatewatcher = new DelayedFileSystemWatcher(GetCertificatePath(true), "*.cer", 1000);
				certificatewatcher.DelayedChange += certificatewatcher_Changed; ;

				SetSignatureAndCache();
				// Events are enabled only after SetSignatureAndCache has done the first
				// certificate read, so a watcher refresh cannot run alongside the startup load.
				certificatewatcher.EnableRaisingEvents = true;

				log.Info("Startup of ArchiveLink -> DONE");
			}
			catch ( Exception ex ) {
				log.Error("Startup of ArchiveLink Error", ex);
				// Rethrowing makes startup fail loudly instead of serving requests with
				// half-initialised static state.
				throw;
			}
		}

		/// <summary>
		/// Reloads settings, certificate folders and signatures under the writer lock; if any step
		/// throws, the previous Settings object is restored and the error is only logged.
		/// </summary>
		private static void Archivelink_ConfigChanged() {
			var previous = Settings;
			// ReaderWriterLock lets the thread holding the writer lock acquire it again, so the
			// nested acquire inside ReadCertificate does not block.
			repositoriesLock.AcquireWriterLock(int.MaxValue);
			try {
				Settings = ArchiveLinkSettings.ReadConfig();
				SetCertificatePath();
				SetSignatureAndCache();
			}
			catch ( Exception ex ) {
				Settings = previous;
				log.Error("ArchiveLink Config changed", ex);
			}
			finally {
				repositoriesLock.ReleaseWriterLock();
			}
		}

		~ArchiveLink() {
			// Clears the static running flag that the whole class shares.
			running = false;
		}

		#region Certificates(Repositories)
		/// <summary>
		/// GetCertificatePath(true) is the approved folder and false the pending one; both are
		/// created when missing.
		/// </summary>
		static void SetCertificatePath() {
			string us, pnd;
			us = GetCertificatePath(true);
			pnd = GetCertificatePath(false);
			log.Info("Certificates Approved: " + us);
			log.Info("Certificates Pending : " + pnd);
			if ( !Directory.Exists(us) ) {
				Directory.CreateDirectory(us);
			}
			else {
				// cleanup unwanted cache files
				CleanCertificateStores(us);
			}
			if ( !Directory.Exists(pnd) ) {
				Directory.CreateDirectory(pnd);
			}
		}

		/// <summary>
		/// Reads the certificates first, then drops the old cache list and thread reference; a new
		/// cache thread starts only when maxCacheSize is above zero, with the list preallocated to
		/// that capacity.
		/// </summary>
		private static void SetSignatureAndCache() {
			ReadCertificate();

			cacheFiles = null;
			cacheThread = null;
			if ( Settings.maxCacheSize > 0 ) {
				cacheFiles = new List<CachedFile>(Settings.maxCacheSize);
				cacheThread = new Thread(CacheFileThread);
				cacheThread.Start();
			}

		}


		/// <summary>
		/// Called by the delayed watcher after .cer changes settle; errors are logged rather than
		/// thrown so that a bad certificate file does not reach the watcher.
		/// </summary>
		private static void certificatewatcher_Changed(object sender, FileSystemEventArgs[] e) {
			try {
				log.Error("Refreshing certificates!");
				ReadCertificate();
			}
			catch ( Exception ex ) {
				log.Error("Error during refresh of the certificates!", ex);
			}
		}

		public static void CleanCertificateStores(string path) {
			foreach ( string file in Directory.GetFiles(path, "*.crtStore") ) {
				try {
					File.Delete(file);
				}
				catch ( Exception ) {
					// Just ignore 
				}
			}
		}

		/// <summary>
		/// For each repository, builds a user-name to certificate map from files named "&lt;encoded
		/// repository name&gt;_&lt;encoded user&gt;.cer" in the approved folder. It then replaces
		/// the repository's ErpSignature, disposing the old one first.
		/// </summary>
		public static void ReadCertificate() {
			using ( NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, "ReadCertificate") ) {
				repositoriesLock.AcquireWriterLock(int.MaxValue);
				try {
					var repositories = Settings;
					foreach ( Repository virtualArchive in repositories.repositories.Values ) {
						virtualArchive.Certificates = new Dictionary<string, X509Certificate2>();

						// A GUID-named .crtStore path in the approved folder, handed to
						// ErpSignature; CleanCertificateStores removes these at the next start or
						// reload.
						string certFile = Path.Combine(
							GetCertificatePath(true),
							Guid.NewGuid().ToString() + ".crtStore"
							);

						string[] certificates =
							Directory.GetFiles(GetCertificatePath(true),
							PathEncoder.Encode(virtualArchive.Name) + "_*.cer");

						foreach ( string cert in certificates ) {
							// The user key is the second '_'-separated part of the file name,
							// decoded: for a file "K1_ABC.cer" the key is the decoded "ABC".
							string certUserName = PathEncoder.Decode(Path.GetFileNameWithoutExtension(cert).Split('_')[1]);
							var x509cert = new X509Certificate2(cert);
							// Dictionary.Add throws on a duplicate user name; the exception leaves
							// the loop, and the finally block still releases the writer lock.
							virtualArchive.Certificates.Add(certUserName, x509cert);
							log.InfoFormat("Adding Certificate: {0} => {1}", virtualArchive.Name, certUserName);
						}

						if ( virtualArchive.Signature != null ) {
							virtualArchive.Signature.Dispose();
						}

						virtualArchive.Signature = new ErpSignature(certFile, virtualArchive.Certificates.Values);
					}
				}
				finally {
					repositoriesLock.ReleaseWriterLock();
				}
			}
		}

		/// <summary>
		/// contRep and authId are both mandatory here, so a missing one raises
		/// QueryStringNotFoundException, which ProcessRequest answers with 400.
		/// </summary>
		static ErpSignature GetSignatureCheck(HttpRequest request) {
			string contRep = GetQueryString(request, "contRep", true);
			string authId = GetQueryString(request, "authId", true);
			return GetSignatureCheck(contRep, authId);
		}

		/// <summary>
		/// Looks up the repository under the reader lock, so it waits while ReadCertificate is
		/// replacing signatures; authId is used only in the exception for an unknown repository.
		/// </summary>
		static ErpSignature GetSignatureCheck(string contRep, string authId) {
			repositoriesLock.AcquireReaderLock(int.MaxValue);
			try {
				var repositories = Settings;
				Repository repository;
				if ( !repositories.repositories.TryGetValue(contRep, out repository) ) {
					throw new CertificateNotFoundException(contRep, authId);
				}
				return repository.Signature;
			}
			finally {
				repositoriesLock.ReleaseReaderLock();
			}

		}

		static Repository GetRepository(HttpContext context) {
			string contRep = GetQueryString(context.Request, "contRep", true);
			return GetRepository(contRep);
		}

		static Repository GetRepository(HttpRequest request) {
			string contRep = GetQueryString(request, "contRep", true);
			return GetRepository(contRep);
		}

		/// <summary>
		/// Reads Settings without taking repositoriesLock; an unknown name throws
		/// KeyNotFoundException, which ProcessRequest turns into a 500.
		/// </summary>
		static Repository GetRepository(string contRep) {
			Repository repository;
			if ( Settings.repositories.TryGetValue(contRep, out repository) ) {
				return repository;
			}
			throw new KeyNotFoundException("The repository '" + contRep + "' was not found!");
		}

		/// <summary>
		/// Fills ArchName and UnitName from the archive over a raw connection; if either is empty,
		/// both are fetched again, otherwise no archive call is made for them.
		/// </summary>
		private static void ReadFullRepository(Repository rep) {
			if ( string.IsNullOrEmpty(rep.ArchName) || string.IsNullOrEmpty(rep.UnitName) ) {
				INorneniaArchive norneniaArchive = norneniaClient.ConnectRaw();
				rep.ArchName = norneniaArchive.GetArchiveName(rep.ArchId);
				rep.UnitName = norneniaArchive.GetArchiveUnitName(rep.ArchId, rep.UnitId);
			}
			var cyroRelSettings = rep.CyroRelSettings;
			// Hierarchy init runs on every call while RequireInitCyroRelHierarchy stays true.
			if ( cyroRelSettings != null && cyroRelSettings.RequireInitCyroRelHierarchy ) {
				cyroRelSettings.InitCyroRelHierarchy(norneniaClient.ConnectRaw());
			}
		}

		static Repository GetFullRepositoryInfo(HttpRequest request) {
			string contRep = GetQueryString(request, "contRep", true);
			return GetFullRepositoryInfo(contRep);
		}

		/// <summary>
		/// Returns false for an unknown repository without contacting the archive; on success the
		/// repository has been completed by ReadFullRepository.
		/// </summary>
		public static bool TryGetFullRepositoryInfo(string contRep, out Repository rep) {
			if ( !Settings.repositories.TryGetValue(contRep, out rep) ) {
				return false;
			}
			ReadFullRepository(rep);
			return true;
		}

		public static Repository GetFullRepositoryInfo(string contRep) {
			Repository rep = GetRepository(contRep);
			ReadFullRepository(rep);
			return rep;
		}

		/// <summary>
		/// The setter changes only the current Settings object, so a later configuration reload
		/// replaces the trace options it set.
		/// </summary>
		public static Trace TraceInfo {
			get { return Settings.trace; }
			set { Settings.trace = value; }
		}

		#endregion

		#region Helper
		bool IsFunction(HttpContext context, string functionName) {
			// QueryString[0] is the value of the first query entry, that is the bare command token
			// such as "get" in "?get&contRep=K1".
			return functionName.Equals(context.Request.QueryString[0], StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Writes each byte as two lowercase hex digits followed by a space: {0x0A, 0xFF} gives "0a
		/// ff ".
		/// </summary>
		string ToString(byte[] data) {
			var result = new StringBuilder();
			foreach ( var b in data ) {
				result.AppendFormat(b.ToString("x02") + " ");
			}
			return result.ToString();
		}

		// This method is needed to keep the sorting of the query???
		NameCollection<string> SplitUrltoRaw(string rawUrl) {
			// Works on the raw, still URL-encoded query and keeps the order of the pairs.
			// "?get&contRep=K1" gives ("", "get") and ("contRep", "K1"). A token without '=' gets
			// an empty key, and only the first '=' splits, so values may contain '='. The URL must
			// contain '?', otherwise indexing [1] throws.
			var urlValuePairs = rawUrl.Split(new char[] { '?' }, 2)[1].Split('&');
			var result = new NameCollection<string>();
			foreach ( var nameValuePair in urlValuePairs ) {
				var keyValue = nameValuePair.Split(new char[] { '=' }, 2);
				if ( keyValue.Length == 1 ) {
					result.Add("", keyValue[0]);
				}
				else {
					result.Add(keyValue[0], keyValue[1]);
				}
			}
			return result;
		}

		void RedirectToDefault(HttpContext context) {
			// Called only when the query is empty; redirects to the HTML server info page, and
			// false lets the request finish normally instead of aborting the thread.
			var url = context.Request.Url.GetLeftPart(UriPartial.Query);
			url += "?serverinfo&resultAs=html";
			context.Response.Redirect(url, false);
		}

		static void DumpInfo(HttpContext context, ref StringBuilder info) {
			info.AppendFormat("Url:          {0}\r\n", context.Request.RawUrl);
			info.AppendFormat("RequestType:  {0}\r\n", context.Request.RequestType);
			info.AppendFormat("PhysicalPath: {0}\r\n", context.Request.PhysicalPath);
			info.AppendFormat("Parameters:   {0}\r\n", context.Request.Params.Count);
			info.Append("Parameter Values - START\r\n");
			NameValueCollection parameters = context.Request.Params;
			string indent = new string(' ', 15);
			for ( int i = 0; i < parameters.Count; i++ ) {
				string value = parameters.Get(i);
				// Multi-line parameter values are indented by 15 spaces on their following lines
				// so they line up in the dump.
				value = value.Replace("\n", "\n" + indent);
				info.AppendFormat("  {0,-10} = {1}\r\n", parameters.GetKey(i), value);
			}
			info.Append("Parameter Values - END\r\n");
			info.Append("\r\n\r\n");
			info.Append("Microsoft.NET:\r\n");
			info.Append(Environment.Version.ToString());
			info.Append("\r\n");
			info.Append("Loaded Modules:\r\n");
			// Only native modules and loaded assemblies whose lowercase names start with
			// "nornenia", "interop.nornenia" or "cyrorel" are listed, with their versions and
			// locations.
			foreach ( ProcessModule module in Process.GetCurrentProcess().Modules ) {
				string moduleName = module.ModuleName.ToLower();
				if ( moduleName.StartsWith("nornenia") || moduleName.StartsWith("interop.nornenia") || moduleName.StartsWith("cyrorel") ) {
					info.AppendFormat("{0,-30} {1,-20} {2}\r\n", Path.GetFileName(module.FileName), module.FileVersionInfo.FileVersion, module.FileName);
				}
			}
			foreach ( Assembly assembly in AppDomain.CurrentDomain.GetAssemblies() ) {
				AssemblyName assemblyName = assembly.GetName();
				string lowerName = assemblyName.Name.ToLower();
				if ( lowerName.StartsWith("nornenia") || lowerName.StartsWith("interop.nornenia") || lowerName.StartsWith("cyrorel") ) {
					info.AppendFormat("{0,-30} {1,-20} {2}\r\n", assemblyName.Name, assemblyName.Version, assemblyName.CodeBase);
				}
			}
			info.Append("\r\n");
		}

		static string MakeFileNameValid(string fileName) {
			var valid = new StringBuilder(fileName);
			// Every character that Path.GetInvalidFileNameChars reports becomes '_', for example
			// "a:b" becomes "a_b".
			foreach ( var ch in Path.GetInvalidFileNameChars() ) {
				valid.Replace(ch, '_');
			}
			return valid.ToString();
		}

		/// <summary>
		/// Tracing needs trace.Enabled, the Success or Error flag that matches the outcome, and the
		/// flag of the command. Names starting with "ilm" use the ILM flag. Any other name without
		/// its own case, such as "getcert", is allowed once the first two checks pass.
		/// </summary>
		static bool IsTraceAllowed(string function, bool success) {
			if ( Settings.trace.Enabled ) {
				if ( success && Settings.trace.Success || !success && Settings.trace.Error ) {
					switch ( function ) {
						case "append": return Settings.trace.Append;
						case "attrsearch": return Settings.trace.AttrSearch;
						case "create": return Settings.trace.Create;
						case "delete": return Settings.trace.Delete;
						case "docget": return Settings.trace.DocGet;
						case "get": return Settings.trace.Get;
						case "info": return Settings.trace.Info;
						case "mcreate": return Settings.trace.MCreate;
						case "putcert": return Settings.trace.PutCert;
						case "search": return Settings.trace.Search;
						case "serverinfo": return Settings.trace.ServerInfo;
						case "update": return Settings.trace.Update;
						case "admincontrep": return Settings.trace.AdminContRep;
						case "viewdoc": return Settings.trace.ViewDoc;
						default: return function.StartsWith("ilm") ? Settings.trace.ILM : true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Always saves the request body. It adds an error log with a dump of the request only for
		/// codes above 400, so a plain 400 leaves just the request log.
		/// </summary>
		internal static void SaveRequest(string function, HttpContext context, HttpStatusCode code) {
			if ( !string.IsNullOrEmpty(Settings.tracePath) ) {
				if ( IsTraceAllowed(function, false) ) {
					string path, functionNameForPath;
					SaveGoodRequest(function, context, out path, out functionNameForPath);
					if ( code > HttpStatusCode.BadRequest ) {
						var info = new StringBuilder();
						info.Append(function + " failed!\r\n\r\n");
						info.Append("Status: \r\n");
						info.Append(code.ToString());
						info.Append("\r\n\r\n");
						DumpInfo(context, ref info);
						File.WriteAllText(path + "_" + functionNameForPath + "_error.log", info.ToString(), Encoding.Unicode);
					}
				}
			}
		}

		/// <summary>
		/// Logs a failure together with the full exception text and the request dump, under the
		/// same base path as the saved request.
		/// </summary>
		public static void SaveRequest(string function, HttpContext context, Exception ex) {
			if ( !string.IsNullOrEmpty(Settings.tracePath) ) {
				if ( IsTraceAllowed(function, false) ) {
					string path, functionNameForPath;
					SaveGoodRequest(function, context, out path, out functionNameForPath);
					var info = new StringBuilder();
					info.Append(function + " failed!\r\n\r\n");
					info.Append("Error: \r\n");
					info.Append(ex.ToString());
					info.Append("\r\n\r\n");
					DumpInfo(context, ref info);
					File.WriteAllText(path + "_" + functionNameForPath + "_error.log", info.ToString(), Encoding.Unicode);
				}
			}
		}


		/// <summary>
		/// Builds the trace path as tracePath/yyyy_MM_dd/&lt;time&gt;_&lt;counter&gt;. The counter
		/// is the shared request number modulo 65536 in four hex digits: the 70000th request gives
		/// "1170". This lets requests within the same second get different names.
		/// </summary>
		static void SaveGoodRequest(string function, HttpContext context, out string path, out string functionNameForPath) {
			var uniqueInt = Interlocked.Increment(ref uniqueCounter);
			if ( string.IsNullOrEmpty(function) ) {
				// An empty function name still yields a usable file name part.
				functionNameForPath = "generic";
			}
			else {
				functionNameForPath = MakeFileNameValid(function);
			}
			string date = DateTime.Today.ToString("yyyy_MM_dd");

			path = Path.Combine(Settings.tracePath, date);
			if ( !Directory.Exists(path) ) {
				Directory.CreateDirectory(path);
				// delete old traces (so, this needs only to be checked if a new directory is created
				try {
					var current = new DirectoryInfo(Settings.tracePath);
					var dirs = current.GetDirectories();
					foreach ( var dir in dirs ) {
						if ( dir.CreationTime < DateTime.Now.AddDays(-Settings.keepTraceDays) ) {
							dir.Delete(true);
						}
					}
				}
				catch ( Exception ex ) {
					log.Error(ex);
				}
			}
			// A body read in bufferless mode can no longer be saved, so then no request log is
			// written and path stays the day folder.
			if ( context.Request.ReadEntityBodyMode != System.Web.ReadEntityBodyMode.Bufferless ) {
				string time = DateTime.Now.ToString("yyyy_MM_dd__HH.mm.ss");
				string count = ( uniqueInt % 65536 ).ToString("x4");
				path = Path.Combine(path, time + "_" + count);
				context.Request.SaveAs(path + "_" + functionNameForPath + "_request.log", true);
			}
		}

		static void SaveGoodRequest(string function, HttpContext context) {
			if ( IsTraceAllowed(function, true) ) {
				string path, functionNameForPath;
				SaveGoodRequest(function, context, out path, out functionNameForPath);
			}
		}


		#endregion

		#region HttpHandler
		/// <summary>
		/// The command is the first query token in lower case, cut at the first comma:
		/// "?Get,x&amp;contRep=K1" runs "get". A comma at position 0 is not cut. A successful
		/// request is traced after the stopwatch block; a failure is traced by SaveRequest in the
		/// matching catch.
		/// </summary>
		public void ProcessRequest(HttpContext context) {
			if ( context.Request.QueryString.Count == 0 ) {
				RedirectToDefault(context);
				return;
			}
			string function = context.Request.QueryString[0].ToLower();
			int n = function.IndexOf(',');
			if ( n > 0 ) {
				function = function.Substring(0, n);
			}

			try {
				using ( NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, function) ) {
					if ( log.IsInfoEnabled ) {
						LogQueryParams(context, function);
					}
					switch ( function ) {
						case "append": Exec_Append(context); break;
						case "attrsearch": Exec_AttrSearch(context); break;
						case "create": Exec_Create(context); break;
						case "delete": Exec_Delete(context); break;
						case "docget": Exec_DocGet(context); break;
						case "get": Exec_Get(context); break;
						case "info": Exec_Info(context); break;
						case "mcreate": Exec_mCreate(context); break;
						case "putcert": Exec_PutCert(context); break;
						case "search": Exec_Search(context); break;
						case "serverinfo": Exec_ServerInfo(context); break;
						case "update": Exec_Update(context); break;
						case "viewdoc": Exec_ViewDoc(context); break;
						case "getcert": Exec_GetCert(context); break;
						case "admincontrep": Exec_AdminContRep(context); break;
						// Unknown commands become a SapException with status 400, which the
						// SapException catch below answers.
						default: {
								throw new SapException(HttpStatusCode.BadRequest, "Unknown Command: " + function);
							}
					}
				}
				SaveGoodRequest(function, context);
			}
			catch ( QueryStringNotFoundException ex ) {
				string error = string.Format("Error executing {0} => '{1}'", function, context.Request.RawUrl);
				log.Error(error, ex);
				context.Response.ContentType = PlainText;
				context.Response.Write(ex.Message);
				context.Response.StatusCode = 400;
				SaveRequest(function, context, ex);
			}
			catch ( DocumentNotCheckedOutException ex ) {
				string error = string.Format("Error executing {0} => '{1}'", function, context.Request.RawUrl);
				log.Error(error, ex);
				context.Response.ContentType = PlainText;
				context.Response.Write(ex.Message);
				context.Response.StatusCode = 409;
				SaveRequest(function, context, ex);
			}
			catch ( SapException ex ) {
				string error = string.Format("Error executing {0} => '{1}'", function, context.Request.RawUrl);
				log.Error(error, ex);
				context.Response.ContentType = PlainText;
				context.Response.Write(ex.Message);
				context.Response.StatusCode = (int)ex.ReturnCode;
				SaveRequest(function, context, ex);
			}
			catch ( ExpiredException ex ) {
				string error = string.Format("Error executing {0} => '{1}'", function, context.Request.RawUrl);
				log.Error(error, ex);
				context.Response.ContentType = PlainText;
				context.Response.Write(ex.Message);
				context.Response.StatusCode = 401;
				SaveRequest(function, context, ex);
			}
			catch ( Exception ex ) {
				string error = string.Format("Error executing {0} => '{1}'", function, context.Request.RawUrl);
				log.Error(error, ex);
				context.Response.ContentType = PlainText;
				context.Response.Write(ex.Message);
				context.Response.StatusCode = 500;
				SaveRequest(function, context, ex);
			}
		}

		public static int CountOccurance(string txt, char findMe) {
			int count = 0;
			foreach ( char ch in txt ) {
				if ( ch == findMe ) {
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Skips entry 0, the command itself, and logs the remaining parameters in numbered chunks,
		/// starting a new log line once the gathered text passes 160 characters. Content length and
		/// type get their own line when there is a body.
		/// </summary>
		private static void LogQueryParams(HttpContext context, string function) {
			int index = 0;
			string qps = "";
			for ( int i = 1; i < context.Request.QueryString.Count; i++ ) {
				qps += string.Format("{0} = '{1}'; ", context.Request.QueryString.GetKey(i), context.Request.QueryString.Get(i));
				if ( qps.Length > 160 ) {
					log.InfoFormat("({1}) {0,-11} => {2}", function, ++index, qps);
					qps = "";
				}
			}
			if ( qps.Length > 0 ) {
				log.InfoFormat("({1}) {0,-11} => {2}", function, ++index, qps);
			}
			if ( context.Request.ContentLength > 0 ) {
				qps = string.Format("{0} = '{1}'; ", "ContentLength", context.Request.ContentLength);
				qps += string.Format("{0} = '{1}'; ", "ContentType", context.Request.ContentType);
				log.InfoFormat("({1}) {0,-11} => {2}", function, ++index, qps);
			}
		}

		/// <summary>
		/// A missing optional entry returns null from the failed TryGetValue; only a missing
		/// mandatory entry throws.
		/// </summary>
		internal static string GetHeaderString(IDictionary<string, string> dict, string name, bool mandatory) {
			if ( !dict.TryGetValue(name, out var value) && mandatory ) {
				throw new QueryStringNotFoundException(name);
			}
			return value;
		}

		/// <summary>
		/// Convert.ChangeType uses the current culture and throws for text it cannot convert to T,
		/// which ProcessRequest reports as 500.
		/// </summary>
		internal static T GetHeaderValue<T>(NameValueCollection header, string name, T defaultValue) {
			string value = header[name];
			if ( value == null ) {
				return defaultValue;
			}
			return (T)Convert.ChangeType(value, typeof(T));
		}


		internal static string GetQueryString(HttpRequest request, string name, bool mandatory) {
			string value = request.QueryString[name];
			if ( value == null && mandatory ) {
				throw new QueryStringNotFoundException(name);
			}
			return value;
		}

		internal static string GetQueryString(HttpContext context, string name, bool mandatory) {
			return GetQueryString(context.Request, name, mandatory);
		}

		/// <summary>
		/// Without pVersion, and when require is false, the default ArchiveLink version "0047" is
		/// used; otherwise the text goes through the explicit conversion of SapAlVersion.
		/// </summary>
		internal static SapAlVersion GetQueryAlVers(HttpRequest request, bool require = false) {
			var value = GetQueryString(request, "pVersion", require);
			if ( value == null ) {
				return archiveLinkVersion;
			}
			return (SapAlVersion)value;
		}

		internal static T GetQueryString<T>(HttpRequest request, string name, T defaultValue) {
			string value = GetQueryString(request, name, false);
			if ( value == null ) {
				return defaultValue;
			}
			return (T)Convert.ChangeType(value, typeof(T));
		}

		/// <summary>
		/// ASCII mode writes name="value"; and doubles inner quotes, so a"b becomes name="a""b";.
		/// HTML mode writes an encoded table row.
		/// </summary>
		internal static void WriteNameValue(HttpContext ctx, bool ascii, string asciiName, string niceName, string value) {
			if ( ascii ) {
				ctx.Response.Write($"{asciiName}=\"{value.Replace("\"", "\"\"")}\";");
			}
			else {
				ctx.Response.Write($"<tr><td style=\"width: 14em\">{niceName}</td><td>{HttpUtility.HtmlEncode(value)}</td></tr>");
			}
		}

		/// <summary>
		/// The same as WriteNameValue, but the HTML value is written without encoding, so callers
		/// pass ready markup here.
		/// </summary>
		internal static void WriteNameValueRaw(HttpContext ctx, bool ascii, string asciiName, string niceName, string value) {
			if ( ascii ) {
				ctx.Response.Write($"{asciiName}=\"{value.Replace("\"", "\"\"")}\";");
			}
			else {
				ctx.Response.Write($"<tr><td style=\"width: 14em\">{niceName}</td><td>{value}</td></tr>");
			}
		}

		/// <summary>
		/// In HTML the status is coloured: dark green for running, blue for stopped, red for any
		/// other value.
		/// </summary>
		internal static void WriteNameValue(HttpContext ctx, bool ascii, string asciiName, string niceName, ServerStatus serverStatus) {
			if ( ascii ) {
				ctx.Response.Write(asciiName + "=\"" + serverStatus.ToString() + "\";");
			}
			else {
				string start;
				switch ( serverStatus ) {
					case ServerStatus.running:
						start = "<span style=\"color: darkGreen\">";
						break;
					case ServerStatus.stopped:
						start = "<span style=\"color: blue\">";
						break;
					default: {
							start = "<span style=\"color: red\">";
							break;
						}
				}
				start += serverStatus.ToString() + "</span>";
				ctx.Response.Write("<tr><td style=\"width: 14em\">" + niceName + "</td><td>" + start + "</td></tr>");
			}
		}
		#endregion

		#region Signatures

		/// <summary>
		/// Rights are single letters c, r, u and d in either case; null rights match no mode.
		/// </summary>
		private static bool ContainsMode(string rights, AccessMode accessMode) {
			if ( rights == null ) {
				return false;
			}

			switch ( accessMode ) {
				case AccessMode.Create: return rights.Contains("c") || rights.Contains("C");
				case AccessMode.Read: return rights.Contains("r") || rights.Contains("R");
				case AccessMode.Update: return rights.Contains("u") || rights.Contains("U");
				case AccessMode.Delete: return rights.Contains("d") || rights.Contains("D");
				default: return false;
			}
		}

		/// <summary>
		/// Verifies a signed URL when checkSignature is on. For a non-create access with
		/// checkAccess set, the document's SAPPROTECTION value (default "rcud") decides first. When
		/// that value lacks the requested mode letter, the method returns without any signature
		/// check. Otherwise the URL must grant the mode, must not be expired, and its secKey must
		/// verify the values of the named parameters.
		/// </summary>
		private void CheckUrlSignature(HttpRequest request, AccessMode accessMode, IDocument doc, bool checkAccess, params string[] names) {
			if ( log.IsInfoEnabled ) {
				log.InfoFormat("CheckUrlSignature: accessing '{0}' for '{1}' in function '{2}'",
					doc == null ? "<new doc>" : doc.Eid.TextEid, accessMode.ToString(), request.QueryString[0]);
			}

			if ( Settings.checkSignature ) {
				if ( accessMode != AccessMode.Create && checkAccess ) {
					// A null document yields null rights, which never contain the mode, so such a
					// call also returns here.
					string userAllowed = doc == null ? null : doc.GetUserValue<string>("SAPPROTECTION", "rcud");
					if ( !ContainsMode(userAllowed, accessMode) ) {
						if ( log.IsInfoEnabled ) {
							log.InfoFormat("CheckUrlSignature: accessing  '{0}' for '{1}' in function '{2}' => no check needed!",
								doc == null ? "<new doc>" : doc.Eid.TextEid, accessMode.ToString(), request.QueryString[0]);
						}
						return;
					}
				}

				const string name = "CheckUrlSignature";
				using ( NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, name, request.QueryString[0]) ) {
					if ( checkAccess ) {
						string accessModeParam = GetQueryString(request, "accessMode", false);
						if ( !ContainsMode(accessModeParam, accessMode) ) {
							throw new SapException(HttpStatusCode.Unauthorized, "The argument 'accessMode' was not correct!");
						}
					}

					string expiration = GetQueryString(request, "expiration", false);
					if ( string.IsNullOrEmpty(expiration) ) {
						throw new SapException(HttpStatusCode.Unauthorized, "The argument 'expiration' was not given!");
					}

					// The expiration is read as yyyyMMddHHmmss and compared with UtcNow, so it is
					// taken as UTC; text in another format makes ParseExact throw a
					// FormatException, answered with 500.
					var expirationTime = DateTime.ParseExact(expiration, "yyyyMMddHHmmss", null);
					if ( expirationTime < DateTime.UtcNow ) {
						throw new ExpiredException();
					}

					var queryParam = SplitUrltoRaw(request.RawUrl);

					var sb = new StringBuilder();

					byte[] signature = null;
					// The decoded query value is tried first. If it is not valid Base64, for
					// instance because decoding turned '+' into a space, the raw URL value is
					// URL-decoded and tried instead.
					try {
						signature = Convert.FromBase64String(GetQueryString(request, "secKey", true));
					}
					catch ( FormatException ) {
						signature = Convert.FromBase64String(HttpUtility.UrlDecode(queryParam["secKey"]));
					}
					catch ( QueryStringNotFoundException qnfe ) {
						throw new SapException(HttpStatusCode.Unauthorized, qnfe.Message);
					}

					// The signed text is the concatenation of the raw values of the listed
					// parameters, in the order they appear in the URL, not in the order of names.
					// With names {contRep, docId} and "?get&docId=D1&contRep=K1" the text is
					// "D1K1". When checkSignatureEncode is set, authId is re-encoded from its
					// decoded value instead.
					for ( int i = 0; i < queryParam.Count; i++ ) {
						if ( Array.Exists(names, key => { return string.Equals(key, queryParam.Key(i), StringComparison.OrdinalIgnoreCase); }) ) {
							if ( Settings.checkSignatureEncode && string.Equals("authId", queryParam.Key(i), StringComparison.OrdinalIgnoreCase) ) {
								sb.Append(UrlEncode1738.Encode(request.Params[queryParam.Key(i)]));
							}
							else {
								sb.Append(queryParam.Value(i));
							}
						}
					}

					ErpSignature signatureOfRepository = GetSignatureCheck(request);

					ErpSignatureStatus status = signatureOfRepository.Verify(signature, sb.ToString());

					// Only Ok and GoodWithWarnings are accepted; every other status becomes a 401
					// carrying the text that ErpSignature gives for it.
					switch ( status ) {
						case ErpSignatureStatus.Ok:
						case ErpSignatureStatus.GoodWithWarnings: {
								break;
							}
						default: {
								throw new SapException(HttpStatusCode.Unauthorized, ErpSignature.GetSignatureResult(status));
							}
					}
				}
				if ( log.IsInfoEnabled ) {
					log.InfoFormat("CheckUrlSignature: accessing  '{0}' for '{1}' in function '{2}' => GOOD!",
					doc == null ? "<new doc>" : doc.Eid.TextEid, accessMode.ToString(), request.QueryString[0]);
				}
			}
			else {
				if ( log.IsInfoEnabled ) {
					log.InfoFormat("CheckUrlSignature: accessing  '{0}' for '{1}' in function '{2}' => switched off!",
					doc == null ? "<new doc>" : doc.Eid.TextEid, accessMode.ToString(), request.QueryString[0]);
				}
			}
		}


		/// <summary>
		/// Shorthand that always enforces the access-mode checks.
		/// </summary>
		private void CheckUrlSignature(HttpRequest request, AccessMode accessMode, IDocument doc, params string[] names) {
			CheckUrlSignature(request, accessMode, doc, true, names);
		}


		internal static INorneniaArchive Connect() {
			return norneniaClient.Connect();
		}
		#endregion

		public const string PlainText = "text/plain";
		public const string HtmlText = "text/html";
		/// <summary>
		/// Attribute fragments for table cells that show a good or a bad state in HTML output.
		/// </summary>
		public const string styleOK = " bgcolor=\"#efffef\" width=\"fit-content\";";
		public const string styleBad = " bgcolor=\"#ffefef\" width=\"fit-content\";";
		/// <summary>
		/// Used by GetQueryAlVers when a request gives no pVersion.
		/// </summary>
		static readonly SapAlVersion archiveLinkVersion = new SapAlVersion("0047");


		static int? s_LocationId;


		#region staff for re-reading of configuratino files
		static object staticLock = new object();
		static List<CachedFile> cacheFiles;
		static Thread cacheThread;
		static bool running = true;
		#endregion


		/// <summary>
		/// Incremented only through Interlocked in SaveGoodRequest, so concurrent requests get
		/// distinct trace numbers.
		/// </summary>
		static int uniqueCounter = 0;


	}
}
