/*
 * Derives the PDF flags for a document: whether it needs conversion, whether it is already a PDF,
 * and whether its extension is one the general config lists for conversion. It runs only for
 * documents, and only when the Pdf context was requested. It reads the Extension and ItemStatus
 * values that other providers placed in the response.
 */
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Providers;
using cyroRel.Web.Domain.Services;

namespace cyroRel.Web.EnterpriseServices.Providers;

public class PdfContextProvider : AbstractContextProvider
{
    private readonly IConfigService configService;

    public PdfContextProvider(IConfigService configService)
    {
        this.configService = configService;
    }

    public override ICollection<ItemContextKey> Provides => new List<ItemContextKey>
    {
        ItemContextKey.CanPdf,
        ItemContextKey.IS_DOCUMENT_NEED_CONVERT_TO_PDF,
        ItemContextKey.IsPdf
    };

    public override ICollection<ItemContextKey> Requires => new List<ItemContextKey>
    {
        ItemContextKey.Extension,
        ItemContextKey.IsDoc
    };

    public override bool ShouldProvide(ItemContexts contexts, ItemContextResponseDTO response)
    {
        ArgumentNullException.ThrowIfNull(contexts, nameof(contexts));
        ArgumentNullException.ThrowIfNull(response, nameof(response));
        return response.GetValueAs(ItemContextKey.IsDoc, false)
               && contexts.HasFlag(ItemContexts.Pdf);
    }

    public override async Task<ItemContextResponseDTO> Provide(
        ItemContextResponseDTO response,
        ItemContextRequestDTO request,
        CancellationToken cancellationToken = default)
    {
        response = await base.Provide(response, request, cancellationToken);
        var name = response.GetValueAs<string>(ItemContextKey.Extension);
        // ItemStatus can be absent, for example for root and special URLs, so None is used as the
        // fallback.
        var statuses = response.GetValueAs(ItemContextKey.ItemStatus, ItemStatusesDTO.None);
        response[ItemContextKey.IS_DOCUMENT_NEED_CONVERT_TO_PDF] =
            statuses.HasFlag(ItemStatusesDTO.StatusNotInPdf);
        // The extension is compared whole, ignoring case, so only a value equal to ".pdf" counts as
        // PDF.
        response[ItemContextKey.IsPdf] = name.Equals(".pdf", StringComparison.OrdinalIgnoreCase);
        // Leading dots are stripped and the match ignores case, so an extension ".DOCX" is looked
        // up as "DOCX"; a configured list that contains "docx" then gives CanPdf true.
        response[ItemContextKey.CanPdf] =
            configService.GeneralConfig.GetConversionExtensions()
                .Contains(name.TrimStart('.'), StringComparer.OrdinalIgnoreCase);
        return response;
    }
}
