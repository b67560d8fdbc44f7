namespace Nornenia.Archive.Config
{
    internal static class Constants
    {
        /// <summary>
        /// The default table prefix of a new unit: the configurator itself creates units with TablePrefix "T" and
        /// strips that prefix from table names when it builds constraint names.
        /// </summary>
        public const string VALID_SQL_PREFIX = "T";
    }
}
