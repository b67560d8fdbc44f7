/*
 * Holds the field name EngineStatus as a constant for persistence searches.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public static class PersistenceSearchConst
    {
        public const string EngineStatusField = "EngineStatus";
    }
}
