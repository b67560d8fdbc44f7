/*
 * Describes one receiver of an error notification by level, principal reference and template.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public class ErrorNotificationReceiver
    {
        public ErrorNotificationLevel Level { get; set; }
        public IWorkflowPrincipalRef PrincipialRef { get; set; }
        public string Template { get; set; }
    }
}
