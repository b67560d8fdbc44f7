using cyroRel.Web.Domain.DTO;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Web.Server.Tus;

/// <summary>
/// Implementations receive the uploaded content as a stream, either to create a new document or to
/// replace the content of the item at itemUri.
/// </summary>
public interface ITusDocumentHandler
{
  /// <summary>
  /// Template for Document Creation
  /// </summary>
  Task<bool> Create(string fileName, CreateNewDocRequestDTO dto, Stream stream, CancellationToken cancellationToken = default);

  /// <summary>
  /// Template for Document Update
  /// </summary>
  Task<bool> Update(string fileName, string itemUri, Stream stream, CancellationToken cancellationToken = default);
}
