/*
 * Rewrites the "$NAME$" entry of the "ip" JSON object in a value dictionary so that it carries the
 * uploaded file's extension, and sets the write time of a disk-stored upload to a given time.
 * TusWorker.CreateDocument calls both before the upload is handed to the document handler.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using tusdotnet.Interfaces;
using tusdotnet.Stores;

namespace cyroRel.Web.Server.Tus.Extensions
{
    public static class CyroRelWebExtensions
    {
        public static T FixFileExtension<T>(this T values, string fileName) where T : IDictionary<string, object>
        {
            // With no "ip" entry an empty object is used, so an "ip" entry holding a "$NAME$" key
            // is written back in every case.
            if (!values.TryGetValue("ip", out object? ip))
            {
                ip = new JObject();
            }

            // The "ip" value must be a JObject for this cast to succeed; its entries are copied
            // into a plain dictionary so "$NAME$" can be read and replaced.
            Dictionary<string, object?> v = ((JObject)ip!).ToObject<Dictionary<string, object?>>() ?? [];
            if (!v.TryGetValue("$NAME$", out var oriFilename) || string.IsNullOrWhiteSpace(oriFilename?.ToString()))
            {
                oriFilename = string.Empty;
            }

            // Only the extension comes from fileName. For example, "$NAME$" = "Contract" with
            // fileName "scan.pdf" gives "Contract.pdf".
            v["$NAME$"] = Path.ChangeExtension(oriFilename.ToString() ?? string.Empty, Path.GetExtension(fileName ?? string.Empty));
            values["ip"] = JObject.FromObject(v);

            return values;
        }

        public static void UpdateLastModified(this ITusFile file, TusConfiguration tusConfiguration, string fileId, DateTime? lastModified)
        {
            // Only the disk store keeps the upload as a file under TusTempDir named by its id, so
            // no other store is touched.
            if (tusConfiguration.Store is not TusDiskStore) { return; }

            var baseFileName = Path.Combine(tusConfiguration.TusOptions.TusTempDir, fileId);
            if (File.Exists(baseFileName) && lastModified.HasValue)
            {
                // The local and the UTC write are the same instant; the cleanup job judges the
                // upload's age by its expiration as well, so an older time does not expire it.
                File.SetLastWriteTime(baseFileName, lastModified.Value);
                File.SetLastWriteTimeUtc(baseFileName, lastModified.Value.ToUniversalTime());
            }
        }
    }
}
