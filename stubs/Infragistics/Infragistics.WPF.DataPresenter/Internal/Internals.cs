// Stand-in for Infragistics WPF internals (Infragistics.WPF.DataPresenter), not served by any registry.
// Written minimally for the repo's fragment 071 (private half of Field and FieldLayout).
namespace Infragistics.Windows.DataPresenter.Internal
{
    /// <summary>The template records a layout keeps for measuring.</summary>
    internal class TemplateDataRecordCache
    {
        internal TemplateDataRecordCache(FieldLayout fieldLayout)
        {
            this.FieldLayout = fieldLayout;
        }

        internal FieldLayout FieldLayout { get; }

        internal bool IsInitializingCache { get; private set; }

        internal int CacheVersion { get; private set; }

        internal void BumpCacheVersion(bool releaseTemplateCache)
        {
            this.CacheVersion++;
        }
    }
}

