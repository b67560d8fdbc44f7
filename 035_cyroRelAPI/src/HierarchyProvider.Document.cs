/*
 * Moves a document or a folder to a new parent on the server. Each method uses the gRPC client
 * when gRpcActive is set and the WCF client otherwise. Each method times itself, logs its inputs,
 * calls the remote move and wraps the transport result in a HierarchyProviderResult, which it logs
 * and returns. After the call, successful or not, both methods clear _favoriteItemUris. Only the
 * document move looks up archive options from server settings before calling the server.
 */
using Nornenia.Unify.Common;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using cyroRel.API.Breadcrumb;
using cyroRel.API.GRPC;
using static cyroRel.API.HierarchyProviderResultExtension;

namespace cyroRel.API
{
	public partial class HierarchyProvider
	{
		/// <summary>
		/// Move a document/file from old location to new location
		/// </summary>
		public async Task<HierarchyProviderResult<string>> Document_MoveAsync(HierarchyDocument sourceDocument, string targetItemUri)
		{
			using (StartStopWatch("Document_MoveAsync"))
			{
				_log.MyDebug(() => new NameValueCollectionEx
				{
					{ "ItemUri", sourceDocument.ItemUri },
					{ "FileName", sourceDocument.FileName },
					{ "FolderItemUri", sourceDocument.FolderItemUri },
					{ "TargetItemUri", targetItemUri }
				});

				// The source document is converted once here and sent to whichever transport is
				// used.
				var pamdoc = sourceDocument.CreateNorneniaDocument();

				// Options are looked up for the target address, not the source, and are sent with
				// the move on either transport.
				var archiveOptions = FindArchiveOptionsFromServerSettings(targetItemUri);

				HierarchyProviderResult<string> result;

				if (gRpcActive)
				{
					var grpcResult = await GrpcAsync(client => client.DocumentMove(sourceDocument.ItemUri, targetItemUri, pamdoc, archiveOptions, State), () => new NameValueCollectionEx
					{
						{ "ItemUri", sourceDocument.ItemUri },
						{ "FileName", sourceDocument.FileName },
						{ "FolderItemUri", sourceDocument.FolderItemUri },
						{ "TargetItemUri", targetItemUri }
					});

					result = grpcResult.ToHierarchyProviderResult(new NameValueCollectionEx
					{
						{ "ItemUri", sourceDocument.ItemUri },
						{ "FileName", sourceDocument.FileName },
						{ "FolderItemUri", sourceDocument.FolderItemUri },
						{ "TargetItemUri", targetItemUri }
					});

					// A call reported as successful still counts as failed when it returns a null
					// or empty string. For example, IsSuccess true with Result "" goes to
					// SetFailed, passing whatever Exception the call carried.
					if (grpcResult.IsSuccess && !string.IsNullOrEmpty(grpcResult.Result))
					{
						result.SetSuccess();
					}
					else
					{
						result.SetFailed(grpcResult.Exception);
					}
				}
				else
				{
					// The WCF call takes the same addresses and document but needs the options
					// converted by ToWcfArchiveOptions, and it gets no State argument.
					var wcfResult = await WcfAsync(client => client.DocumentMoveAsync(sourceDocument.ItemUri, targetItemUri, pamdoc, cyroRel.Archive_copy.API.ArchiveOptionsExtension2.ToWcfArchiveOptions(archiveOptions)), () => new NameValueCollectionEx
					{
						{ "ItemUri", sourceDocument.ItemUri },
						{ "FileName", sourceDocument.FileName },
						{ "FolderItemUri", sourceDocument.FolderItemUri },
						{ "TargetItemUri", targetItemUri }
					});

					result = wcfResult.ToHierarchyProviderResult(new NameValueCollectionEx
					{
						{ "ItemUri", sourceDocument.ItemUri },
						{ "FileName", sourceDocument.FileName },
						{ "FolderItemUri", sourceDocument.FolderItemUri },
						{ "TargetItemUri", targetItemUri }
					});

					// Same rule as the gRPC branch: only a successful call with a non-empty
					// returned string is marked as success.
					if (wcfResult.IsSuccess && !string.IsNullOrEmpty(wcfResult.Result))
					{
						result.SetSuccess();
					}
					else
					{
						result.SetFailed(wcfResult.Exception);
					}
				}

				// Cleared after every move, successful or not, so any later use of the favorites
				// does not rely on addresses taken before the move.
				_favoriteItemUris = null;

				_log.MyDebug(() => result);

				return result;
			}
		}

		/// <summary>
		/// Move an element/folder from old location to new location
		/// </summary>
		public async Task<HierarchyProviderResult<string>> Element_MoveAsync(HierarchyElement sourceFolder, HierarchyElement targetFolder)
		{
			using (StartStopWatch("Element_MoveAsync"))
			{
				_log.MyDebug(() => new NameValueCollectionEx
				{
					{ "Source FolderItemUri", sourceFolder.FolderItemUri },
					{ "Source FolderName", sourceFolder.FolderName },
					{ "Target FolderItemUri", targetFolder.FolderItemUri },
					{ "Target FolderName", targetFolder.FolderName }
				});

				HierarchyProviderResult<string> result;

				if (gRpcActive)
				{
					// The folder move sends a default-constructed options object instead of
					// archive options. Its result is not checked for an empty string, so success
					// is whatever ToHierarchyProviderResult reports.
					var grpcResult = await GrpcAsync(client => client.RepositoryMoveItem(sourceFolder.FolderItemUri, targetFolder.FolderItemUri, new(), State), () => new NameValueCollectionEx
					{
						{ "Source FolderItemUri", sourceFolder.FolderItemUri },
						{ "Source FolderName", sourceFolder.FolderName },
						{ "Target FolderItemUri", targetFolder.FolderItemUri },
						{ "Target FolderName", targetFolder.FolderName }
					});

					result = grpcResult.ToHierarchyProviderResult(new NameValueCollectionEx
					{
						{ "Source FolderItemUri", sourceFolder.FolderItemUri },
						{ "Source FolderName", sourceFolder.FolderName },
						{ "Target FolderItemUri", targetFolder.FolderItemUri },
						{ "Target FolderName", targetFolder.FolderName }
					});
				}
				else
				{
					// The WCF branch sends the same two folder addresses and a default options
					// object, without State.
					var wcfResult = await WcfAsync(client => client.RepositoryMoveItemAsync(sourceFolder.FolderItemUri, targetFolder.FolderItemUri, new()), () => new NameValueCollectionEx
					{
						{ "Source FolderItemUri", sourceFolder.FolderItemUri },
						{ "Source FolderName", sourceFolder.FolderName },
						{ "Target FolderItemUri", targetFolder.FolderItemUri },
						{ "Target FolderName", targetFolder.FolderName }
					});

					result = wcfResult.ToHierarchyProviderResult(new NameValueCollectionEx
					{
						{ "Source FolderItemUri", sourceFolder.FolderItemUri },
						{ "Source FolderName", sourceFolder.FolderName },
						{ "Target FolderItemUri", targetFolder.FolderItemUri },
						{ "Target FolderName", targetFolder.FolderName }
					});
				}

				// As with the document move, the favorites are cleared whether or not the move
				// succeeded.
				_favoriteItemUris = null;

				_log.MyDebug(() => result);
				return result;
			}
		}
	}
}
