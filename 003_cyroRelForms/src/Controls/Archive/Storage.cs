/*
 * Loads and saves a user's archive suggestion rules in the hierarchy provider's per-user custom
 * data under the key "ArchiveRules", blocking on the provider's async calls. The rules are stored
 * as binary XML written by DataContractSerializer. They are read back through a reader that
 * migrates XML namespaces.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Archive
{
    public class Storage
    {
        public static List<ArchiveSuggestionMatchDefinition> GetAllRules(IHierarchyProvider hp)
        {
            List<ArchiveSuggestionMatchDefinition> result = new List<ArchiveSuggestionMatchDefinition>();
            var userCustomDataResult = AsyncHelpers.RunSync(() => hp.Setting_GetUserCustomDataAsync("ArchiveRules"));
            // If the call fails or returns no data, the empty list is returned rather than null.
            if (userCustomDataResult.IsSuccess && userCustomDataResult.Result != null)
            {
                result = DeserializeByte<List<ArchiveSuggestionMatchDefinition>>(userCustomDataResult.Result);
            }
            return result;
        }

        public static bool SaveAllRules(IHierarchyProvider hp, List<ArchiveSuggestionMatchDefinition> allRules)
        {
            // Serialization runs before the provider call, so a serializer exception propagates
            // instead of producing false.
            var result = AsyncHelpers.RunSync(() => hp.Setting_SetUserCustomDataAsync("ArchiveRules", SerializeByte(allRules)));
            if (result.IsSuccess)
            {
                return true;
            }

            return false;
        }

        public static byte[] SerializeByte<T>(T obj)
        {
            var serializer = new DataContractSerializer(typeof(T));
            var ms = new MemoryStream();
            // Disposing the writer flushes it before ToArray reads the buffer. ToArray still works
            // on a closed MemoryStream.
            using (var writer = XmlDictionaryWriter.CreateBinaryWriter(ms))
            {
                serializer.WriteObject(writer, obj);
            }
            return ms.ToArray();
        }
        public static T DeserializeByte<T>(byte[] data)
        {
            var serializer = new DataContractSerializer(typeof(T));

            using var ms = new MemoryStream(data);
            // Max quotas lift the default limits on depth, string and array length for stored
            // data.
            using var reader = XmlDictionaryReader.CreateBinaryReader(ms, XmlDictionaryReaderQuotas.Max);

            // This reader deals with migrating XML namespaces to new names
            using var xrr = new XmlReaderWithNamespaceMigration(reader);
            return (T)serializer.ReadObject(xrr);
        }
    }
}
