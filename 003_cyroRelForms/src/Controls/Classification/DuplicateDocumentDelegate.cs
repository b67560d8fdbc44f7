using cyroRel.Common;

namespace cyroRel.Forms.Controls.Classification
{
    /// <summary>
    /// Defines behaviour for duplicate document - returns how data name exists logic should proceed.
    /// </summary>
    /// <param name="newWebDavName">New document's name</param>
    /// <param name="nameUnique">Name unique type</param>
    /// <param name="parentElementItemUri">Parent item uri</param>
    /// <param name="parentWindow">Parent WPF window - required to open and close web document name exists window</param>
    /// <returns>Duplicate document resolution</returns>
    public delegate Import.NameExistsResult DuplicateDocumentDelegate(string newWebDavName, NameUnique nameUnique, string parentElementItemUri, System.Windows.Window parentWindow);
}
