/*
 * Builds new hierarchy folder and document records for an import. Each record names the current
 * user, fetched through the shared hierarchy provider, as creator and modifier, with the current
 * local time. GetNewHierarchyElement fills the remaining fields straight from its arguments.
 * GetNewHierarchyDocument takes the extension, name and size from a local file path, logging and
 * skipping any of those steps that throws. A bad path therefore leaves those fields at their
 * defaults instead of failing the call.
 */
using cyroRel.API;
using cyroRel.Forms.Services;
using Nornenia.API;
using Nornenia.Unify.Common;
using System;
using System.IO;
using System.Linq;
using AsyncHelpers = cyroRel.Utils.AsyncHelpers;

namespace cyroRel.Forms.Controls.Import
{
    public static class ImportHelper
    {
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext(typeof(ImportHelper));

        public static HierarchyElement GetNewHierarchyElement(string folderName, ElementType type, int formatId, int siteId, int parentId)
        {
            UserDetails cu = HierarchyProviderService.Instance.HierarchyProvider.GetCurrentUserDetailsSync();

            return new HierarchyElement
            {
                CreationDate = DateTime.Now,
                CreatorId = cu.Id,
                CreatorName = cu.DisplayName,
                ModifiedDate = DateTime.Now,
                ModifiedId = cu.Id,
                ModifiedName = cu.DisplayName,
                WebDavName = folderName,
                ElementType = type,
                FormatId = formatId,
                SiteId = siteId,
                ParentId = parentId
            };
        }

        public static HierarchyDocument GetNewHierarchyDocument(string filePath, string overrideFileName, int formatId)
        {
            // Starts empty, so a path that GetExtension rejects still yields a document with an
            // empty extension.
            string extension = string.Empty;

            try
            {
                extension = Path.GetExtension(filePath);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error in  GetExtension({FilePath})", filePath);
            }

            UserDetails cu = HierarchyProviderService.Instance.HierarchyProvider.GetCurrentUserDetailsSync();

            HierarchyDocument result = new HierarchyDocument
            {
                CreationDate = DateTime.Now,
                CreatorId = cu.Id,
                CreatorName = cu.DisplayName,
                ModifiedDate = DateTime.Now,
                ModifiedId = cu.Id,
                ModifiedName = cu.DisplayName,
                Extension = extension
            };

            // Without an override, the name is the file-name part of the path. With an override,
            // the name goes through PathHelper.CreateValidFileName, limited to the WebDavName
            // maximum length for the given format, or to MainViewModel.MaxLengthName when the
            // format cannot be loaded.
            if (string.IsNullOrEmpty(overrideFileName))
            {
                try
                {
                    result.WebDavName = Path.GetFileName(filePath);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Error in GetFileName({FilePath})", filePath);
                }
            }
            else
            {
                int maxLength = MainViewModel.MaxLengthName;
                HierarchyProviderResult<ElementFormat> formatResult = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.ElementFormat_GetByIdAsync(formatId));
                if (formatResult.IsSuccess)
                {
                    // First throws if the format's field settings contain no WebDavName entry.
                    maxLength = formatResult.Result.DocumentFieldViewSettings.First(f => f.Field == DocumentField.WebDavName).MaxLength;
                }
                result.WebDavName = PathHelper.CreateValidFileName(overrideFileName, maxLength);
            }

            try
            {
                // FileInfo.Length throws for a missing file, and FileSize then stays at its
                // default.
                result.FileSize = new FileInfo(filePath).Length;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error getting file length of {FilePath}", filePath);
            }

            return result;
        }
    }
}
