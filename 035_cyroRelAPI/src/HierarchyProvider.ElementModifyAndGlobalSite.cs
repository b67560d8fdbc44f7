/*
 * Part of HierarchyProvider that changes hierarchy elements and global sites on a remote
 * repository. Most calls pick gRPC or WCF through gRpcActive, but the internal delete always uses
 * WCF. Most methods follow the same pattern: capture the arguments in a lazy parameter factory,
 * start a stopwatch that is disposed when the method ends, log the entry, call the backend, wrap
 * its TaskResult in a HierarchyProviderResult and log it. Element_ModifyAsync is the compound
 * path: it writes the element's attributes, then updates or creates an image document, and after a
 * creation it writes the element again so it records the new document's EID. The image helpers
 * resize the image, save it under a GUID file name in the cache folder, upload it, then delete the
 * temporary file.
 */
using cyroRel.API.GRPC;
using cyroRel.API.UnifyWcfService;
using Microsoft.Win32;
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.Versioning;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API.Breadcrumb;
using cyroRel.API.Service;
using cyroRel.Utils;
using cyroRel.Registry;
using log4net;
using ThreadState = System.Threading.ThreadState;

namespace cyroRel.API
{
    using NorneniaStopWatch = Nornenia.Unify.Common.NorneniaStopWatch; // the global namespace NorneniaStopWatch (032) hides the type
    public partial class HierarchyProvider : IHierarchyProvider
    {
        #region Element

        /// <summary>
        /// Modifies an element asynchronously.
        /// </summary>
        /// <param name="modifiedElement">The modified element.</param>
        /// <param name="document">The document.</param>
        /// <returns>A Task containing a HierarchyProviderResult of HierarchyElement.</returns>
        [SupportedOSPlatform("windows7.0")]
        public async Task<HierarchyProviderResult<HierarchyElement>> Element_ModifyAsync(HierarchyElement modifiedElement, HierarchyDocument document = null)
        {
            // The factory captures the arguments without building the collection. It is invoked
            // for debug logging and for the initial result, and it is handed to every
            // RepositoryModifyItem call made below.
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => modifiedElement, () => document);
            using NorneniaStopWatch psw = this.StartStopWatch();
            _log.MyDebug(parameters, prefix: "Element_ModifyAsync");

