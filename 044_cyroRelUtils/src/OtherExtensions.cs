using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace cyroRel.Utils
{
    /// <summary>
    /// Static helpers for default values, writing text through an encoding, MD5 hex digests,
    /// resolving paths against the main assembly folder, and reading the linker timestamp from the
    /// PE header.
    /// </summary>
    public static class OtherExtensions
    {
        /// <summary>
        ///     Get default value for any type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object GetDefaultValue(this Type type)
        {
            // Null and reference types give null; value types give their zero-filled instance,
            // e.g. typeof(int) gives 0 boxed.
            return type?.IsValueType == true ? Activator.CreateInstance(type) : null;
        }

        /// <summary>
        /// Runs the callback against a writer over a memory buffer and decodes the bytes with the
        /// same encoding.
        /// </summary>
        public static string WriteToString(this Encoding encoding, Action<StreamWriter> write)
        {
            if (encoding == null) throw new ArgumentNullException("encoding");
            if (write == null) throw new ArgumentNullException("write");

            using (var memoryStream = new MemoryStream())
            {
                // The writer has to be disposed before the buffer is read, because disposing
                // flushes its pending output into the stream.
                using (var streamWriter = new StreamWriter(memoryStream, encoding))
                {
                    write?.Invoke(streamWriter);
                }

                // If the encoding writes a preamble, the decoded text starts with that byte order
                // mark.
                return encoding.GetString(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Hashes from the stream's current position to its end and leaves the stream at its end; a
        /// null stream gives null.
        /// </summary>
        public static string CalculateMd5(this Stream stream)
        {
            if (stream == null) return null;

            using (var md5 = MD5.Create())
            {
                return ToMd5String(md5.ComputeHash(stream));
            }
        }

        /// <summary>
        /// The text is hashed as UTF-8, so equal strings always give equal digests on every
        /// machine.
        /// </summary>
        public static string CalculateMd5(this string message)
        {
            if (message == null) return null;

            using (var md5 = MD5.Create())
            {
                return ToMd5String(md5.ComputeHash(Encoding.UTF8.GetBytes(message)));
            }
        }

        /// <summary>
        /// Turns 16 hash bytes into 32 lowercase hex characters, e.g. "0A-FF" becomes "0aff".
        /// </summary>
        private static string ToMd5String(byte[] hash)
        {
            return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>
        /// Main assembly of application for unit tests, should be removed anytime soon
        /// </summary>
        [Obsolete("Use AssemblyLocator.MainAssemblyForTest, Will be removed 2023.1", error: true)] // SINCE: 2023.1
        public static Assembly MainAssemblyForTest
        {
            get => AssemblyLocator.MainAssemblyForTest;
            set => AssemblyLocator.MainAssemblyForTest = value;
        }

        /// <summary>
        /// Main assembly of application
        /// </summary>
        [Obsolete("Use AssemblyLocator.MainAssembly, Will be removed 2023.1", error: true)] // SINCE: 2023.1
        public static Assembly MainAssembly => AssemblyLocator.MainAssembly;

        /// <summary>
        /// Path to folder which contains the MainAssembly
        /// </summary>
        public static string MainAssemblyDirectory => Path.GetDirectoryName(AssemblyLocator.MainAssembly?.Location ?? "C:\\");

        /// <summary>
        /// Relates path to entry assembly directory, like:
        /// MDFM.dll; --> C:\App\MDFM.dll
        ///   MDFM.dll --> C:\App\MDFM.dll
        ///   ./MDFM.dll --> C:\App\MDFM.dll
        ///   ./dll/MDFM.dll --> C:\App\dll\MDFM.dll
        ///   /MDFM.dll --> C:\MDFM.dll
        /// </summary>
        public static string ToAbsolutePathRelativeToEntryAssembly(this string relativeOrAbsolutePath)
            => ToAbsolutePathRelativeTo(relativeOrAbsolutePath, baseDirectory: MainAssemblyDirectory);

        /// <summary>
        /// Relates path to entry assembly directory, like:
        /// Path.Combine(Directory.GetCurrentDirectory(), "\\Stg2Configuration.xml")
        /// </summary>
        /// <param name="relativeOrAbsolutePath">E.g: \Stg2Configuration.xml or Stg2Configuration.xml</param>
        /// <param name="baseDirectory">E.g: Directory.GetCurrentDirectory()</param>
        /// <param name="simplifyPath"></param>
        /// <returns></returns>
        public static string ToAbsolutePathRelativeTo(this string relativeOrAbsolutePath, string baseDirectory, bool simplifyPath = false)
        {
            // Rooted input is returned as given, so neither baseDirectory nor simplifyPath affects
            // it.
            if (Path.IsPathRooted(relativeOrAbsolutePath)) return relativeOrAbsolutePath;

            // With no base directory the path stays relative and resolves later against the
            // process's current directory.
            var path = baseDirectory == null ? relativeOrAbsolutePath : Path.Combine(baseDirectory, relativeOrAbsolutePath);

            // Simplifying expands "." and ".." segments, e.g. "C:\App" + "..\x.dll" gives
            // "C:\x.dll".
            if (simplifyPath)
            {
                try
                {
                    // FileInfo also accepts directory paths, so this throws only for paths it
                    // cannot represent.
                    return new FileInfo(path).FullName;
                }
                catch
                {
                    // Not always path to file is required
                    try { return new DirectoryInfo(path).FullName; } catch (Exception) { /* IGNORE */ }
                }
            }

            // When simplifying fails, the path is returned only combined and unchanged.
            return path;
        }

        /// <summary>
        /// Get version of the assembly.
        /// NuGet -> System.Reflection.Metadata
        /// </summary>
        /// <param name="assembly">Assembly, e.g Owner.GetType().Assembly</param>
        /// <returns></returns>
        public static ProductOrFileVersion ParseProductOrFileVersion(this Assembly assembly) => cyroRel.Utils.ProductOrFileVersion.Parse(assembly);

        [Obsolete("Use ParseProductOrFileVersion() or ProductOrFileVersion.Parse(), Will be removed 2023.1", error:true)] // SINCE: 2023.1
        public static string ProductOrFileVersion(this Assembly assembly)
        {
            if (assembly == null) throw new ArgumentNullException(nameof(assembly));
            var fileVersion = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
            var productVersion = FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion;
            if (!String.IsNullOrWhiteSpace(productVersion)) return productVersion;
            return fileVersion;
        }

        /// <summary>
        /// Retrieves the **linker-embedded timestamp** from a .NET assembly PE header and converts it to local time.
        /// </summary>
        /// <param name="assembly">The assembly to analyze.</param>
        /// <returns>
        /// The local build time as a nullable <see cref="DateTime"/>, or <c>null</c> if:
        /// <list type="bullet">
        /// <item><description>-- the assembly is null.</description></item>
        /// <item><description>-- the file cannot be accessed.</description></item>
        /// <item><description>-- the PE header does not contain valid timestamp information.</description></item>
        /// </list>
        /// </returns>
        /// <remarks>
        /// <para>
        /// The method reads the raw file header of <paramref name="assembly"/> on disk. 
        /// It does not rely on CLR metadata, but directly accesses the <c>IMAGE_FILE_HEADER</c> stored in every .NET PE file.
        /// </para>
        /// <para>
        /// The returned time corresponds to the **linker-generated timestamp** (FileDateTime), 
        /// which is typically the "build" time when compiled in Release mode.
        /// </para>
        /// <para>
        /// Limitations:
        /// <list type="bullet">
        /// <item><description>-- Works only if the assembly is loaded from a physical file (not from memory or dynamically emitted assemblies).</description></item>
        /// <item><description>-- Cannot detect Debug vs Release by itself; the timestamp is set by the linker in both cases.</description></item>
        /// <item><description>-- Visual Studio’s *Modified* timestamp may differ slightly and represents the last file save, not the compilation time.</description></item>
        /// </list>
        /// </para>
        /// </remarks>
        public static DateTime? GetBuildDateTime(this Assembly assembly)
        {
            if (assembly == null) return null;

            // The code base comes back as a file URI; LocalPath turns it into a filesystem path.
            // Assemblies loaded without a file on disk return null here.
            string filePath = new Uri(assembly.GetName().CodeBase).LocalPath;
            if (!File.Exists(filePath)) return null;

            Type imageFileHeaderType = typeof(IMAGE_FILE_HEADER);
            // Big enough for the whole file header, and never smaller than the four bytes that the
            // offset reads use.
            byte[] bytes = new byte[Math.Max(Marshal.SizeOf(imageFileHeaderType), 4)];

            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                // Offset 0x3C of the DOS header holds a 4-byte little-endian offset to the PE
                // signature.
                fileStream.Position = 0x3C; // Offset to PE header start
                fileStream.Read(bytes, 0, 4);

                fileStream.Position = BitConverter.ToUInt32(bytes, 0); // Jump to PE header
                // Skips the 4-byte "PE\0\0" signature; the file header follows directly after it.
                fileStream.Read(bytes, 0, 4);
                fileStream.Read(bytes, 0, bytes.Length);
            }

            // The array is pinned so the garbage collector cannot move it while its address is
            // read as a struct.
            var pinnedBytes = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                var header = (IMAGE_FILE_HEADER?)Marshal.PtrToStructure(pinnedBytes.AddrOfPinnedObject(), imageFileHeaderType);
                if (header == null) return null;

                // TimeDateStamp counts seconds since 1970-01-01 UTC, e.g. 86400 gives 1970-01-02
                // 00:00 UTC.
                var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc) + new TimeSpan(header.Value.TimeDateStamp * TimeSpan.TicksPerSecond);
                return TimeZoneInfo.ConvertTime(epoch, TimeZoneInfo.Local);
            }
            finally
            {
                pinnedBytes.Free();
            }
        }

        /// <summary>
        /// Internal structure that corresponds to the PE file header.
        /// Holds timestamp information used to derive the linker build date.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct IMAGE_FILE_HEADER
        {
            /// <summary>
            /// The field order and sizes must match the 20-byte on-disk header, because the struct
            /// is copied straight from those bytes.
            /// </summary>
            public ushort Machine;               // Target machine type
            public ushort NumberOfSections;      // Number of sections in file
            public uint TimeDateStamp;           // Timestamp set by linker (used for build time)
            public uint PointerToSymbolTable;    // Symbol table offset
            public uint NumberOfSymbols;         // Number of symbols
            public ushort SizeOfOptionalHeader;  // Size of optional header
            public ushort Characteristics;       // File attributes
        }
    }

    /// <summary>
    /// Kind of statical instance, use with <example>AssemblyLocator.MainAssemblyForTest</example>
    /// </summary>
    public static class AssemblyLocator
    {
        /// <summary>
        /// Auxiliary Main assembly of application
        /// </summary>
        public static Assembly MainAssemblyForTest { get; set; }

        /// <summary>
        /// Main assembly of application
        /// </summary>
        public static Assembly MainAssembly => MainAssemblyForTest
                                               ?? Assembly.GetEntryAssembly()
                                               ?? Assembly.GetExecutingAssembly();
    }
}
