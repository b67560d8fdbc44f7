using cyroRel.Web.Domain.DTO;
using System.Threading;
using System.Threading.Tasks;
using tusdotnet.Models.Configuration;

namespace cyroRel.Web.Server.Tus;

/// <summary>
/// The On* methods take tusdotnet's event contexts, one per upload lifecycle event.
/// </summary>
public interface ITusWorker
{

  /// <summary>
  /// Determines whether the request to the Tus-Endpoint should be authorized or not.
  /// </summary>
  Task OnAuthorizeAsync(AuthorizeContext ctx);

  Task OnBeforeCreateAsync(BeforeCreateContext ctx);

  Task OnFileCompleteAsync(FileCompleteContext ctx);

  Task OnCreateCompleteAsync(CreateCompleteContext ctx);

  Task OnDeleteCompleteAsync(DeleteCompleteContext ctx);


  /// <summary>
  /// Creates a new blank document
  /// </summary>
  Task CreateDocument(CreateNewDocRequestDTO dto, CancellationToken cancellationToken);

}
