/*
 * Collects shared constant values: lookup and combo identifiers, column and format names, two CSS
 * color strings, page and row-count limits, and cache and recent-item sizes. Because they are
 * const, each value is copied into calling assemblies at compile time. A changed value therefore
 * reaches another assembly only when that assembly is rebuilt.
 */
namespace cyroRel.Web.Domain.Abstractions
{
    public static class GuiConstants
    {
        public const string PrincipalLookup = "Principal_Lookup";
        public const string ListCombo = "List_Combo";

        public const string FileSizeColumn = "Groesse";
        public const string CreatedByColumn = "Erstellt_von";
        public const string ModifiedByColumn = "Geaendert_von";
        public const string FileSizeFormat = "System_Number_FileSize";

        public const string WebDavNameFormat = "WebDavName";

        public const string WorkflowColorDefault = "#8ac4c5";
        public const string WorkflowColorWithActions = "rgba(218, 54, 54, 0.8)";

        public const int WFAPI_TIMEOUT = 10000;

        public const int LOOKUP_PAGESIZE = 10;
        public const int DOCLIST_PAGESIZE = 100;
        public const int FOLDERLIST_PAGESIZE = 100;
        public const int FTLOOKUP_PAGESIZE = 100;

        public const int FT_PAGESIZE = 20;
        public const int FULLTEXTRESULTROWCOUNT = 10000;

        public const int SIDEBAR_CACHE_MIN = 15;

        public const int USER_RECENTS = 100;

        public const int ITEMURI_CACHE_MIN = 15;
    }
}
