/*
 * Two shared string prefixes, one for folders and one for documents.
 */
namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    public static class Constants
    {
        public const string FOLDER_PREFIX = "Folder_";
        public const string DOCUMENT_PREFIX = "Document_";
    }
}
