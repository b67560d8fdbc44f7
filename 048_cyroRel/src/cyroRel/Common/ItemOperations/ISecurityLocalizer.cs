using System.Collections.Generic;
using Nornenia.Security;

namespace cyroRel.Common.ItemOperations;

/// <summary>
/// Turns document or folder rights into a sequence of localized strings. Two flags, both true by
/// default, control whether the no-access and full-access values are parsed.
/// </summary>
public interface ISecurityLocalizer
{
    public IEnumerable<string> Localize(DocumentRights documentRights, bool parseNoAccess = true, bool parseFullAccess = true);
    public IEnumerable<string> Localize(FolderRights folderRights, bool parseNoAccess = true, bool parseFullAccess = true);
}
