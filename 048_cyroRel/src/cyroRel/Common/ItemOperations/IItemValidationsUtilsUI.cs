using Nornenia.Security;
using Nornenia.Unify.Common;

namespace cyroRel.Common.ItemOperations;

/// <summary>
/// UI reporting contract for warnings, failures and missing folder or document rights. Each method
/// takes an optional caption and a dynamic payload, both defaulting to null.
/// </summary>
public interface IItemValidationsUtilsUI
{
	public void ShowWarning(string message, string caption = null, dynamic payload = null);
	public void ShowFailure(string message, string caption = null, dynamic payload = null);
	public void ShowNoRight(FolderRights folderRight, string caption = null, dynamic payload = null);
	public void ShowNoRight(DocumentRights documentRight, string caption = null, dynamic payload = null);
}
