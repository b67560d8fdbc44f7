using System;
using System.Runtime.InteropServices;

namespace BriveVan.ContentServer
{
	/// <summary>
	/// Lets a tool write to the console of the process that started it: attaches to the parent's console
	/// (kernel32 AttachConsole) when the process has none, and detaches again on Dispose. Elsewhere (no Windows console
	/// API) the output simply goes to the process's standard output.
	/// </summary>
	public sealed class Win32Console : IDisposable
	{
		private const int ATTACH_PARENT_PROCESS = -1;
		private readonly bool attached;

		private Win32Console(bool attached)
		{
			this.attached = attached;
		}

		public static Win32Console TryAttachParentConsole()
		{
			bool attached = false;
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				try
				{
					attached = GetConsoleWindow() == IntPtr.Zero && AttachConsole(ATTACH_PARENT_PROCESS);
				}
				catch (DllNotFoundException)
				{
				}
				catch (EntryPointNotFoundException)
				{
				}
			}
			return new Win32Console(attached);
		}

		public void Dispose()
		{
			if (attached)
			{
				Console.Out.Flush();
				FreeConsole();
			}
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool AttachConsole(int dwProcessId);

		[DllImport("kernel32.dll")]
		private static extern bool FreeConsole();

		[DllImport("kernel32.dll")]
		private static extern IntPtr GetConsoleWindow();
	}
}
