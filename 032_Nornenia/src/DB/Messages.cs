namespace Nornenia.DB
{
    /// <summary>Messages of the type mapping (DBAccess.FieldTypeMapping.cs).</summary>
    internal static class Messages
    {
        public const string CG99999 = "Unknown column type: {0}";
        public const string CG99998 = "Unknown DbType: {0}";
    }
}
