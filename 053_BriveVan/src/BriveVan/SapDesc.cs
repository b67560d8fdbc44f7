/*
 * Groups six public string constants whose values are identical to their names; the class holds
 * nothing else and has no behavior.
 */
namespace BriveVan
{
    public class SapDesc
    {
        public const string SAPDOCID = "SAPDOCID";
        public const string SAPREPOSITORY = "SAPREPOSITORY";
        public const string SAPPROTECTION = "SAPPROTECTION";
        public const string SAPALVERSION = "SAPALVERSION";
        public const string SAPBARCODE = "SAPBARCODE";
        public const string DOCDELETED = "DOCDELETED";
    }
}
