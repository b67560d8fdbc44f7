using cyroRel.Common.Dialogs;
using cyroRel.Common.Dialogs.ViewModels;
using cyroRel.Common.Hierarchy;
using cyroRel.Common.ItemOperations.ErrorHandling;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.WebGui.Common.Dto;

namespace cyroRel.Common.ItemOperations;

public interface IItemValidationsUtilsUI
{
	/// <summary>
	/// Unlike IItemValidationUtils.ShowWarning, each call here also takes a caption and a payload
	/// bound at run time.
	/// </summary>
	public void ShowWarning(string message, string caption, dynamic payload);
	public void ShowFailure(string message, string caption, dynamic payload);
	public void ShowNoRight(FolderRights folderRight, string caption, dynamic payload);
	public void ShowNoRight(DocumentRights documentRight, string caption, dynamic payload);
}
