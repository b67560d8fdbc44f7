/*
 * Reports a workflow step's exception to one principal, passing a resume link and a showResume
 * flag along with the workflow id.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using cyroRel.WF.Abstractions.Models;

namespace cyroRel.WF.Abstractions.Services
{
    public interface IErrorNotificationService
    {
        Task HandleExceptionNotification(IWorkflowPrincipalRef receiver, string resumeLink, string workflowId, string stepName, Exception ex, bool showResume);
    }
}
