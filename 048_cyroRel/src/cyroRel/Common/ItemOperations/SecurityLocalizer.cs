/*
 * Turns document or folder rights flags into localized text, one string per right. Each string is
 * looked up in the Localization resources under a key built from the enum name.
 */
using cyroRel.Common.Resources;

namespace cyroRel.Common.ItemOperations;

public class SecurityLocalizer : ISecurityLocalizer
{
    public IEnumerable<string> Localize(Nornenia.Security.DocumentRights documentRights, bool parseNoAccess = true, bool parseFullAccess = true)
    {
        // Zero yields one entry for the zero value. With parseNoAccess false, zero falls through
        // to the loop, where no nonzero flag matches, so nothing is yielded.
        if (parseNoAccess && documentRights == 0)
        {
            yield return LocalizeSingle(documentRights);
        }
        else if (parseFullAccess && documentRights == Nornenia.Security.DocumentRights.FullAccess)
        {
            yield return LocalizeSingle(documentRights);
        }
        else
        {
            // Otherwise each defined nonzero value that is set, other than FullAccess, is yielded,
            // so a combined value defined in the enum is listed next to its parts.
            foreach (Nornenia.Security.DocumentRights v in Enum.GetValues(typeof(Nornenia.Security.DocumentRights)))
            {
                if (v != 0 && v != Nornenia.Security.DocumentRights.FullAccess && documentRights.HasFlag(v))
                {
                    yield return LocalizeSingle(v);
                }
            }
        }
    }

    public IEnumerable<string> Localize(Nornenia.Security.FolderRights folderRights, bool parseNoAccess = true, bool parseFullAccess = true)
    {
        if (parseNoAccess && folderRights == 0)
        {
            yield return LocalizeSingle(folderRights);
        }
        else if (parseFullAccess && folderRights == Nornenia.Security.FolderRights.FullAccess)
        {
            yield return LocalizeSingle(folderRights);
        }
        else
        {
            foreach (Nornenia.Security.FolderRights v in Enum.GetValues(typeof(Nornenia.Security.FolderRights)))
            {
                if (v != 0 && v != Nornenia.Security.FolderRights.FullAccess && folderRights.HasFlag(v))
                {
                    yield return LocalizeSingle(v);
                }
            }
        }
    }

    private string LocalizeSingle(Nornenia.Security.DocumentRights right)
    {
        // For example, DocumentRights.CutIsAllowed gives the key Security_Doc_CutIsAllowed, and a
        // key missing from the resources makes GetString return null.
        string key = $"Security_Doc_{right}";

        return Localization.ResourceManager.GetString(key);
    }

    private string LocalizeSingle(Nornenia.Security.FolderRights right)
    {
        string key = $"Security_Folder_{right}";

        return Localization.ResourceManager.GetString(key);
    }
}
