/*
 * Contract for modal dialogs: yes/no and yes/no/cancel questions, plus information, warning,
 * failure and missing folder or document right notices. Each kind comes as an overload without an
 * owner, an overload with an owner window and an optional caption, and a UI-suffixed variant. In
 * ShowWarningUI and ShowFailureUI the owner comes last and defaults to null.
 */
using Nornenia.Security;
using System.Windows;

namespace cyroRel.Common.WPF.CommonServices;

public interface IMessageBoxHelper
{
  /// <summary>
  /// Window that callers can pass as the owner argument.
  /// </summary>
  Window NoOwner { get; }

  bool QueryYesNo(string message);
  void ShowInfo(string message);
  void ShowFailure(string message);

  bool QueryYesNo(Window owner, string message, string caption = null);
  MessageBoxResult QueryYesNoCancel(Window owner, string message, string caption = null);
  void ShowInfo(Window owner, string message, string caption = null);
  void ShowWarning(Window owner, string message, string caption = null);
  void ShowFailure(Window owner, string message, string caption = null);
  void ShowNoRight(Window owner, FolderRights folderRight, string caption = null);
  void ShowNoRight(Window owner, DocumentRights documentRight, string caption = null);

  // ui
  bool QueryYesNoUI(Window owner, string message, string caption = null, bool asWarning = false);
  /// <summary>
  /// The nullable bool gives three outcomes; QueryYesNoCancelUI_MBR reports the same kind of
  /// question as a MessageBoxResult.
  /// </summary>
  bool? QueryYesNoCancelUI(Window owner, string message, string caption = null);
  MessageBoxResult QueryYesNoCancelUI_MBR(Window owner, string message, string caption = null);
  void ShowInfoUI(Window owner, string message, string caption = null);
  void ShowWarningUI(string message, string caption = null, Window owner = null);
  void ShowFailureUI(string message, string caption = null, Window owner = null);
  void ShowNoRightUI(Window owner, FolderRights folderRight, string caption = null);
  void ShowNoRightUI(Window owner, DocumentRights documentRight, string caption = null);

}
