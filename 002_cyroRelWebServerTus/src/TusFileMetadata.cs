/*
 * Names the tus upload metadata keys, such as the filename and last-modified keys read by
 * MetadataExtensions.
 */
namespace cyroRel.Web.Server.Tus;

public static class TusFileMetadata
{
  public const string ItemUriKey = "itemUri";
  public const string FormatIdKey = "formatId";
  public const string UploadModeKey = "mode";
  public const string FilenameKey = "name";
  public const string FieldsKey = "model";
  public const string KeepOriginalFilenameKey = "keepOriginalFilename";
  public const string LastModifiedKey = "lastModified";
}
