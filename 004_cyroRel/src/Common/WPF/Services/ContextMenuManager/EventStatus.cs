namespace cyroRel.Common.WPF.Services.ContextMenuManager
{
  /// <summary>Marks the begin and the end of a reported action (menu click, command call).</summary>
  public enum EventStatus
  {
    Begin,
    End
  }
}
