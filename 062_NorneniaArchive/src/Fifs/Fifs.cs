namespace Nornenia.Archive.Fifs
{
    /// <summary>
    /// Field names of the HybridStore file info (GetFileInfo keys); the values are the key texts the
    /// gRPC client HybridStoreAccessGrpc.GetFileInfo writes for the same fields.
    /// </summary>
    public static class Fifs
    {
        public static class Md5Hash { public const string FieldName = "Name"; }
        public static class RetDate { public const string FieldName = "Retention Date"; }
        public static class Scheme { public const string FieldName = "Scheme"; }
        public static class Size { public const string FieldName = "File size"; }
        public static class ClientChecksum { public const string FieldName = "Checksum"; }
        public static class CreationDate { public const string FieldName = "Creation date"; }
        public static class FileType { public const string FieldName = "File type"; }
    }
}
