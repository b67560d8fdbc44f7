/*
 * Builds the localized "name already exists" message for a NameUnique result. The wording is
 * chosen from the kind of the item the conflicting name belongs to. A fixed set of special names
 * counts as folders. Any other URI is parsed as an ItemURI: one with an eid is a file, one without
 * is a folder. A parse failure is logged and gives NotSet, which selects the generic item wording.
 */
using System;
using cyroRel.Resources;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Forms.Controls.Import;

public static class NameAreadyExistsExtensions
{
    static ILogger _log = Log.ForContext(typeof(NameAreadyExistsExtensions));

    /// <summary>
    /// Throws for a null argument or an empty FoundItemUri. The existing name is format argument 0
    /// and RecommendedName is argument 1.
    /// </summary>
    public static string NameAlreadyExistsMessage(this Common.NameUnique nameUnique, string existingName)
    {
        if (nameUnique == null)
        {
            throw new ArgumentNullException(nameof(nameUnique));
        }

        if (string.IsNullOrEmpty(nameUnique.FoundItemUri))
        {
            throw new ArgumentException($"{nameof(nameUnique)}.{nameof(nameUnique.FoundItemUri)} can not be empty", nameof(nameUnique));
        }

        return NameAlreadyExistsMessage(nameUnique.GetFolderFileType(), existingName, nameUnique.RecommendedName);
    }

    /// <summary>
    /// NotSet and any other kind fall through to the generic item wording.
    /// </summary>
    static string NameAlreadyExistsMessage(FolderFileType folderFileType, string existingName, string newName)
    {
        return folderFileType switch
        {
            FolderFileType.Folder => string.Format(Localization.Classification_FolderNameExists, existingName, newName),
            FolderFileType.File => string.Format(Localization.Classification_DocumentNameExists, existingName, newName),
            _ => string.Format(Localization.Classification_ItemNameExists, existingName, newName)
        };
    }

    public static FolderFileType GetFolderFileType(this Common.NameUnique nameUnique)
    {
        // A null nameUnique yields NotSet through the null-conditional. A null FoundItemUri
        // reaches the string extension, which also returns NotSet.
        return nameUnique?.FoundItemUri.GetFolderFileType() ?? FolderFileType.NotSet;
    }

    private static FolderFileType GetFolderFileType(this string itemUri)
    {
        if (string.IsNullOrEmpty(itemUri))
        {
            return FolderFileType.NotSet;
        }

        // These are whole-string matches that ignore case, so "RecycleBin" matches but a longer
        // URI containing that word does not.
        if (string.Equals(itemUri, "recyclebin", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(itemUri, "recycleddocuments", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(itemUri, "shareddocuments", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(itemUri, "sharedsite", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(itemUri, "favorites", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(itemUri, "nornenia-item://hierarchy=0@sf=", StringComparison.OrdinalIgnoreCase))
        {
            return FolderFileType.Folder;
        }

        // Parsing errors are converted to NotSet instead of propagating, so the message falls back
        // to generic wording.
        try
        {
            var itemURI = new ItemURI(itemUri);
            return itemURI.HasEid
                ? FolderFileType.File 
                : FolderFileType.Folder;
        }
        catch (Exception e)
        {
            _log.Error(e, "Unable to parse ItemURI: {ItemUri}", itemUri);
            return FolderFileType.NotSet;
        }
    }
}
