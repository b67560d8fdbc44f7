// Added for the build: IDocumentProvider.Document_CreateAsync, which 003 (classification), 046/066 (import of document templates),
// 065 (web upload) and HierarchyProvider.2.cs (element image) call and no part declares. Written as the mirror of
// Document_ModifyContentAndAttributesAsync / Document_MoveAsync: upload the file, describe the document with one content that
// points at the upload, create it below the parent element (gRPC DocumentCreate, else NorneniaWCF DocumentCreate) with the
// archive options of the server settings. The fourth argument is the archive options' RawMode: the element image that
// HierarchyProvider.2.cs resizes itself is stored as it is (true); user files go through the server's normal processing (false).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API.GRPC;
using ArchiveOptions = cyroRel.Archive_copy.API.ArchiveOptions;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    public async Task<HierarchyProviderResult<CreateDocumentResult>> Document_CreateAsync(HierarchyDocument document, string filepath, HierarchyElement parentElement,
      bool rawMode = false, IProgress<int> progress = null, CancellationToken? cancelToken = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(document), document?.WebDavName }, { nameof(filepath), filepath }, { nameof(parentElement), parentElement?.ItemUri } };
      using var psw = StartStopWatch(this, nameof(Document_CreateAsync));
      var result = TaskResultTools.NewFailedHierarchyProviderResult<CreateDocumentResult>(null, parameters());
      try
      {
        long length = new FileInfo(filepath).Length;
        var (fileHandle, md5) = await uploadFile(filepath, progress, cancelToken ?? CancellationToken.None);

        var norneniaDocument = document.CreateNorneniaDocument();
        norneniaDocument.Contents = new List<Service.NorneniaContent>
        {
          new Service.NorneniaContent
          {
            File = new Service.NorneniaFile
            {
              Action = Service.NorneniaFile.ActionFlag.upload,
              CheckSum = md5,
              FileName = string.IsNullOrEmpty(document.WebDavName) ? Path.GetFileName(filepath) : document.WebDavName,
              ExternalId = new Service.NorneniaFile.NorneniaFileInfo { ExternalId = fileHandle?.ToWcfNorneniaFileHandle(), Size = length }
            }
          }
        };
        norneniaDocument.ContentCount = 1;

        var archiveOptions = FindArchiveOptionsFromServerSettings(parentElement.ItemUri) ?? new ArchiveOptions();
        archiveOptions.RawMode = rawMode;

        var created = gRpcActive
          ? await GrpcAsync(client => client.DocumentCreate(parentElement.ItemUri, archiveOptions, norneniaDocument, State), parameters, nameof(Document_CreateAsync))
          : await WcfAsync(client => client.DocumentCreateAsync(parentElement.ItemUri, norneniaDocument, cyroRel.Archive_copy.API.ArchiveOptionsExtension2.ToWcfArchiveOptions(archiveOptions)), parameters, nameof(Document_CreateAsync));

        // The document only counts as created when the server names its new item URI.
        if (created.IsSuccess && !string.IsNullOrEmpty(created.Result))
        {
          result.Result = new CreateDocumentResult { ItemUri = new ItemURI(created.Result), ParentElement = parentElement };
          result.SetSuccess();
        }
        else
        {
          result.SetFailed(created.Exception);
        }
      }
      catch (Exception ex)
      {
        result.SetFailed(ex);
        _log.Exception(ex, nameof(Document_CreateAsync));
      }
      return result;
    }
  }
}