            // The result starts out failed, so any path that never reaches SetSuccess reports
            // failure. For example, if the image document cannot be created, Result still holds
            // the element but the state stays failed.
            HierarchyProviderResult<HierarchyElement> result = TaskResultTools.NewFailedHierarchyProviderResult<HierarchyElement>(null, parameters());
            // Collects exceptions from the second repository write and from unexpected throws.
            // They are merged into one failure after the try block.
            List<Exception> errors = [];
            try
            {
                ItemURI itemUri;
                try
                {
                    // If the element's URI string cannot be parsed, the method returns at once
                    // with that exception and makes no repository call.
                    itemUri = new(modifiedElement.ItemUri);
                }
                catch (Exception ex)
                {
                    _log.MyError(parameters, "Exception when instantiating ItemUri", ex, "Element_ModifyAsync");
                    return result.SetFailed(ex);
                }

                // First write of the element's attributes. On success, Result holds the URI string
                // the repository returns for the item.
                TaskResult<string> repositoryModifyItemResult = await RepositoryModifyItem(itemUri, modifiedElement, parameters);
                if (repositoryModifyItemResult.IsSuccess)
                {
                    string newUri = repositoryModifyItemResult.Result;
                    // The image work only runs when the write returned a non-empty URI and the
                    // element carries an image. Otherwise the element is reported as modified as
                    // it stands.
                    if (!string.IsNullOrEmpty(newUri) && modifiedElement.Image != null)
                    {
                        modifiedElement.ItemUri = newUri;
                        result.Result = modifiedElement;

                        // A null or empty ImageEID means no image document is known yet, so one
                        // must be created. Otherwise the existing image document is updated first.
                        bool createImageDocument = string.IsNullOrEmpty(modifiedElement.ImageEID);
                        if (!createImageDocument && modifiedElement.ImageEID != null)
                        {
                            // Addresses the image document by taking the element's returned URI
                            // and replacing its EID with the stored image EID.
                            ItemURI documentItemUri = new(newUri)
                            {
                                Eid = new(modifiedElement.ImageEID)
                            };
                            HierarchyProviderResult modifyImageDocumentResult = await Element_ModifyImageAsync(
                                documentItemUri.ToString(),
                                modifiedElement.Image,
                                modifiedElement.ImagePath);
                            // A NotFoundDocument fault means the stored EID is stale, so the
                            // method falls back to creating a new image document. Any other
                            // outcome, success or a different failure, copies its OperationResult
                            // and then reaches SetSuccess below.
                            if (modifyImageDocumentResult.IsFailure && modifyImageDocumentResult.FaultErrorCode == cyroRelStatus.NotFoundDocument)
                            {
                                createImageDocument = true;
                            }
                            else
                            {
                                result.OperationResult = modifyImageDocumentResult.OperationResult;
                            }
                        }

                        if (createImageDocument)
                        {
                            // Creating the image document only counts as progress when the result
                            // carries an ItemUri with an EID. Without one, no error is recorded
                            // and the result keeps its initial failed state.
                            HierarchyProviderResult<CreateDocumentResult> setImageResult = await Element_SetImageAsync(modifiedElement, modifiedElement.Image, modifiedElement.ImagePath);
                            if (setImageResult.IsSuccess && setImageResult.Result.ItemUri?.Eid != null)
                            {
                                // The element is written a second time with the new EID, using the
                                // originally parsed itemUri, so the repository links the element
                                // to its image document.
                                modifiedElement.ImageEID = setImageResult.Result.ItemUri.Eid.TextEid;
                                repositoryModifyItemResult = await RepositoryModifyItem(itemUri, modifiedElement, parameters);
                                // Success needs both a successful write and a non-empty URI. A
                                // success with an empty URI adds a null exception, which is
                                // filtered out later, leaving the result in its initial failed
                                // state.
                                if (repositoryModifyItemResult.IsSuccess && !string.IsNullOrEmpty(repositoryModifyItemResult.Result))
                                {
                                    result.SetSuccess(modifiedElement);
                                }
                                else
                                {
                                    errors.Add(repositoryModifyItemResult.Exception);
                                }
                            }
                        }
                        else result.SetSuccess(modifiedElement);

                    }
                    else result.SetSuccess(modifiedElement);
                }
                else
                {
                    // The first write failed. Its exception, if there is one, is recorded, and the
                    // result is marked failed even when the exception is null.
                    if (repositoryModifyItemResult.Exception != null)
                    {
                        errors.Add(repositoryModifyItemResult.Exception);
                    }

                    _ = result.SetFailed(repositoryModifyItemResult.Exception);
                }
            }
            catch (Exception ex)
            {
                errors.Add(ex);
            }

            // Entries can be null because failed results do not always carry an exception.
            List<Exception> notNull = [.. errors.Where(a => a != null).Cast<Exception>()];
            if (notNull.Any())
            {
                // With two exceptions, the result fails with an AggregateException whose message
                // joins both messages by newlines. With exactly one, that exception is used
                // unwrapped. Either way it is stored on the result and logged, not thrown.
                Exception toThrow = notNull.Count > 1 ? new AggregateException(notNull.Select(a => a?.Message).JoinNotNullOrEmpty(Environment.NewLine), notNull) : notNull[0];
                _ = result.SetFailed(toThrow);
                Extensions.Exception(_log, toThrow);

                return result;
            }

            _log.MyDebug(() => result);
            return result;
        }

