using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Extensions.Access;

/// <summary>
/// Renders templates into text and queues templated e-mail.
/// </summary>
public interface ITextTemplatesApi
{
    /// <summary>
    /// Renders a template as a pure string (E.g. For EMails)
    /// </summary>
    /// <remarks>
    /// Renders a template (static text) from our internal template system. 
    /// After rendering it props back a string result.
    /// </remarks>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns><see cref="Task"/><see cref="TemplateRenderResultDTO"/></returns>
    System.Threading.Tasks.Task<TemplateRenderResultDTO> RenderTemplateAsync(TemplateContextDTO templateContextDTO, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Sends an email with the given parameters
    /// </summary>
    /// <remarks>
    /// Adds an email to send to the cyroRel mailserver based on the parameters.
    /// </remarks>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns><see cref="Task"/>The Email Id</returns>
    System.Threading.Tasks.Task<Guid> SendTemplateEmailAsync(SendTemplateEmailRequestDTO sendTemplateEmailRequestDTO, System.Threading.CancellationToken cancellationToken = default);
   
}
