/*
 * Async contract for folder operations. It creates folders directly or from templates, deletes,
 * restores, locks and transfers them, and reads their forms, documents, tree, breadcrumb,
 * activities and archive targets. CreateFolderFromTemplate returns an int, while
 * QueryCreateFolderFromTemplateJobStatus takes an int job id and reports the status as a string.
 */
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using System.Threading;

namespace cyroRel.Web.Domain.Services;

public interface IFolderService
{
    Task<int> CreateFolderFromTemplate(CreateFolderFromTemplateRequestDTO dto, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns a NewItemResultDTO rather than a bool, unlike the other create calls here.
    /// </summary>
    Task<NewItemResultDTO> CreateNewFolder(CreateFolderRequestDTO dto, CancellationToken cancellationToken = default);

    Task<bool> DeleteFolder(string itemUri, CancellationToken cancellationToken = default);

    Task<bool> DeleteFolderDefinite(string itemUri, CancellationToken cancellationToken = default);

    Task<bool> RestoreFolder(RestoreItemRequestDTO request, CancellationToken cancellationToken = default);

    /// <summary>
    /// offline defaults to false here, whereas IArchiveTargetService requires it.
    /// </summary>
    Task<IList<CardItemResultDTO>> GetArchiveTargets(bool offline = false, CancellationToken cancellationToken = default);

    Task<ExtraAttributesEmbeddedGridDTO> GetExtraAttributesGrid(ExtraAttributesEmbeddedGridRequestDTO dto, CancellationToken cancellationToken = default);

    Task<BreadcrumbResultDTO> GetFolderBreadcrumb(string itemUri, CancellationToken cancellationToken = default);

    /// <summary>
    /// The list, the count and the CSV export share one request DTO; the count takes no
    /// isOfflineSync flag.
    /// </summary>
    Task<DocsResultDTO> GetFolderDocs(GetFolderDocsRequestDTO dto, bool isOfflineSync, CancellationToken cancellationToken = default);

    Task<int> GetFolderDocsCount(GetFolderDocsRequestDTO dto, CancellationToken cancellationToken = default);

    Task<Stream> GetFolderDocsCsv(GetFolderDocsRequestDTO dto, bool isOfflineSync, CancellationToken cancellationToken = default);

    Task<FormResultDTO> GetFolderForm(string itemUri, CancellationToken cancellationToken = default);

    Task<ActivitiesDTO> GetFolderActivities(string itemUri, CancellationToken cancellationToken = default);

    /// <summary>
    /// The template form is chosen by both the item URI and the template id.
    /// </summary>
    Task<FormResultDTO> GetFolderTemplateForm(string itemUri, string templateId, CancellationToken cancellationToken = default);

    Task<TreeDTO> GetFolderTree(GetFolderTreeRequestDTO dto, CancellationToken cancellationToken = default);

    /// <summary>
    /// A new folder form is chosen by format id rather than by item URI.
    /// </summary>
    Task<FormResultDTO> GetNewFolderForm(int formatId, CancellationToken cancellationToken = default);

    Task<string> QueryCreateFolderFromTemplateJobStatus(int jobId, CancellationToken cancellationToken = default);

    Task<bool> SaveFolderForm(SaveFormRequestDTO dto, CancellationToken cancellationToken = default);

    Task<bool> TransferFolder(TransferItemDTO transferRequest, CancellationToken cancellationToken = default);

    Task<bool> Lock(LockRequestDTO lockRequest, CancellationToken cancellationToken = default);

    Task<bool> Unlock(string itemUri, CancellationToken cancellationToken = default);

}
