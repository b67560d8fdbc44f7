/*
 * Groups five public string constants, each holding its own identifier as its value, with no other
 * members.
 */
namespace BriveVan
{
    public class SapCont
    {
        public const string CONSAPALVERSION = "CONSAPALVERSION";
        public const string CONSAPCHARSET = "CONSAPCHARSET";
        public const string CONSAPCOMPID = "CONSAPCOMPID";
        public const string CONSAPTYPE = "CONSAPTYPE";
        public const string CONSAPVERSION = "CONSAPVERSION";
    }
}
