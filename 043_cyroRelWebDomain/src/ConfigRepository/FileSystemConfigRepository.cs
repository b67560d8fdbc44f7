using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace cyroRel.Web.Domain.ConfigRepository;

/// <summary>
/// The file store behind RasterMapConfigRepository: one JSON file (a relative name is taken beside the program) whose
/// top-level members are the records.
/// </summary>
public class FileSystemConfigRepository<T> : IConfigRepository<T>
{
    private static readonly SemaphoreSlim fileLock = new(1, 1);
    private readonly string path;

    public FileSystemConfigRepository(string fileName)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(fileName);
        path = Path.IsPathRooted(fileName) ? fileName : Path.Combine(AppContext.BaseDirectory, fileName);
    }

    /// <summary>The record stored under id; a new empty T when there is none (and T can be made).</summary>
    public async Task<T> GetItemAsync(string id)
    {
        var root = await readAsync();
        var token = root[id];
        if (token != null && token.Type != JTokenType.Null)
            return token.ToObject<T>();
        return typeof(T).IsAbstract || typeof(T).GetConstructor(Type.EmptyTypes) == null ? default : Activator.CreateInstance<T>();
    }

    public async Task CreateOrUpdateItemAsync(T item, string id)
    {
        await fileLock.WaitAsync();
        try
        {
            var root = await readAsync();
            root[id] = item == null ? JValue.CreateNull() : JToken.FromObject(item);
            await File.WriteAllTextAsync(path, root.ToString(Formatting.Indented));
        }
        finally
        {
            fileLock.Release();
        }
    }

    /// <summary>Removes the record id; with a collectionId, the record id inside that collection.</summary>
    public async Task DeleteItemAsync(string id, string collectionId)
    {
        await fileLock.WaitAsync();
        try
        {
            var root = await readAsync();
            var parent = string.IsNullOrEmpty(collectionId) ? root : root[collectionId] as JObject;
            if (parent?.Remove(id) == true)
                await File.WriteAllTextAsync(path, root.ToString(Formatting.Indented));
        }
        finally
        {
            fileLock.Release();
        }
    }

    private async Task<JObject> readAsync()
    {
        if (!File.Exists(path))
            return new JObject();
        var text = await File.ReadAllTextAsync(path);
        return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
    }
}
