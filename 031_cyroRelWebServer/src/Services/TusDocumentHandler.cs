/*
 * Adapter that passes uploaded files to IDocumentService. It either creates a new document or
 * modifies an existing one identified by itemUri.
 */
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.Server.Tus;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Web.Server.Services
{
	public class TusDocumentHandler : ITusDocumentHandler
	{
		private readonly IDocumentService documentService;

		public TusDocumentHandler(IDocumentService documentService)
		{
			this.documentService = documentService ?? throw new ArgumentNullException(nameof(documentService));
		}

		public Task<bool> Create(string fileName, CreateNewDocRequestDTO dto, Stream stream, CancellationToken cancellationToken = default)
		{
			ArgumentNullException.ThrowIfNull(dto);
			ArgumentNullException.ThrowIfNull(stream);

			// The stream is cast with as, so any stream that is not a FileStream reaches the
			// document service as null.
			return documentService.CreateNewDoc(fileName, dto, stream as FileStream, cancellationToken);
		}

		public Task<bool> Update(string fileName, string itemUri, Stream stream, CancellationToken cancellationToken = default)
		{
			ArgumentNullException.ThrowIfNull(itemUri);
			ArgumentNullException.ThrowIfNull(stream);

			return documentService.ModifyDoc(fileName, itemUri, stream as FileStream, cancellationToken);
		}
	}
}
