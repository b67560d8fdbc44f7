/*
 * Three private async members of the partial HierarchyProvider class download a document found by
 * a search field, download a document rendered as PDF, and purge old versions of a document. Each
 * one chooses the gRPC or the WCF transport by gRpcActive and wraps the remote call in GrpcAsync
 * or WcfAsync. Each then converts the outcome into a HierarchyProviderResult. Each logs its
 * parameters before the call and its result after, and a stopwatch disposed at method exit times
 * the whole run. Downloads are written to the caller's path, or to a random file name in the
 * global temp folder. PDF content is fetched in chunks through NorneniaChunkHelper, after a
 * server-side copy from a UNC path to a temp copy when the native file is too big for direct copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Google.Protobuf;
using Google.Protobuf.Collections;
using cyroRel.API.GRPC;
using cyroRel.API.Service;
using cyroRel.API.UnifyWcfService;
using cyroRel.Common;
using cyroRel.Configuration;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.IdentityModel.JsonWebTokens;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.TempFileManagers;
using Nornenia.Unify.CommonItemURI;
using ProtoBuf;
using ProtoBuf.Grpc;
using static ProtoBuf.Grpc.Client.GrpcClientFactory;
using Err = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.GetItemPropertiesResult, Nornenia.WCF.StringPropertiesResult>;
using Err1 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.DocumentDeleteResult, Nornenia.WCF.DocumentDeleteResult.FailedPurgedItem>;
using Err2 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.DetailsPropertiesResult, Nornenia.WCF.StringPropertiesResult>;
using Err3 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.DocumentVersionPropertiesResult, Nornenia.WCF.Templates.NorneniaVersionProperties?>;
using Err4 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.ElementDataResult, Nornenia.WCF.ElementDataRecord>;
using Err5 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.ItemPropertiesResult, cyroRel.API.Document>;
using Err6 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.StreamResult, Nornenia.WCF.NorneniaStreamData>;
using Err7 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.StringResult, string>;
using Err8 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.UpdateMetaDataResult, Nornenia.WCF.UpdateMetaDataResult.UpdateResult>;
using cyroRel.API.Breadcrumb;
using MemStreamData = cyroRel.API.Service.NorneniaMemStream.MemStreamData;
using StreamResult = Nornenia.WCF.StreamResult;
using TimeFilter = Nornenia.WCF.TimeFilter;

namespace cyroRel.API
{
	public partial class HierarchyProvider
	{


		/// <summary>
		/// Looks up a document by a field/value pair in a hierarchy, downloads its first content to
		/// a local file and returns that file's path as the result; searchValue is sent to both
		/// transports as its ToString() text.
		/// </summary>
		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
		async Task<HierarchyProviderResult<string>> Document_DownloadBySearchAsync(
			int hierarchyId,
			string searchField,
			object searchValue,
			string? optionalPath,
			CancellationToken? cancelToken,
			IProgress<int> progress,
			bool? overwriteDownloadFiles
		)
		{
			using var stopWatch = StartStopWatch("Document_DownloadBySearchAsync");

			HierarchyProviderResult<string> result;

			// parameters is a local function, so the name/value collection is built only when
			// logging or a failed result asks for it.
			NameValueCollectionEx parameters() => new() { { "hierarchyId", new (nameof(hierarchyId), hierarchyId) }, { "searchField", new (nameof(searchField), searchField) }, { "searchValue", new (nameof(searchValue), searchValue) } };

			_log.MyDebug(parameters, "Document_DownloadBySearchAsync");

			TaskResult<NorneniaDocument> taskResult;

			if (gRpcActive)
			{
				// The gRPC request carries the search as a Quid with HierarchyId, SearchField and
				// the value text; HandleWithErrorText is given the client's LastCorrelationId read
				// after the awaited call, and no parameters delegate is passed on this path.
				taskResult = await GrpcAsync<NorneniaDocument>(async grpcClient =>
				{
                    var res = (await grpcClient.Document_DownloadBySearchAsync(new() { Quid = new() { HierarchyId = hierarchyId, SearchValue = searchValue.ToString(), SearchField = searchField } }))
                    .HandleWithErrorText(grpcClient.LastCorrelationId);

                    return res;

				}, null, "Document_DownloadBySearchAsync");
			}
			else
			{
				taskResult = await WcfAsync<NorneniaDocument>(iNorneniaWCF =>
				{
				return iNorneniaWCF.Document_DownloadBySearchAsync(hierarchyId, searchField, searchValue.ToString());

				}, parameters, "Document_DownloadBySearchAsync");
			}

			// result starts as failed with the parameters attached; it changes only through
			// CopyFrom, so when taskResult is not a success this failed result is what the method
			// returns.
			result = TaskResultTools.NewFailedHierarchyProviderResult<string>(null, parameters());

			if (taskResult.IsSuccess)
			{
				try
				{
					// A null or empty path falls back to a fresh random file name under the global
					// temp folder, so two calls without a path never share a target.
					if (optionalPath == null || string.IsNullOrEmpty(optionalPath))
					{
						optionalPath = Path.Combine(GlobalTempFileManager.Instance.TempPath, Path.GetRandomFileName());
					}

                    // The download info taken from the found document is handed to
                    // downloadFirstContentInfoTempFileAsync with the cancel token, progress and
                    // overwrite flag, and its outcome is copied into result.
                    var first = getDocumentDonwloadData(taskResult.Result);

					result.CopyFrom(await downloadFirstContentInfoTempFileAsync(first, optionalPath, cancelToken, progress, overwriteDownloadFiles));
				}
				catch (Exception ex)
				{
					// Exceptions from the download are logged and recorded on result rather than
					// propagated to the caller.
					Extensions.Exception(_log, ex);
					TaskResultTools.SetFailed(result, ex);
				}
			}

            _log.MyDebug(() => result, "Document_DownloadBySearchAsync");

			return result;
		}


		/// <summary>
		/// Asks the server for a PDF rendering of itemUri, downloads it to a local file and returns
		/// that local path.
		/// </summary>
		async Task<HierarchyProviderResult<string>> Document_RetrieveAsPdfAsync(
			string itemUri,
			string? optionalPath,
			CancellationToken? cancelToken,
			IProgress<int> progress,
			bool? overwriteDownloadFiles
		)
		{
			using var stopWatch = StartStopWatch("Document_RetrieveAsPdfAsync");

			HierarchyProviderResult<string> result;
            NorneniaFileHandle handle;

            _log.MyDebug(() => new () { { "itemURI", new (Nornenia.Unify.UnifyWcfService.Identifiers.ParameterIdentifiers.itemUri, itemUri) } }, "Document_RetrieveAsPdfAsync");

			// Without optionalPath every call yields a new random path, so each branch calls this
			// once and reuses the value for both the UNC copy and the chunk download.
			string getLocalPath()
			{
				if (optionalPath == null || string.IsNullOrEmpty(optionalPath))
				{
					return Path.Combine(GlobalTempFileManager.Instance.TempPath, Path.GetRandomFileName());
				}

				return optionalPath;
			}

			if (gRpcActive)
			{
				var taskResult = await GrpcAsync<string>(async grpcClient =>
				{
					var request = new DocumentRetrieveAsPdfRequest();
					request.ItemUriList.Add(itemUri);

					var response = (await grpcClient.Document_RetrieveAsPdfAsync(request))
					.HandleWithErrorText(grpcClient.LastCorrelationId);


					// Only the first matching item is used; when none matches, the message is the
					// HResult of the first entry without an item, which is null if there is no
					// such entry.
					var item = response.Document_RetrieveAsPdf.Items.FirstOrDefaultWithMatching().Item;

					if (item == null)
					{
						throw new InvalidOperationException(response.Document_RetrieveAsPdf.Items.FirstOrDefault(x=>x.Item == null)?.HResult.ToString());
					}

					var localFile = getLocalPath();

					// When the native file is too big for direct copy, the server first copies the
					// mapped PDF from its UNC path to localFile as a temp copy and returns a
					// handle, and chunks are then pulled against that handle; otherwise chunks are
					// pulled with a null handle.
					if (item.NativeFileTooBigForDirectCopy)
					{
						if (string.IsNullOrEmpty(item.MappedPdfFromNativeUncFilePath) == false)
						{
							var norneniaResult = await grpcClient.NorneniaStreamClient.CopyUncToTempAsync(new() { FilePath = item.MappedPdfFromNativeUncFilePath, TempCopy = localFile });
							if (norneniaResult.Error != null)
							{
								// A non-null Error in the copy reply is turned into an exception
								// and thrown, which aborts the rest of the gRPC lambda.
								var error = await NorneniaChunkHelper.GetExceptionAsync(norneniaResult.Error);
								throw error;
							}

							Extensions.MyDebug(_log, () => $"DownloadAsPdfFromClientLib");
							{
								// Cancellation comes from this.State's token, not the cancelToken
								// parameter; with no State, default(CancellationToken) is used,
								// which never cancels. A null handle marks failure, and the
								// returned exception, or a generic one, is thrown.
								var (responseHandle, ex) = await NorneniaChunkHelper.DownloadChunksAsync(grpcClient.NorneniaStreamClient, target: localFile, handle: norneniaResult.Handle, progress: progress, cancellationToken: this.State?.CancellationToken ?? default);
								handle = responseHandle;
								if (handle == null)
								{
									throw ex ?? new Exception("Unknown download error");
								}
							}
						}
						else
						{
							// no native, no pdf :(
							throw new InvalidOperationException("Unable to find any data to as a PDF to the local disk.");
						}
					}
					else
					{
						{
							var (responseHandle, ex) = await NorneniaChunkHelper.DownloadChunksAsync(grpcClient.NorneniaStreamClient, target: localFile, handle: null, progress: progress, cancellationToken: this.State?.CancellationToken ?? default);

							handle = responseHandle;

							if (handle == null)
							{
								throw ex ?? new Exception("Unknown download error");
							}
						}
					}

					return localFile;
				}, null, "Document_RetrieveAsPdfAsync");

				// The lambda's return value, localFile, becomes the result value on success.
				result = taskResult.ToHierarchyProviderResult();
			}
			else
			{
				TaskResult<Nornenia.WCF.RetrieveAsPdfResult> retrieveAsPdfResult = await WcfAsync(async unifyIPAMClient =>
				{
					var response = await unifyIPAMClient.Document_RetrieveAsPdfAsync(itemUri);


					// A nonzero HResult is raised as an exception whose message is the server's
					// StackTrace text.
					if (response.HResult != 0)
					{
						throw new Exception(response.StackTrace);
					}

					return response;
				}, ()=>new() { { "itemURI", new NameValue("itemUri", itemUri) } }, "Document_RetrieveAsPdfAsync");

				// As in the search download, result starts failed; if the first WCF call fails,
				// the transport's own result replaces it in the else branch below.
				result = TaskResultTools.NewFailedHierarchyProviderResult<string>(null, () => new() { { "itemURI", new NameValue("itemUri", itemUri ?? "") } });

				if (retrieveAsPdfResult.IsSuccess)
				{
					try
					{
						var localFile = getLocalPath();

						// The first matching item is required here; a missing item throws and is
						// recorded on result by the catch.
						var item = retrieveAsPdfResult.Result.Items.FirstOrDefaultWithMatching().Item ?? throw new InvalidOperationException("No retrieved Item data.");

						if (item.NativeFileTooBigForDirectCopy)
						{
							if (string.IsNullOrEmpty(item.MappedPdfFromNativeUncFilePath) == false)
							{
								Extensions.MyDebug(_log, () => $"DownloadAsPdfFromServer");
								{
									var downloadResult = await WcfAsync(iNorneniaWCF =>
									{
										return iNorneniaWCF.CopyUncToTempAsync(new () { FilePath = item.MappedPdfFromNativeUncFilePath, TempCopy = localFile });
									}, ()=>new() { { "itemURI", new NameValue("itemUri", itemUri) } }, "DownloadAsPdfFromServer");

									// The copy reply's Error is thrown through ThrowMe, otherwise
									// its Handle is kept for the chunk download; a failed
									// transport call is rethrown as an exception and caught below.
									if (downloadResult.IsSuccess)
									{
                                        downloadResult.Result.Error?.ThrowMe(()=>$"Failed to copy as PDF the given document.  'Document_RetrieveAsPdfAsync'");
                                        handle = downloadResult.Result.Handle;
                                    }
                                    else
									{
										throw downloadResult.AsException();
									}
								}

								Extensions.MyDebug(_log, () => $"DownloadAsPdfFromClientLib - Pdf {item.MappedPdfFromNativeUncFilePath}");

								{
									// Unlike the gRPC path, a null handle here does not throw: the
									// failure is recorded on result, yet result.Result is still
									// set to localFile, so callers must check the failed state
									// before using the path.
									var (responseHandle, ex) = await NorneniaChunkHelper.DownloadChunksAsync(unifyWcfStream, target: localFile, handle, progress: progress, cancellationToken: this.State?.CancellationToken ?? default);
									
									handle = responseHandle;
									
									if (handle == null)
									{
										TaskResultTools.SetFailed(result, ex);
									}
								}
								result.Result = localFile;
							}
							else
							{
								// no native, no pdf :(
								throw new InvalidOperationException("Unable to find any data to as a PDF to the local disk.");
							}
						}
						else
						{
							{
								// The same rule applies on the direct route: a null handle marks
								// result failed, but the local path is still stored afterwards.
								var (responseHandle, ex) = await NorneniaChunkHelper.DownloadChunksAsync(unifyWcfStream, target: localFile, handle: null, progress: progress, cancellationToken: this.State?.CancellationToken ?? default);

								handle = responseHandle;

								if (handle == null)
								{
									TaskResultTools.SetFailed(result, ex);
								}
							}

							result.Result = localFile;
						}
					}
					catch (Exception ex)
					{
						// Exceptions from either WCF download route are logged and stored on
						// result instead of escaping.
						Extensions.Exception(_log, ex);
						TaskResultTools.SetFailed(result, ex);
					}
				}
				else
				{
					result = retrieveAsPdfResult.ToHierarchyProviderResult();
				}
			}

			_log.MyDebug(() => result, "Document_RetrieveAsPdfAsync");

			return result;
		}


		/// <summary>
		/// Deletes the older versions of a document, keeping the versions listed in keepVersions.
		/// </summary>
		async Task<HierarchyProviderResult<Nornenia.WCF.DocumentDeleteResult.FailedPurgedItem>> Document_DeleteVersionsAsync(string itemUri, List<int> keepVersions)
		{
			// The stopwatch is disposed at method exit, so the timing covers both the remote call
			// and the result conversion.
			using var stopWatch = StartStopWatch("Document_DeleteVersionsAsync");

			HierarchyProviderResult<Nornenia.WCF.DocumentDeleteResult.FailedPurgedItem> result;

			NameValueCollectionEx parameters() => new() { { "itemURI", new (Nornenia.Unify.UnifyWcfService.Identifiers.ParameterIdentifiers.itemUri, itemUri) } };

			_log.MyDebug(parameters, "Document_DeleteVersionsAsync");

			if (gRpcActive)
			{

				var taskResult = await GrpcAsync(async grpcClient =>
				{
					// The gRPC request takes itemUri parsed into a strong Quid by
					// ItemUris.BuildItemUriStrong, whereas the WCF call takes the raw string;
					// keepVersions is passed unchanged.
					var res = await grpcClient.Document_DeleteVersionsAsync(new() { Quid = ItemUris.BuildItemUriStrong(itemUri), KeepVersions = keepVersions });

					// Err1.CreateFromResult maps the gRPC reply and its ErrorObject into the WCF
					// DocumentDeleteResult shape, using DocumentDeleteResult.CreateSuccess for the
					// success case, so both transports reach ToHierarchyProviderResult with the
					// same type.
					var wcfResult = Err1.CreateFromResult(res, res.ErrorObject, Nornenia.WCF.DocumentDeleteResult.CreateSuccess);

					return wcfResult;
				}, parameters, "Document_DeleteVersionsAsync");
				// parameters() is attached to the result so a failure carries the item URI it
				// concerned.
				result = taskResult.ToHierarchyProviderResult(parameters());
			}
			else
			{
				var taskResult = await WcfAsync(w =>
				{
					return w.Document_DeleteVersionsAsync(itemUri, keepVersions);
				}, parameters, "Document_DeleteVersionsAsync");

				result = taskResult.ToHierarchyProviderResult(parameters());
			}

			_log.MyDebug(() => result, "Document_DeleteVersionsAsync");

			return result;
		}
	}


	}
