// The warning that 065 (AxonIvyWorkflowProvider) hands to the client
// as the Extra of an ApiException; the message is a client localization key such as
// "$itemActions:wf_start.forbidden".
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class WarningMessageDTO
{
    public WarningMessageDTO(string message)
    {
        Message = message;
    }

    public string Message { get; }
}
