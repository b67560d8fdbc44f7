/*
 * Keeps the user's folder-template list as one binary blob under a fixed plugin-data key, and
 * passes group-membership, job-queue and element lookups through to the injected hierarchy
 * provider. The template methods turn the list into binary XML with DataContractSerializer.
 * GetTemplates reads the blob, deserializes it through a namespace-migrating reader and sorts it.
 * SetTemplates serializes the list and saves it. The synchronous paths block on the provider's
 * async calls. Failed reads are logged and return null or an empty list, while failed saves, job
 * calls and element lookups are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;
using Nornenia.Unify.Common.Job;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API.FolderTemplates;

public class FolderTemplateAccess : IFolderTemplateAccess
{
    /// <summary>
    /// Storage key for the blob; data saved under any other key is not read by GetData.
    /// </summary>
    private const string USERDATA = "FolderTemplates";

    public IHierarchyProvider HierarchyProvider { get; }

    public FolderTemplateAccess(IHierarchyProvider hierarchyProvider)
    {
        // A provider is required, because every member of this class calls it.
        HierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
    }

    [Obsolete("old FolderTemplates! old API")]
    byte[] IFolderTemplateAccess.UserGetPublicDataForFolderTemplates()
    {
        // A failed read returns null here, not an empty array.
        return GetData()?.ToArray();
    }

    [Obsolete("old FolderTemplates! old API")]
    void IFolderTemplateAccess.UserSetPublicDataForFolderTemplates(byte[] data)
    {
        // Null is passed on unchanged, so the provider is asked to store null.
        SetData(data != null ? data.ToList() : null);
    }

    /// <summary>
    /// this function exists for backward compatibiliy -> only the scope user will be used
    /// </summary>
    [Obsolete("old FolderTemplates!")]
    public List<FolderTemplate> GetTemplates(FolderTemplateScope scope)
    {
        // The scope argument is never read; every scope goes to the same blob.
        var data = GetData();
        // An empty or failed read gives an empty list, but an exception thrown while deserializing
        // is not caught here.
        if (data != null && data.Count > 0)
        {
            var templates = DeserializeByte<List<FolderTemplate>>(data);
            if (templates != null)
            {
                return SortTemplates(templates);
            }
        }
        return new List<FolderTemplate>();
    }

    private List<byte> GetData()
    {
        // RunSync blocks the calling thread until the provider's async call finishes.
        var result = AsyncHelpers.RunSync(() => HierarchyProvider.Plugin_GetDataAsync(USERDATA));
        if (result.IsSuccess)
        {
            return result.Result;
        }
        else
        {
            _log.Exception(result.Exception, $"Could not get templates.");
        }
        return null;
    }

    [Obsolete("old FolderTemplates!")]
    private static List<FolderTemplate> SortTemplates(List<FolderTemplate> templates)
    {
        // The sort ignores case, so "beta" and "Alpha" come out as Alpha, beta. Ties are broken by
        // description, then by folder id. Null names and descriptions sort as empty strings, and a
        // missing folder sorts as -1, ahead of any non-negative id.
        templates = (templates ?? new List<FolderTemplate>()).OrderBy(a => a?.Name?.ToLowerInvariant() ?? "")
            .ThenBy(a => a?.Description?.ToLowerInvariant() ?? "")
            .ThenBy(a => a?.Folder?.Id ?? -1)
            .ToList();
        return templates;
    }

    /// <summary>
    /// this function exists for backward compatibiliy -> only the scope user will be used
    /// </summary>
    [Obsolete("old FolderTemplates!")]
    public void SetTemplates(FolderTemplateScope scope, List<FolderTemplate> templates)
    {
        // A null list is stored as null. An empty serialization result is also turned into null,
        // so the provider never gets a zero-length payload.
        var data = templates is null ? null : SerializeByteList(templates);
        if (data != null && data.Count == 0)
        {
            data = null;
        }
        SetData(data);
    }

    static readonly ILog _log = LogManager.GetLogger(typeof(FolderTemplateAccess));

    /// <summary>
    /// A failed save is logged and thrown, so the caller is told that the data was not stored.
    /// </summary>
    private void SetData(List<byte> data)
    {
        var result = AsyncHelpers.RunSync(() => HierarchyProvider.Plugin_SetDataAsync(USERDATA, data));
        if (result.IsSuccess)
        {
            _log.DebugFunc(() => "FolderTemplates saved");
        }
        else
        {
            _log.Exception(result.Exception, $"Could not save templates.");
            // A fallback exception is used when the failed result carries none, so the caller
            // still gets an exception.
            throw result.Exception ?? new Exception("Failed without exception");
        }
    }

    public static byte[] SerializeByte<T>(T obj)
    {
        var mySerializer = new DataContractSerializer(typeof(T));
        using var memory = new MemoryStream();
        // The writer is disposed before ToArray so its buffered binary XML is flushed into the
        // stream; reading the stream earlier could return truncated output.
        using (var writer = XmlDictionaryWriter.CreateBinaryWriter(memory))
        {
            mySerializer.WriteObject(writer, obj);
        }
        return memory.ToArray();
    }

    public static List<byte> SerializeByteList<T>(T obj)
    {
        var mySerializer = new DataContractSerializer(typeof(T));
        using var memory = new MemoryStream();
        using (var writer = XmlDictionaryWriter.CreateBinaryWriter(memory))
        {
            mySerializer.WriteObject(writer, obj);
        }
        // Uses the same binary format as SerializeByte, returned as a list for the provider API.
        return memory.ToArray().ToList();
    }

    public static T DeserializeByte<T>(byte[] data)
    {
        var mySerializer = new DataContractSerializer(typeof(T));
        using var mmryStream = new MemoryStream(data);
        // Max quotas remove the reader's default limits on depth, string length and array size, so
        // large template lists can be read.
        using (var reader = XmlDictionaryReader.CreateBinaryReader(mmryStream, XmlDictionaryReaderQuotas.Max))
        using (var wrappedReader = new XmlReaderWithNamespaceMigration(reader))
        {
            return (T)mySerializer.ReadObject(wrappedReader);
        }
    }
    public static T DeserializeByte<T>(List<byte> data)
    {
        var mySerializer = new DataContractSerializer(typeof(T));
        // Null data becomes an empty stream instead of making the MemoryStream constructor throw.
        using var mmryStream = new MemoryStream((data?.ToArray() ?? Array.Empty<byte>()));
        using (var reader = XmlDictionaryReader.CreateBinaryReader(mmryStream, XmlDictionaryReaderQuotas.Max))
        using (var wrappedReader = new XmlReaderWithNamespaceMigration(reader))
        {
            return (T)mySerializer.ReadObject(wrappedReader);
        }
    }

    #region Neue GRPC FolderTemplateAdapter Methoden

    public async Task<bool?> IsUserInGroup(int userId, int groupId)
    {
        var result = await HierarchyProvider.UserGroup_IsUserInGroup(userId, groupId);
        if (result.IsSuccess)
            return result.Result;

        _log.Exception(result.Exception, $"Could not retrieve whether userId {userId} is member of groupId {groupId}.");
        // Null signals that the lookup failed, as opposed to false, which means the user is not in
        // the group.
        return null;
    }

    public async Task<int> CreateJob(string itemOrLinkUri, CreateFromTemplateJob.Settings settings)
    {
        // The queue name is the handler class name and the job type joined by a colon. Null
        // settings send a null payload.
        var result = await HierarchyProvider.JobQueue_AddAsync($"{nameof(JobsQueueHandlerJob)}:{JobTypes.CreateFromTemplate}", itemOrLinkUri, settings?.ToBytes());

        if (result.IsSuccess)
            return result.Result;

        _log.Exception(result.Exception, $"Unable to create CreateFromTemplate-Job. TargetParentElement:{itemOrLinkUri}, FolderName: {settings?.FolderName}.");

        throw result.Exception ?? new Exception("Failed without exception");
    }

    public async Task<cyroRelJob> GetJob(int jobId)
    {
        var getJobResult = await HierarchyProvider.JobQueue_GetJobAsync(jobId);
        if (getJobResult.IsSuccess)
            return getJobResult.Result;

        _log.Exception(getJobResult.Exception, $"Unable to fetch cyroRel Job {jobId}");

        throw getJobResult.Exception ?? new Exception("Failed without exception");
    }

    public async Task<HierarchyElement> Element_Get(string itemUri)
    {
        var getJobResult = await HierarchyProvider.Element_GetAsync(itemUri);
        // A successful call with a null element also reaches the throw below; it then usually has
        // no exception, so the generic exception is thrown.
        if (getJobResult.IsSuccess)
            if (getJobResult.Result is not null)
                return getJobResult.Result;

        _log.Exception(getJobResult.Exception, $"Unable to fetch Element {itemUri}");
        throw getJobResult.Exception ?? new Exception("Failed without exception");
    }

    #endregion
}
