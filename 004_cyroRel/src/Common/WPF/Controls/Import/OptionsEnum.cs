namespace cyroRel.Common.WPF.Controls.Import
{
  /// <summary>The choices offered when an item to import, transfer or share meets a conflict (icons: IconPaths.IconPathFromOptionsEnum).</summary>
  public enum OptionsEnum
  {
    Unknown,
    None,
    Rename,
    Replace,
    Skip,
    DoItAnyway,
    CreateLink,
    Delete,
    SendToAll,
    SendToChanged,
    DoNotSend,
    Cancel
  }
}
