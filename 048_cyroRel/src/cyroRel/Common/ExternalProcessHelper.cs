/*
 * Sets up process-wide debug output and a fallback loader for assemblies the runtime cannot find.
 * Init records the current process name and a log prefix in static fields, then calls InitLogging,
 * builds the search path list and, if asked, hooks AssemblyResolve into the current AppDomain.
 * DebugMsg tags each line with level, process name and prefix and sends it to the Windows debugger
 * output. AssemblyResolve looks for "<name>.dll" in each stored path in order, under a culture
 * subfolder when the request names a culture. All state is static and shared by every caller in
 * the process.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using cyroRel.Common.Logging;

namespace cyroRel.Common
{
	/// <summary>
	/// Logging helper class for Metadata Import Service
	/// to debug locking problem on deploy and onsave process
	/// </summary>
	public class ExternalProcessHelper
	{
		private static string LogPrefix = "cyroRel";

		private static string ProcessName = "unknown_process";

		private static bool initLoggingDone = false;

		private static bool initDone = false;

		[DllImport("kernel32.dll", EntryPoint = "OutputDebugString")]
		private static extern void OutputDebugString(string lpOutputString);

		private static ReadOnlyCollection<string> AssemblyPaths = new ReadOnlyCollection<string>(new List<string>());

		public static void Init(string logPrefix, bool addAssemblyResolve, params string[] assemblyPaths)
		{
			// Init returns early only when it has already run with the same prefix, compared
			// case-insensitively; a different prefix reruns the whole setup and, with
			// addAssemblyResolve set, subscribes the handler once more.
			if (initDone && string.Equals(logPrefix, LogPrefix, StringComparison.OrdinalIgnoreCase))
			{
				return;
			}

			try
			{
				// ProcessName keeps "unknown_process" when the name is null or empty or the lookup
				// throws.
				string text = Process.GetCurrentProcess()?.ProcessName;
				if (text != null && !string.IsNullOrEmpty(text))
				{
					ProcessName = text.Trim();
				}
			}
			catch (Exception ex)
			{
				DebugMsg(error: true, $"Unable to fetch processName: {ex}");
			}

			LogPrefix = logPrefix;
			initDone = true;
			InitLogging();
			SetAssemblyResolvePaths(assemblyPaths);
			if (addAssemblyResolve)
			{
				AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;
			}
		}

		public static void SetAssemblyResolvePaths(params string[] assemblyPaths)
		{
			string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			// The executing assembly's directory goes first; Distinct keeps first occurrences, so
			// it stays first and duplicate caller paths are dropped.
			List<string> list = ((directoryName != null) ? new List<string> { directoryName } : new List<string>());
			if (assemblyPaths != null && assemblyPaths.Length != 0)
			{
				list.AddRange(from s in assemblyPaths
					where !string.IsNullOrEmpty(s)
					select s);
				list = list.Distinct().ToList();
			}

			for (int i = 0; i < list.Count; i++)
			{
				DebugMsg(false, $"AssemblyResolvePath: Idx:{i} Path: '{list[i]}'");
			}

			// A new read-only collection replaces the old one, so a resolve running at the same
			// time sees either the old list or the new one, never a list being filled.
			AssemblyPaths = new ReadOnlyCollection<string>(list);
		}

		/// <summary>
		/// Each call removes one subscription, so after several Init calls with addAssemblyResolve,
		/// the same number of detaches is needed.
		/// </summary>
		public void DetachAssemblyResolve()
		{
			AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolve;
		}

		public static string DebugMsg(bool error, string msg)
		{
			// Both tags are nine characters wide, so messages line up in the debugger view.
			string arg = (error ? "[WARNING]" : "[DEBUG]  ");
			string text = $"{arg} {ProcessName} {LogPrefix}: {msg}";
			OutputDebugString(text + "\r\n");
			return text;
		}

		public static string DebugMsg(bool error, string format, params object[] args)
		{
			return DebugMsg(error, string.Format(format, args));
		}

		public static bool InitLogging(string path = null)
		{
			try
			{
				// Serilog setup is tried only while not yet done and only when a non-empty path is
				// given; otherwise the current flag is returned as is.
				if (!initLoggingDone && !string.IsNullOrEmpty(path) && SerilogInitializer.TryInitializeSerilog(null, true, null, null, false) != null)
				{
					initLoggingDone = true;
				}

				return initLoggingDone;
			}
			catch (Exception ex)
			{
				DebugMsg(error: true, "InitLogging: Exception during InitLog4Net: {0}", ex);
				return false;
			}
		}

		public static Assembly AssemblyResolve(object sender, ResolveEventArgs args)
		{
			// An empty list turns resolving off, and returning null lets the runtime report the
			// load failure.
			if (AssemblyPaths == null || AssemblyPaths.Count == 0)
			{
				DebugMsg(false, "AssemblyResolve: {0,-15} DISABLED", args.Name);
				return null;
			}

			DebugMsg(false, "AssemblyResolve: {0,-15}", args.Name);
			string name;
			string cultureName = null;
			if (args.Name.Contains("Version"))
			{
				AssemblyName assemblyName = new AssemblyName(args.Name);
				name = assemblyName.Name;
				cultureName = assemblyName.CultureName;
			}
			else
			{
				name = Path.GetFileNameWithoutExtension(args.Name);
			}

			foreach (string assemblyPath in AssemblyPaths)
			{
				// With culture "de" and path C:\app the candidate is C:\app\de\Foo.dll; a neutral
				// culture is an empty string and uses C:\app\Foo.dll.
				string candidatePath = (!string.IsNullOrEmpty(cultureName)
					? Path.Combine(assemblyPath, cultureName, name + ".dll")
					: Path.Combine(assemblyPath, name + ".dll"));
				if (File.Exists(candidatePath))
				{
					Assembly assembly = Assembly.LoadFrom(candidatePath);
					if (assembly != null)
					{
						DebugMsg(false, "AssemblyResolve: {0,-15} - {1} => {2}", args.Name, candidatePath, "loaded successfully");
						return assembly;
					}

					DebugMsg(error: true, "AssemblyResolve: {0,-15} - {1} => {2}", args.Name, candidatePath, "loading failed");
				}
				else
				{
					DebugMsg(error: true, "AssemblyResolve: {0,-15} - {1} => {2}", args.Name, candidatePath, "file not found");
				}
			}

			return null;
		}
	}
}
