/*
 * Reads tus upload metadata values by key as UTF-8 strings, and parses them as bool, enum or
 * DateTime. GetMetaKey is the shared core: a missing or null entry throws when isRequired is true
 * and yields null otherwise. The typed readers call it and then parse its result.
 */
using System.Text;
using tusdotnet.Models;
namespace cyroRel.Web.Server.Tus.Extensions;

public static class MetadataExtensions
{
  public static string? GetMetaKey(this Dictionary<string, Metadata> md, string key, bool isRequired = true)
  {
    ArgumentNullException.ThrowIfNull(md);

    if (!md.ContainsKey(key))
    {
      if (isRequired)
        throw new ArgumentException($"Required Key {key} does not exist in metadata!", key);
      else
        return null;
    }

    var metadata = md[key];

    if (metadata == null)
    {
      if (isRequired)
        throw new ArgumentNullException(key, $"Required Key {key} is null in metadata!");
      else
        return null;
    }
    return metadata.GetString(Encoding.UTF8);
  }


  public static bool GetMetaKeyAsBool(this Dictionary<string, Metadata> md, string key, bool isRequired = true)
  {
    ArgumentNullException.ThrowIfNull(md);
    var stringVal = md.GetMetaKey(key, isRequired);
    // An unparsable value, or an absent optional one, yields false even when isRequired is true.
    if (stringVal != null && bool.TryParse(stringVal, out bool enumVal))
      return enumVal;
    return false;
  }

  public static TEnum GetMetaKeyAsEnum<TEnum>(this Dictionary<string, Metadata> md, string key, bool isRequired = true)
      where TEnum : struct
  {
    ArgumentNullException.ThrowIfNull(md);
    var stringVal = md.GetMetaKey(key, isRequired);
    if (stringVal != null && Enum.TryParse(stringVal, out TEnum enumVal))
      return enumVal;
    // A present but unparsable value throws only when required, and optional failures return
    // default(TEnum).
    if (isRequired)
      throw new ArgumentException($"Cannot retrieve {key} from Tus metadata!");
    return default;

  }
  public static string? GetFilename(this Dictionary<string, Metadata> md, bool isRequired = true)
  {
    ArgumentNullException.ThrowIfNull(md);
    return GetMetaKey(md, TusFileMetadata.FilenameKey, isRequired);
  }

  public static DateTime? GetLastModified(this Dictionary<string, Metadata> md, bool isRequired = true)
  {
    ArgumentNullException.ThrowIfNull(md);
    var value = GetMetaKey(md, TusFileMetadata.LastModifiedKey, isRequired);
    // DateTime.TryParse uses the current culture, and null or unparsable input returns null
    // instead of throwing.
    if (DateTime.TryParse(value, out DateTime result))
      return result;
    return null;
  }   
}
