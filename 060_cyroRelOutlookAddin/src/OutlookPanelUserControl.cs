/*
 * Hosts the WPF main view inside a WinForms user control and sets up its UI threading. The
 * constructor registers the view's dispatcher with the dispatcher helper and reads the event
 * aggregator on the UI thread. It then installs a dispatcher-based synchronization context and
 * hands the ribbon to the view.
 */
using System.Threading;
using System.Windows.Forms;
using cyroRel.Forms;
using cyroRel.SharedRibbon;
using cyroRel.Common.WPF;
using cyroRel.Utils;
using cyroRel.API;

namespace cyroRel.OutlookAddin
{
    using Helper = cyroRel.Common.WPF.Helper; // InitializeDispatcherHelper (the project-wide Helper alias is cyroRel.Forms.Helper, ThisAddIn's)
    public partial class OutlookPanelUserControl : UserControl
    {
        public OutlookPanelUserControl(ISharedRibbon sharedRibbon)
        {
            InitializeComponent();
            // A view without a dispatcher cannot be marshalled to, so construction fails here
            // rather than later.
            var dispatcher = outlookPanel1.Dispatcher ?? throw new System.InvalidOperationException("OutlookPanel has no dispatcher set.");

            // When registration returns false the constructor stops early, so no synchronization
            // context is installed and the ribbon is never passed to the view.
            if (!Helper.InitializeDispatcherHelper(outlookPanel1.Dispatcher))
                return;

            // The lambda only reads the singleton's EventAggregator on the UI thread; the value is
            // not kept here.
            DispatcherHelper.InvokeUi(() => EventAggregatorService.Instance.EventAggregator);

            // This applies to the constructing thread, so later awaits on that thread post back
            // through the WPF dispatcher.
            SynchronizationContext.SetSynchronizationContext(
                new System.Windows.Threading.DispatcherSynchronizationContext(dispatcher));
            outlookPanel1.SetSharedRibbon(sharedRibbon);
        }

        public MainViewModel GetOutlookPanelViewModel()
        {
            return outlookPanel1.GetOutlookPanelViewModel();
        }
    }
}
