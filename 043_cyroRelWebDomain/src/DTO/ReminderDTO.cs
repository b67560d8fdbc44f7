/*
 * A reminder on an item. It holds its date and optional creation date, creator and recipient,
 * reason, priority and type, a read-only flag, and an optional notification id. It may also carry
 * a custom action with its run state.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

public class ReminderDTO : IItemUri
{


	public int? Id { get; set; }


	public string ItemUri { get; set; }


	public DateTimeOffset Date { get; set; }


	public DateTimeOffset? CreationDate { get; set; }


	/// <summary>
	/// Either shown principal class fits here, and each writes its kind as "$type".
	/// </summary>
	public IPrincipalDTO Creator { get; set; }


	public IPrincipalDTO Recipient { get; set; }


	public string Reason { get; set; }


	public ReminderPriority Priority { get; set; }


	public ReminderType Type { get; set; }


	public bool IsReadOnly { get; set; }


	public Guid? NotificationMessageID { get; set; }

	public CustomActionReminderDTO CustomAction { get; set; }
}