        /// <summary>
        /// Modifies the image of an element asynchronously.
        /// </summary>
        /// <param name="docItemUri">The item URI of the document.</param>
        /// <param name="image">The new image.</param>
        /// <param name="imagePath">The path of the image.</param>
        /// <returns>A Task containing a HierarchyProviderResult.</returns>
        [SupportedOSPlatform("windows7.0")]
        private async Task<HierarchyProviderResult> Element_ModifyImageAsync(string docItemUri, Image image, string imagePath)
        {
            // Replaces the content and attributes of an existing image document. Lookup failures
            // are reported so that Element_ModifyAsync can tell a missing document from other
            // errors.
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => docItemUri, () => image, () => imagePath);
            using NorneniaStopWatch psw = this.StartStopWatch();
            _log.MyDebug(parameters, prefix: "Element_ModifyImageAsync");

            HierarchyProviderResult modifyDocument = new(parameters());
            try
            {
                // Reads the current image document to compare its stored name with the new image's
                // file name.
                HierarchyProviderResult<HierarchyDocument> originalDoc = await Document_GetByItemUriAsync(docItemUri);
                if (originalDoc.IsSuccess && originalDoc.Result != null)
                {
                    // If the stored WebDavName equals the file name part of imagePath, the image
                    // is treated as unchanged and succeeds without an upload. For example,
                    // imagePath "C:\img\logo.png" against stored "logo.png" skips the upload.
                    if (!string.Equals(originalDoc.Result.WebDavName, Path.GetFileName(imagePath), StringComparison.InvariantCulture))
                    {
                        string fileName = Path.GetFileNameWithoutExtension(imagePath);
                        // The "N" format gives 32 hex digits without hyphens, and the extension of
                        // imagePath is kept. So "logo.png" becomes a name such as 32 hex digits
                        // followed by ".png", unique in the cache folder.
                        string newFileName = string.Format(
                            "{0}{1}",
                            Guid.NewGuid().ToString("N"),
                            Path.GetExtension(imagePath));

                        string imgTempPath = Path.Combine(Configuration.CacheFolder, newFileName);
                        // The image is resized before it is saved, so the uploaded file and
                        // FileSize describe the resized image rather than the original.
                        image = Element_ResizeImage(image);
                        image.Save(imgTempPath);
                        FileInfo imgFile = new(imgTempPath);

                        // Attribute update for the document: the new GUID name, the saved file's
                        // size, the current local time and the same document URI.
                        HierarchyDocument imgDoc = new()
                        {
                            WebDavName = newFileName,
                            FileSize = imgFile.Length,
                            ModifiedDate = DateTime.Now,
                            ItemUri = docItemUri
                        };

                        // Content is uploaded first. The attributes are written only when that
                        // succeeds, and the attribute call's OperationResult replaces the content
                        // call's.
                        modifyDocument = await Document_ModifyContentAsync(docItemUri, imgTempPath);
                        if (modifyDocument.IsSuccess)
                        {
                            HierarchyProviderResult<string> modifyDocAttributesResult = await Document_ModifyAttributesAsync(imgDoc);
                            modifyDocument.OperationResult = modifyDocAttributesResult.OperationResult;
                        }

                        // The temporary file is removed once the upload calls return, whatever
                        // their outcome.
                        File.Delete(imgTempPath);
                    }
                    else modifyDocument.SetSuccess();
                }
                // A NotFoundDocument lookup failure is turned into a failed result carrying the
                // lookup's exception. Element_ModifyAsync checks this case to switch to creating
                // the document.
                if (originalDoc.IsFailure && originalDoc.FaultErrorCode == cyroRelStatus.NotFoundDocument)
                {
                    _ = modifyDocument.SetFailed(originalDoc.Exception);
                }
            }
            catch (Exception ex)
            {
                _ = modifyDocument.SetFailed(ex);
                Extensions.Exception(_log, ex);

                return modifyDocument;
            }

