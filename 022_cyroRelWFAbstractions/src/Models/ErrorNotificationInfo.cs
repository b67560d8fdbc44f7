/*
 * Holds one error notification: its workflow id, resume link and the receivers it goes to.
 */
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.Models;

public class ErrorNotificationInfo
{
    public string WorkflowId { get; set; }
    public string ResumeLink { get; set; }
    public IEnumerable<ErrorNotificationReceiver> Receiver { get; set; }
}
