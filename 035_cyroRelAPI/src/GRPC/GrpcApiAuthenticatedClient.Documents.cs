/*
 * Client-side wrappers that send document, version, lock, file transfer, repository item,
 * hierarchy and transfer-authorization calls over gRPC and return the server's reply. Every method
 * follows the same path: it creates a service proxy on the shared Channel with GrpcClientFactory,
 * builds call credentials from the caller's IHierarchyProviderState, and puts them into a call
 * context together with the state's cancellation token. Single values go straight to the contract,
 * while several arguments are first packed into one request object. The obsolete document methods
 * convert between the WCF NorneniaDocument shape and the gRPC shape in both directions.
 * FileUploadStart returns the handle that FileUploadPart needs, so an upload begins with Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;

using Grpc.Core;
using Grpc.Net;
using Grpc.Net.Client;
using ProtoBuf;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Client;

using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.WCF;

using Nornenia.API.Result;
using cyroRel.API.Service;

using cyroRel.Archive_copy;
using cyroRel.Archive_copy.API;

using cyroRel.Common;
using cyroRel.Common.GRPC;
using IGrpcApiAuthenticatedClient = cyroRel.Common.GRPC.IGrpcApiAuthenticated;

using Microsoft.AspNetCore.JsonPatch.Operations;
using DocumentDeleteResult = Nornenia.WCF.DocumentDeleteResult;
using NorneniaFileHandle = cyroRel.Common.NorneniaFileHandle;
using RetrieveAsPdfResult = Nornenia.WCF.RetrieveAsPdfResult;
using DavHierarchyItem = Nornenia.API.Result.DavHierarchyItem;
using NorneniaDocument = cyroRel.API.Service.NorneniaDocument;
using ArchiveOptions = cyroRel.Archive_copy.API.ArchiveOptions;
using RetrieveOptions = cyroRel.Archive_copy.API.RetrieveOptions;
using NameValue = Nornenia.Unify.CommonItemURI.NameValue;

namespace cyroRel.API.GRPC
{
    public partial class GrpcApiAuthenticatedClient : IDisposable
    {
        /// <summary>
        /// Calls the same list RPC as GetMailBoxDocuments and keeps only the first entry, so any
        /// further documents are dropped and an empty reply gives null.
        /// </summary>
        public async Task<MailBoxDocument?> GetMailBoxDocument(string itemUri, IHierarchyProviderState state)
        {
            // The proxy is created again on every call and is not cached, so the methods share
            // nothing except Channel and the state each caller passes in.
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            // When state is null the token falls back to CancellationToken.None, so such a call
            // cannot be cancelled by the caller and ends only through the channel or the server.
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            var documents = await handler.GetMailBoxDocuments(itemUri, context);
            var document = documents.FirstOrDefault();
            return document;
        }

        /// <summary>
        /// Unlike GetMailBoxDocument, this returns the whole list exactly as the contract delivered
        /// it.
        /// </summary>
        public async Task<List<MailBoxDocument>> GetMailBoxDocuments(string itemUri, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            return await handler.GetMailBoxDocuments(itemUri, context);
        }

        /// <summary>
        /// The contract returns the thumbnail as a byte list, which is copied into an array here.
        /// </summary>
        public async Task<byte[]?> GetDocumentThumbnail(string textUri, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            var byteList = await handler.GetDocumentThumbnail(textUri, context);
            // A null reply stays null rather than becoming an empty array, so callers can tell "no
            // thumbnail" apart from a zero-length one.
            return byteList == null ? null : byteList.ToArray();
        }

        /// <summary>
        /// Passes only the document's item URI and returns the server's list of versions as
        /// HierarchyDocument entries.
        /// </summary>
        public async Task<List<HierarchyDocument>> GetDocumentVersions(string documentItemUri, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            return await handler.GetDocumentVersions(documentItemUri, context);
        }

        /// <summary>
        /// The caller builds the ListDocumentVersionsRequest, and it is sent unchanged; this method
        /// adds only credentials and the cancellation token.
        /// </summary>
        public async Task<ListDocumentVersionsResult?> DocumentListVersions(
            ListDocumentVersionsRequest listDocumentVersions, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            return await handler.DocumentListVersions(listDocumentVersions, context);
        }

        /// <summary>
        /// The true flag on Obsolete turns every compile-time call to this method into an error, so
        /// nothing in the program can call it directly.
        /// </summary>
        [Obsolete("find a new implementation without NorneniaDocument!", true)]
        public async Task<NorneniaDocument?> DocumentRetrieve(string itemTextUri, string textEid, bool includeContentInfo, RetrieveOptions options, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            // The four arguments are packed into one request because the contract takes a single
            // message for this call.
            var request = new DocumentRetrieveRequest()
            {
                ItemTextUri = itemTextUri, 
                TextEid = textEid,
                IncludeContentInfo = includeContentInfo,
                Options = options
            };
            // The gRPC response is mapped back to the WCF NorneniaDocument shape before returning.
            return (await handler.DocumentRetrieve(request, context)).ToWcfNorneniaDocument();
        }

        /// <summary>
        /// Sends just the list of text URIs and returns nothing, unlike DocumentDelete, which
        /// carries a purge flag and returns a DocumentDeleteResult.
        /// </summary>
        public async Task DocumentDeleteLogical(List<string> docTextUris, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            await handler.DocumentDeleteLogical(docTextUris, context);
        }

        public async Task<DocumentDeleteResult> DocumentDelete(List<string> docTextUris, bool purge, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            // The purge flag goes to the server as it stands; the result object it returns is
            // passed back without being inspected.
            var request = new DocumentDeleteRequest()
            {
                DocTextUris = docTextUris,
                Purge = purge
            };
            return await handler.DocumentDelete(request, context);
        }

        /// <summary>
        /// The proxy, credentials and context built below are not what carries the call; the work
        /// goes to the overload that takes state first, with the same three values in a different
        /// order.
        /// </summary>
        public async Task<DocumentDeleteResult.FailedPurgedItem?> DocumentCleanupVersion(string documentItemUri, List<int> keepVersions, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            return await DocumentCleanupVersion(state, documentItemUri, keepVersions); // the contract takes a DocumentCleanupVersionRequest (see .StateFirst.cs)
        }

        /// <summary>
        /// The version is expected to be part of the URI itself, because no separate version number
        /// is passed; the server's boolean reply is returned unchanged.
        /// </summary>
        public async Task<bool> DocumentRestoreVersion(string documentItemUriWithVersion, ArchiveOptions options, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            var request = new DocumentRestoreVersionRequest()
            {
                DocumentItemUriWithVersion = documentItemUriWithVersion,
                Options = options
            };
            return await handler.DocumentRestoreVersion(request, context);
        }

        /// <summary>
        /// Counterpart to DocumentDeleteLogical with the same argument shape, a list of text URIs
        /// and no result.
        /// </summary>
        public async Task DocumentRestoreLogical(List<string> docTextUris, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            await handler.DocumentRestoreLogical(docTextUris, context);
        }

        /// <summary>
        /// The officeAuthentication flag goes to the server inside the request, and the path string
        /// comes back as the server gives it, possibly null.
        /// </summary>
        public async Task<string?> GetWebDavHttpPath(string itemUri, bool officeAuthentication, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            var request = new GetWebDavHttpPathRequest()
            {
                ItemUri = itemUri,
                OfficeAuthentication = officeAuthentication
            };
            return await handler.GetWebDavHttpPath(request, context);
        }

        /// <summary>
        /// userMachineName may be null and is forwarded as null, not replaced by a default.
        /// </summary>
        public async Task DocumentLock(string itemTextUri, string? userMachineName, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            var request = new DocumentLockRequest()
            {
                ItemTextUri = itemTextUri,
                UserMachineName = userMachineName
            };
            await handler.DocumentLock(request, context);
        }

        /// <summary>
        /// Unlike DocumentLock, unlocking sends only the item URI, with no machine name.
        /// </summary>
        public async Task DocumentUnlock(string itemTextUri, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            await handler.DocumentUnlock(itemTextUri, context);
        }

        /// <summary>
        /// Obsolete without the error flag, so calls still compile and only raise a warning.
        /// </summary>
        [Obsolete("find a new implementation!")]
        public async Task<string?> DocumentCreate(string itemTextUri, ArchiveOptions archOptions, NorneniaDocument? norneniaDoc, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            // norneniaDoc may be null. The conversion extension is called on it either way, so the
            // converter decides what a null document becomes.
            var request = new DocumentCreateRequest()
            {
                ItemTextUri = itemTextUri,
                Options = archOptions,
                NorneniaDoc = norneniaDoc.FromWcfNorneniaDocument()
            };
            // Returns the string the server gives back for the created document, which may be
            // null.
            return await handler.DocumentCreate(request, context);
        }

        /// <summary>
        /// Fetches one part of a file identified by a handle. The long offset allows positions
        /// beyond int range, while each part is limited to an int length. The checksum flag is only
        /// passed on.
        /// </summary>
        public async Task<FileDownloadPartResponse?> FileDownloadPart(
            NorneniaFileHandle norneniaFileHandle, long offset, int length, bool calculateCheckSum, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            // The handle, offset, length and checksum flag travel together in one request message.
            var request = new FileDownloadPartRequest()
            {
                NorneniaFileHandle = norneniaFileHandle, 
                Offset = offset, 
                Length = length, 
                CalculateCheckSum = calculateCheckSum
            };
            return await handler.FileDownloadPart(request, context);
        }

        /// <summary>
        /// Starts an upload with optional data and returns a handle. Among these methods only this
        /// one returns a NorneniaFileHandle, so it must run before FileUploadPart for the same
        /// upload.
        /// </summary>
        public async Task<NorneniaFileHandle?> FileUploadStart(List<byte>? data, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            return await handler.FileUploadStart(data, context);
        }

        /// <summary>
        /// Sends more data under a handle from FileUploadStart. The data may be null and is
        /// forwarded as is.
        /// </summary>
        public async Task FileUploadPart(NorneniaFileHandle norneniaFileHandleData, List<byte>? data, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            var request = new FileUploadPartRequest()
            {
                NorneniaFileHandleData = norneniaFileHandleData,
                Data = data
            };
            await handler.FileUploadPart(request, context);
        }

        /// <summary>
        /// As with DocumentCleanupVersion, the actual call goes to the overload that takes state
        /// first; continueId may be null and is passed along unchanged.
        /// </summary>
        public async Task<RetrieveAsPdfResult?> DocumentRetrieveAsPdf(string textItemUri, string? continueId, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            return await DocumentRetrieveAsPdf(state, textItemUri, continueId); // the contract takes a RetrieveAsPdfRequest (see .StateFirst.cs)
        }

        /// <summary>
        /// Obsolete with a warning only. The text URI is placed in the request's ItemUri field, and
        /// the WCF document is converted to the gRPC shape before sending.
        /// </summary>
        [Obsolete("find a new implementation without NorneniaDocument!")]
        public async Task DocumentModify(string itemTextUri, NorneniaDocument? webDoc, ArchiveOptions options, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            // webDoc may be null; the conversion extension is called on it either way, so the
            // converter decides what a null document becomes.
            var request = new DocumentModifyRequest()
            {
                ItemUri = itemTextUri, 
                Document = webDoc.FromWcfNorneniaDocument(),
                Options = options
            };
            await handler.DocumentModify(request, context);
        }

        /// <summary>
        /// Copy and move build the same DocumentCopyOrMoveRequest from the same arguments; only the
        /// contract method invoked differs.
        /// </summary>
        [Obsolete("find a new implementation without NorneniaDocument!")]
        public async Task<string?> DocumentCopy(string sourceDocumentItemURI, string targetFolderItemURI, NorneniaDocument? newWebDoc, ArchiveOptions options, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            // The optional new document is converted to the gRPC shape here, like in
            // DocumentModify, so a null newWebDoc is also handled by the converter.
            var request = new DocumentCopyOrMoveRequest()
            {
                SourceDocumentItemURI = sourceDocumentItemURI,
                TargetFolderItemURI = targetFolderItemURI,
                NewWebDoc = newWebDoc.FromWcfNorneniaDocument(),
                Options = options
            };
            return await handler.DocumentCopy(request, context);
        }

        [Obsolete("find a new implementation without NorneniaDocument!")]
        public async Task<string?> DocumentMove(string sourceDocumentItemURI, string targetFolderItemURI, NorneniaDocument? newWebDoc, ArchiveOptions options, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            // Same request as in DocumentCopy; only the DocumentMove RPC below makes this a move.
            var request = new DocumentCopyOrMoveRequest()
            {
                SourceDocumentItemURI = sourceDocumentItemURI,
                TargetFolderItemURI = targetFolderItemURI,
                NewWebDoc = newWebDoc.FromWcfNorneniaDocument(),
                Options = options
            };
            return await handler.DocumentMove(request, context);
        }

        /// <summary>
        /// The parent URI and optional master item fields go into a request type that
        /// RepositoryModifyItem also uses.
        /// </summary>
        public async Task<string?> RepositoryCreateItem(string itemUriParent, List<NameValue>? masterItemFields, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            // masterItemFields may be null and is sent as null rather than as an empty list.
            var request = new RepositoryCreateOrModifyItemRequest()
            {
                ItemUriParent = itemUriParent,
                MasterItemFields = masterItemFields
            };
            return await handler.RepositoryCreateItem(request, context);
        }

        public async Task<string?> RepositoryModifyItem(string itemUri, List<NameValue>? masterItemFields, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            // The item's own URI is placed in the ItemUriParent field, so for this call that field
            // names the item being modified rather than a parent.
            var request = new RepositoryCreateOrModifyItemRequest()
            {
                ItemUriParent = itemUri,
                MasterItemFields = masterItemFields
            };
            return await handler.RepositoryModifyItem(request, context);
        }

        /// <summary>
        /// itemUriOrLink is nullable and is forwarded without a check, so what a null value lists
        /// is left to the server.
        /// </summary>
        public async Task<List<HierarchyElement>> GetHierarchyElementChildsWithLinks(string? itemUriOrLink, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            return await handler.GetHierarchyElementChildsWithLinks(itemUriOrLink, context);
        }

        /// <summary>
        /// Returns the server's list of WebDAV hierarchy items for the URI, which may be null
        /// rather than empty.
        /// </summary>
        public async Task<List<DavHierarchyItem>?> WebDavListHierarchyItemsByUri(string uri, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            return await handler.WebDavListHierarchyItemsByUri(uri, context);
        }

        /// <summary>
        /// The site type enum goes directly to the contract, and the possibly null element list is
        /// returned unchanged.
        /// </summary>
        public async Task<List<HierarchyElement>?> GetHierarchyElementsBySiteTypeWithLinks(HierarchySiteType siteType, IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            return await handler.GetHierarchyElementsBySiteTypeWithLinks(siteType, context);
        }

        /// <summary>
        /// Asks the server to authorize a transfer between two URIs, sending JSON Patch operations
        /// that describe changes to apply during the transfer.
        /// </summary>
        public async Task<List<AuthorizeForTransferResult>?> AuthorizeForTransfer(
            string sourceUri,
            string targetUri,
            TransferType transferType,
            List<Operation> patch,
            IHierarchyProviderState state)
        {
            var handler = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticatedClient>(Channel);
            var header = CreateCallCredentials(state);
            var context = CreateCallContext(cancellationToken: state?.CancellationToken ?? CancellationToken.None, headers: header);
            // Source, target and transfer type are copied into the request as given; only the
            // patch list changes form.
            var request = new AuthorizeForTransferRequest()
            {
                SourceUri = sourceUri, 
                TargetUri = targetUri,
                TransferType = transferType,
                Patch = patch.ToGrpcPatch()
            };
            // Returns one AuthorizeForTransferResult per entry the server reports, or null if the
            // server sends no list.
            return await handler.AuthorizeForTransfer(request, context);
        }
    }
}