            _log.MyDebug(() => modifyDocument);
            return modifyDocument;
        }

        /// <summary>
        /// Renames an element asynchronously.
        /// </summary>
        /// <param name="itemUri">The item URI of the element.</param>
        /// <param name="newName">The new name of the element.</param>
        /// <returns>A Task containing a HierarchyProviderResult.</returns>
        public async Task<HierarchyProviderResult> Element_RenameAsync(string itemUri, string newName)
        {
            // Renames by reading the whole element, changing its WebDavName and writing all of its
            // attributes back.
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri, () => newName);
            using NorneniaStopWatch psw = this.StartStopWatch();
            _log.MyDebug(parameters, prefix: "Element_RenameAsync");

            HierarchyProviderResult result = new(parameters());

            // The element is fetched through GrpcAsync or WcfUnifyAsync, depending on which
            // transport is active.
            TaskResult<HierarchyElement> itemResult = gRpcActive
                ? await GrpcAsync(a => a.GetHierarchyElement(itemUri, State), parameters)
                : await WcfUnifyAsync(a => a.GetHierarchyElementAsync(itemUri), parameters);
            if (itemResult.IsSuccess && itemResult.Result != null)
            {
                HierarchyElement element = itemResult.Result;
                // Only the name is changed. Every other attribute is sent back exactly as it was
                // read.
                element.WebDavName = newName;

                TaskResult<string> repositoryModifyItemResult = await RepositoryModifyItem(itemUri, element, parameters);
                // Only a successful write calls SetSuccess. A failed read or write returns the
                // result as it was constructed.
                if (repositoryModifyItemResult.IsSuccess)
                    result.SetSuccess();
            }

            _log.MyDebug(() => result);
            return result;
        }

        /// <summary>
        /// Shared write helper for this file: converts the element to a common name-value list and
        /// passes its own name as the label to the transport helper.
        /// </summary>
        private async Task<TaskResult<string>> RepositoryModifyItem(string itemUri, HierarchyElement element, Func<NameValueCollectionEx> parameters) => gRpcActive
                ? await GrpcAsync(a => a.RepositoryModifyItem(itemUri, element.ToCommonNameValueList(), State), parameters, nameof(RepositoryModifyItem))
                : await WcfAsync(a => a.RepositoryModifyItemAsync(itemUri, element.ToCommonNameValueList()), parameters, nameof(RepositoryModifyItem));

        /// <summary>
        /// Sets the image of an element asynchronously.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="image">The image.</param>
        /// <param name="imagePath">The path of the image.</param>
        /// <returns>A Task containing a HierarchyProviderResult of CreateDocumentResult.</returns>
        [SupportedOSPlatform("windows7.0")]
        private async Task<HierarchyProviderResult<CreateDocumentResult>> Element_SetImageAsync(HierarchyElement element, Image image, string imagePath)
        {
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => element, () => image, () => imagePath);
            using NorneniaStopWatch psw = this.StartStopWatch();
            _log.MyDebug(parameters, prefix: "Element_SetImageAsync");

            // Starts failed so that an exception before the create call still yields a failed
            // result. A completed call replaces it entirely with Document_CreateAsync's result.
            HierarchyProviderResult<CreateDocumentResult> result = TaskResultTools.NewFailedHierarchyProviderResult<CreateDocumentResult>(null, parameters());

            try
            {
                string fileName = Path.GetFileNameWithoutExtension(imagePath);
                // Same GUID-based naming as in Element_ModifyImageAsync, so each upload gets its
                // own temporary file in the cache folder.
                string newFileName = string.Format(
                    "{0}{1}",
                    Guid.NewGuid().ToString("N"),
                    Path.GetExtension(imagePath));

                string imgTempPath = Path.Combine(Configuration.CacheFolder, newFileName);
                image = Element_ResizeImage(image);
                image.Save(imgTempPath);
                // FileInfo is taken after saving so that FileSize is the length of the resized
                // file on disk.
                FileInfo imgFile = new(imgTempPath);

                // The current user fills both the creator fields and the modifier fields of the
                // new document.
                UnifyUser currentUser = await GetCurrentUser();
                HierarchyDocument imgDoc = new()
                {
                    WebDavName = newFileName,
                    FileSize = imgFile.Length,
                    CreationDate = DateTime.Now,
                    CreatorId = currentUser.ID,
                    CreatorName = currentUser.DisplayName,
                    ModifiedDate = DateTime.Now,
                    ModifiedId = currentUser.ID,
                    ModifiedName = currentUser.DisplayName
                };

                // Uploads the temporary file as a new document tied to the element. The returned
                // result's ItemUri EID is what Element_ModifyAsync stores as ImageEID.
                result = await Document_CreateAsync(imgDoc, imgTempPath, element, true);
                // Deleted only after the create call returns. A throw earlier in the block goes to
                // the catch and skips this line.
                File.Delete(imgTempPath);
            }
            catch (Exception ex)
            {
                _ = result.SetFailed(ex);
                Extensions.Exception(_log, ex);

                return result;
            }

            _log.MyDebug(() => result);
            return result;
        }

        /// <summary>
        /// Clears the contents of an element asynchronously.
        /// </summary>
        /// <param name="itemUri">The item URI of the element.</param>
        /// <returns>A Task containing a HierarchyProviderResult.</returns>
        public async Task<HierarchyProviderResult> Element_ClearContentsAsync(string itemUri)
        {
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
            using NorneniaStopWatch psw = this.StartStopWatch();
            _log.MyDebug(parameters, prefix: "Element_ClearContentsAsync");

            // Either transport returns a plain TaskResult, which is wrapped below without a typed
            // value.
            TaskResult tResult = gRpcActive
                ? await GrpcAsync(a => a.ItemClearContents(itemUri, State), parameters)
                : await WcfAsync(a => a.ItemClearContentsAsync(itemUri), parameters);
            HierarchyProviderResult result = new(tResult, parameters());

            _log.MyDebug(() => result);
            return result;
        }

        /// <summary>
        /// Marks an item for deletion asynchronously.
        /// </summary>
        /// <param name="itemUri">The item URI of the element.</param>
        /// <returns>A Task containing a HierarchyProviderResult of string.</returns>
        public async Task<HierarchyProviderResult<string>> MarkItemForDeleteDefiniteAsync(string itemUri)
        {
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
            using NorneniaStopWatch psw = this.StartStopWatch();
            _log.MyDebug(parameters, prefix: "MarkItemForDeleteDefiniteAsync");

            // Returns the string reported by the backend, passed through
            // ToHierarchyProviderResult.
            TaskResult<string> tResult = gRpcActive
                ? await GrpcAsync(a => a.MarkItemForDeleteDefinite(itemUri, State), parameters)
                : await WcfAsync(a => a.MarkItemForDeleteDefiniteAsync(itemUri), parameters);
            HierarchyProviderResult< string> result = tResult.ToHierarchyProviderResult(parameters());

            _log.MyDebug(() => result);
            return result;
        }

        /// <summary>
        /// Deletes an item from the repository asynchronously.
        /// </summary>
        /// <param name="itemUri">The item URI of the element.</param>
        /// <returns>A Task containing a HierarchyProviderResult.</returns>
        internal async Task<HierarchyProviderResult<bool>> RepositoryDeleteItem_Internal(string itemUri)
        {
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
            using NorneniaStopWatch psw = this.StartStopWatch();
            _log.MyDebug(parameters, prefix: "RepositoryDeleteItem_Internal");

            // Always calls WCF, whatever the value of gRpcActive.
            TaskResult<bool> c = await WcfAsync(a => a.RepositoryDeleteItemAsync(itemUri), parameters, nameof(RepositoryDeleteItem_Internal));
            HierarchyProviderResult<bool> result = new(c, parameters());

            _log.MyDebug(() => result);
            return result;
        }

        #endregion Element

        #region GlobalSite

        /// <summary>
        /// Creates a new global site asynchronously.
        /// </summary>
        /// <param name="newSite">The new global site.</param>
        /// <returns>A Task containing a HierarchyProviderResult of string.</returns>
        public async Task<HierarchyProviderResult<string>> GlobalSite_CreateAsync(GlobalSite newSite)
        {
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => newSite);
            using NorneniaStopWatch psw = this.StartStopWatch();
            _log.MyDebug(parameters, prefix: "GlobalSite_CreateAsync");

            // The site's users go through FixUsers before it is sent. The method name is passed
            // along for logging context.
            newSite.FixUsers(_log, nameof(GlobalSite_CreateAsync));

            TaskResult<string> tResult = gRpcActive
                ? await GrpcAsync(a => a.GlobalSite_Create(newSite, State), parameters)
                : await WcfUnifyAsync(a => a.GlobalSite_CreateAsync(newSite), parameters);
            // Server settings are fetched again after the create call, whether or not it
            // succeeded. The return value of that fetch is not used.
            await Setting_GetServerSettingsAsync();

            // The result is built from the create call's outcome, not from the settings refresh.
            HierarchyProviderResult<string> result = tResult.ToHierarchyProviderResult(parameters());

            _log.MyDebug(() => result);
            return result;
        }

        /// <summary>
        /// Modifies a global site asynchronously.
        /// </summary>
        /// <param name="modifySite">The global site to modify.</param>
        /// <returns>A Task containing a HierarchyProviderResult.</returns>
        public async Task<HierarchyProviderResult> GlobalSite_ModifyAsync(GlobalSite modifySite)
        {
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => modifySite);
            using NorneniaStopWatch psw = this.StartStopWatch();
            _log.MyDebug(parameters, prefix: "GlobalSite_ModifyAsync");

            // Same user handling as in GlobalSite_CreateAsync, applied before the modify request.
            modifySite.FixUsers(_log, nameof(GlobalSite_ModifyAsync));

            TaskResult tResult = gRpcActive
                ? await GrpcAsync(a => a.GlobalSite_Modify(modifySite, State), parameters)
                : await WcfUnifyAsync(a => a.GlobalSite_ModifyAsync(modifySite), parameters);
            // Settings are refreshed after every modify attempt, again ignoring what the refresh
            // returns.
            await Setting_GetServerSettingsAsync();

            HierarchyProviderResult result = new(tResult, parameters());

            _log.MyDebug(() => result);
            return result;
        }

        /// <summary>
        /// Gets a global site asynchronously.
        /// </summary>
        /// <param name="itemUri">The item URI of the global site.</param>
        /// <returns>A Task containing a HierarchyProviderResult of GlobalSite.</returns>
        public async Task<HierarchyProviderResult<GlobalSite>> GlobalSite_GetAsync(string itemUri)
        {
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
            using NorneniaStopWatch psw = this.StartStopWatch();
            _log.MyDebug(parameters, prefix: "GlobalSite_GetAsync");

            TaskResult<GlobalSite> c = gRpcActive
                ? await GrpcAsync(a => a.GlobalSite_Get(itemUri, State), parameters)
                : await WcfUnifyAsync(a => a.GlobalSite_GetAsync(itemUri), parameters);

            // FixResult applies the same user handling to the fetched site before it is wrapped.
            HierarchyProviderResult<GlobalSite> result = new(FixResult(c), parameters());

            _log.MyDebug(() => result);
            return result;
        }

        /// <summary>
        /// Fixes the result of a global site operation.
        /// </summary>
        /// <param name="result">The task result to fix.</param>
        /// <returns>The fixed task result.</returns>
        private TaskResult<GlobalSite> FixResult(TaskResult<GlobalSite> result, [System.Runtime.CompilerServices.CallerMemberName] string memberName = null)
        {
            // Acts only on a successful result with a site. Otherwise the result is returned
            // untouched. CallerMemberName supplies the calling method's name, for example
            // GlobalSite_GetAsync, for FixUsers to log.
            if (result.IsSuccess && result.Result != null)
            {
                result.Result.FixUsers(_log, memberName);
            }

            // The same TaskResult instance is returned, now holding the site whose users FixUsers
            // has processed.
            return result;
        }

        #endregion GlobalSite
    }
}
