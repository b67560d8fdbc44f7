using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using cyroRel.Common.DocTemplates;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    public partial class HierarchyProvider
    {
        // The list cache of src/HierarchyProvider.cs's DocTemplate_CreateOrGet/Find/FindAll/Delete sets its entries with this token
        // source; CacheReset works as Cache/CacheGroup.cs.cs Reset: new source first, then cancel the old one, which evicts every
        // entry set with its token.
        private System.Threading.CancellationTokenSource _allDocTemplatesCancellationTokenSource = new System.Threading.CancellationTokenSource();

        private void CacheReset(ref System.Threading.CancellationTokenSource tokenSource, string cacheName)
        {
            var oldToken = tokenSource;
            tokenSource = new System.Threading.CancellationTokenSource();
            if (oldToken != null && !oldToken.IsCancellationRequested)
            {
                _log.Debug($"cache reset: {cacheName}");
                oldToken.Cancel();
                oldToken.Dispose();
            }
        }

        /// <summary>Resolves the placeholders of a document name (UnifyWCF DocTemplate_ReplaceDocumentName); src/HierarchyProvider.cs's
        /// DocTemplate_CalculateTargetDocumentName calls it.</summary>
        public async Task<HierarchyProviderResult<ReplaceDocumentNameResponse>> DocTemplate_ReplaceDocumentNameAsync(string value, ReplacePlaceholderRequest request)
        {
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => value, () => request }));
            if (request != null)
            {
                request.PluginVersion = FileVersion;
            }
            return new HierarchyProviderResult<ReplaceDocumentNameResponse>(await WcfUnifyAsync((a) => a.DocTemplate_ReplaceDocumentNameAsync(value, request), parameters));
        }

        /// <summary>Opens a local file with the program the shell associates with it (as Document_OpenWithWebdavAsync opens its URL).</summary>
        public void OpenLocalFile(string path)
        {
            using (System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(path) { UseShellExecute = true })) { }
        }
    }
}
