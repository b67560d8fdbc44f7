// Constants of the unit configurator (Config/UnitCreationSettings.cs). VALID_SQL_PREFIX is the default
// table prefix of a new unit: the configurator itself creates units with TablePrefix "T"
// (UnitConfigurator.2.cs) and strips that prefix from table names when it builds constraint names
// (UnitConfigurator.4.cs).
namespace Nornenia.Archive.Config
{
    internal static class Constants
    {
        public const string VALID_SQL_PREFIX = "T";
    }
}
