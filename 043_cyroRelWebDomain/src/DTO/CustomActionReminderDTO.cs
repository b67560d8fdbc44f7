/*
 * Carries a custom action's state, its optional execution date and any error text for a reminder.
 */
using System;


namespace cyroRel.Web.Domain.DTO;

public class CustomActionReminderDTO
{
	public string Id { get; set; }
	public string DisplayName { get; set; }
	public CustomActionState State { get; set; }
	public DateTime? ExecutedDate { get; set; }
	public string Error { get; set; }
}
