using Nornenia.Archive;
using Nornenia.DB;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Nornenia.Utils
{
    /// <summary>
    /// Some static methods that comes in handy in many places.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// One shared timing log for all the helpers; each MD5 call below is timed under its own
        /// method name.
        /// </summary>
        static readonly NorneniaStopWatch.SwLog norneniaLog = new NorneniaStopWatch.SwLog("Nornenia.Utils.Helper");

        /// <summary>
        /// Connects to a service.
        /// </summary>
        /// <param name="type">The service (as System.Type).</param>
        /// <param name="server">The server (doesn't have to be set).</param>
        public static object ConnectToService(Type type, string server)
        {
            try
            {
                if (string.IsNullOrEmpty(server))
                {
                    return Activator.CreateInstance(type);
                }
                // With a server name, the instance is created by CLSID on that host; this needs
                // the type's GUID to be registered as a COM class there.
                return Activator.CreateInstance(Type.GetTypeFromCLSID(type.GUID, server));
            }
            catch (Exception ex)
            {
                // Every creation failure is wrapped, and an empty server is reported as
                // "localhost".
                throw new NorneniaConnectException(null, ex, type.FullName, string.IsNullOrEmpty(server) ? "localhost" : server);
            }
        }

        /// <summary>
        /// Connects to service.
        /// </summary>
        /// <typeparam name="TClass">concrete implementation - e.g ProviderClass</typeparam>
        /// <typeparam name="TInterface">the interface implemented by ProviderClass - e.g ProviderInterface</typeparam>
        /// <param name="server">The server the service is running on (or null)</param>
        public static TInterface ConnectToService<TClass, TInterface>(string server) where TClass : class, TInterface, new()
        {
            try
            {
                if (string.IsNullOrEmpty(server))
                {
                    // The local case calls the constructor directly instead of going through COM
                    // activation by CLSID.
                    return new TClass();
                }
                return (TInterface)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(TClass).GUID, server));
            }
            catch (Exception ex)
            {
                throw new NorneniaConnectException(null, ex, typeof(TClass).FullName, string.IsNullOrEmpty(server)? "localhost" : server);
            }

        }



        /// <summary>
        /// Own version of what is actually answering what this methods is made for.
        /// <code>(list == null || list.Count == 0)</code>
        /// </summary>
        /// <typeparam name="Tval">The type of list elements</typeparam>
        /// <param name="list">An IList that may be null or empty or not.</param>
        /// <returns>true if list is null or list.Count == 0.</returns>
        public static bool IsNullOrEmpty<Tval>(IList<Tval> list)
        {
            return (list == null || list.Count == 0);
        }

        /// <summary>
        /// Creates the MD5 check sum of the content of the Stream.
        /// </summary>
        public static Md5Value CreateMD5(Stream file)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, nameof(CreateMD5)))
            {
                // Always set the stream to position 0, so the complete file is hashed.
                if (file.Position != 0)
                {
                    file.Position = 0;
                }

                var md5 = MD5.Create();
                // Data is hashed in 32 KB blocks, so memory use stays the same whatever the stream
                // size.
                var buffer = new byte[32768];
                int read;
                do
                {
                    read = file.Read(buffer, 0, buffer.Length);
                    // The final read returns 0 and hashes zero bytes, which ends the loop without
                    // changing the hash.
                    var rc = md5.TransformBlock(buffer, 0, read, buffer, 0);
                }
                while (read > 0);
                // The hash is only available after TransformFinalBlock; an empty stream gives the
                // MD5 of zero bytes.
                var end = md5.TransformFinalBlock(buffer, 0, 0);
                // The stream is left at its end; VerifyStream rewinds it itself.
                return md5.Hash;
            }
        }

        public static async Task<Md5Value> CreateMD5Async(Stream file)
        {
            // Timed under the synchronous method's name, so both variants show up together in the
            // timing log.
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, nameof(CreateMD5)))
            {
                // Always set the stream to position 0, so the complete file is hashed.
                if (file.Position != 0)
                {
                    file.Position = 0;
                }

                var md5 = MD5.Create();
                var buffer = new byte[32768];
                int read;
                do
                {
                    read = await file.ReadAsync(buffer, 0, buffer.Length);
                    var rc = md5.TransformBlock(buffer, 0, read, buffer, 0);
                }
                while (read > 0);
                var end = md5.TransformFinalBlock(buffer, 0, 0);
                return md5.Hash;
            }
        }
        public static Md5Value CopyWithMD5(Stream source, Stream target)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, nameof(CopyWithMD5)))
            {
                // Always set the stream to position 0, so the target will get the complete file
                if (source.Position != 0)
                {
                    // Rewinding requires a seekable source; a non-seekable stream throws here.
                    source.Position = 0;
                }

                var md5 = MD5.Create();
                var buffer = new byte[32768];
                int read;
                do
                {
                    read = source.Read(buffer, 0, buffer.Length);
                    // Every block is written before it is hashed, so the returned hash covers
                    // exactly the bytes that reached the target.
                    target.Write(buffer, 0, read);
                    var rc = md5.TransformBlock(buffer, 0, read, buffer, 0);
                } while (read > 0);

                var end = md5.TransformFinalBlock(buffer, 0, 0);
                return md5.Hash;
            }
        }

        public static async Task<Md5Value> CopyWithMD5Async(Stream source, Stream target)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(norneniaLog, nameof(CopyWithMD5)))
            {
                // Always set the stream to position 0, so the target will get the complete file
                if (source.Position != 0)
                {
                    source.Position = 0;
                }

                var md5 = MD5.Create();
                var buffer = new byte[32768];
                int read;
                do
                {
                    read = await source.ReadAsync(buffer, 0, buffer.Length);
                    await target.WriteAsync(buffer, 0, read);
                    var rc = md5.TransformBlock(buffer, 0, read, buffer, 0);
                } while (read > 0);

                var end = md5.TransformFinalBlock(buffer, 0, 0);
                return md5.Hash;
            }
        }

        /// <summary>
        /// The whole copy is written before the comparison, so on a mismatch the target already
        /// holds the bad data when the exception is thrown.
        /// </summary>
        public static void CopyWithCheck(Stream source, Stream target, Md5Value expectedCheckSum)
        {
            var md5 = CopyWithMD5(source, target);
            if (md5 != expectedCheckSum)
            {
                throw new NorneniaDataCorruptionException(source, expectedCheckSum.ToString(), md5.ToString());
            }
        }

        public static void VerifyStream(Stream source, Md5Value expectedCheckSum)
        {
            var md5 = Helper.CreateMD5(source);
            // Rewound so that the caller can read the verified content from the start.
            source.Position = 0;    // Reset the position back to the start of the stream.
            if (md5 != expectedCheckSum)
            {
                throw new NorneniaDataCorruptionException(source, expectedCheckSum.ToString(), md5.ToString());
            }
        }

        #region convertion

        /// <summary>
        /// Converts Oracle data to .NET data.
        /// </summary>
        /// <typeparam name="T">Type to convert to</typeparam>
        /// <param name="obj">Raw data from Oracle</param>
        /// <returns>Correctly typed data</returns>
        public static T Convert<T>(Object obj)
        {
            return DBAccess.ChangeTypeEx<T>(obj);
        }

        /// <summary>
        /// Copy one list to another. E.g. IList&lt;parent> to IList&lt;child>.
        /// You can also use List.ConvertAll&lt;Parent>(delegate (Derived d) { return d; }) instead. Same thing.
        /// </summary>
        /// <typeparam name="Parent">The class we want</typeparam>
        /// <typeparam name="Derived">The class we have</typeparam>
        /// <param name="listOld">The list to convert.</param>
        /// <returns>The converted list.</returns>
        public static IList<Parent> ConvertList<Parent, Derived>(IList<Derived> listOld) where Derived : Parent
        {
            // Every item is stored as the same reference under the Parent type; the items
            // themselves are not copied.
            var listNew = new List<Parent>(listOld.Count);
            foreach (var item in listOld)
            {
                listNew.Add(item);
            }
            return listNew;
        }

        #endregion

        [Serializable()]
        public class NorneniaConnectException : NorneniaException
        {
            /// <summary>
            /// Needed for serialization.
            /// </summary>
            protected NorneniaConnectException(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }

            internal NorneniaConnectException(object thrower, Exception ex, string typeName, string serverName)
                : base(thrower, ex, NorneniaException.MakeArgs(typeName, serverName, ex.Message))
            {
            }

            public string TypeName
            {
                // The argument order follows the MakeArgs call in the constructor: type name at 0,
                // server at 1, message at 2.
                get { return args[0] as string; }
            }
            public string ServerName
            {
                get { return args[1] as string; }
            }

            protected override string ResourcePath()
            {
                return "Nornenia.Utils.Errors";
            }
        }




        /// <summary>
        /// Extracts the doc to the rootPath directory - next to the paa file.
        /// Files will file named with ConId and Filename.
        /// </summary>
        public static List<string> SaveContentsToDisk(IDocument doc, string rootDir, INorneniaArchive paa)
        {
            var listOfFiles = new List<string>();
            foreach (var cont in doc.Contents)
                {
                var filename = SaveContentToDisk(cont, rootDir, paa);
                listOfFiles.Add(filename);
            }
            return listOfFiles;
        }

        public static string SaveContentToDisk(IContent cont, string rootDir, INorneniaArchive paa)
        {
            // The ConId prefix keeps contents that share a file name from overwriting each other;
            // for example ConId 7 and "a.pdf" give "7.a.pdf".
            var filename = Path.Combine(rootDir, cont.ConId + "." + Path.GetFileName(cont.File.Name));
            SaveContentToPath(cont, filename, paa);
            return filename;
        }

        public static void SaveContentToPath(IContent cont, string path, INorneniaArchive paa)
        {
            using (var fo = (paa.GetFile(cont.File.Id)))
            {
                // FileMode.Create truncates an existing file of the same name.
                using (var fs = new FileStream(path, FileMode.Create))
                {
                    CopyWithCheck(fo.File, fs, fo.Md5);
                }
            }
        }

        /// <summary>
        /// Find free port, starting at start. Same implementation IISExpess uses for its port generation.
        /// </summary>
        public static int PortFindFree(int start)
        {
            // Only ports below 5000 are tried; -1 means none of them was free, and a start at or
            // above 5000 always returns -1.
            for (int i = start; i < 5000; ++i)
            {
                if (PortIsFree(i))
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Find out id a port can be used.
        /// </summary>
        public static bool PortIsFree(int port)
        {
            // Only the loopback address is tested, so a port bound on another interface can still
            // be reported as free.
            var listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                // Between Stop and the caller's own bind, another process may take the port.
                listener.Start();
                listener.Stop();
                return true;
            }
            catch (SocketException)
            { // a SocketExceptionCode.AddressAlreadyInUse would be sufficient here - but other error code means else also oki.
                return false;
            }
        }
    }
}
