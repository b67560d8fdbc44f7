/*
 * Names where the current document-grid layout came from, and what a layout workflow exposes: item
 * URI, format id and cancellation source.
 */
using System.Threading;

namespace cyroRel.Forms.Controls.DocumentGrid
{
    public enum CurrentLayoutSources
    {
        NotSet = 0,
        UserLayoutItemUri = 1,
        UserLayoutFormat = 2,
        SystemLayoutFormat = 3
    }

    public interface ILayoutWorkflow
    {
        #region Properties

        string ItemUri { get; }

        int FormatId { get; }

        CancellationTokenSource TokenSource { get; }

        #endregion
    }
}
