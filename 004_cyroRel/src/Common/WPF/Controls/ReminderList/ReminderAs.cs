namespace cyroRel.Common.WPF.Controls.ReminderList
{
  /// <summary>How a follow-up reminder is created in Outlook.</summary>
  public enum ReminderAs
  {
    Mail,
    Calendar,
    Task
  }
}
