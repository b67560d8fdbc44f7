using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// The warning a workflow provider (AxonIvyWorkflowProvider) hands to the client as the Extra of an ApiException; the
/// message is a client localization key such as "$itemActions:wf_start.forbidden".
/// </summary>
[ExcludeFromCodeCoverage]
public class WarningMessageDTO
{
    public WarningMessageDTO(string message)
    {
        Message = message;
    }

    public string Message { get; }
}
