/*
 * Exposes a DataPresenterBase to UI Automation and keeps a list of proxy peer hosts whose children
 * caches it resets when exposure settings or the set of records in view change. Static flags
 * shared by every instance decide whether only cells in view, records in view or visual tree
 * elements are exposed. When the owner's records-in-view version changes, the cached array of
 * records in view is cleared and a Render-priority refresh is queued if record peers are
 * virtualized. The next LayoutUpdated rebuilds the array and resets the host caches at once if it
 * differs from the previous one. GetRecordsInView maps the records in view onto a given collection
 * by walking up parent records.
 */
using System;
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Automation;
using System.Windows;

using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Internal;
using Infragistics.Collections;

using System.Windows.Threading;

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
    /// <summary>
    /// Exposes <see cref="DataPresenterBase"/> types to UI Automation.
    /// </summary>
	public class DataPresenterBaseAutomationPeer : FrameworkElementAutomationPeer
	{
        #region Member Variables

        /// <summary>
        /// These flags are static, so changing one affects every instance; they sit in value
        /// holders so that PropertyValueTracker can watch their "Value" property.
        /// </summary>
        private static readonly SimpleValueHolder<bool> _processVisualTreeOnlyState = new SimpleValueHolder<bool>(false);
        private static readonly SimpleValueHolder<bool> _processCellsInViewOnlyState = new SimpleValueHolder<bool>(false);
        /// <summary>
        /// Records-in-view exposure is on by default, while the other two flags start off.
        /// </summary>
        private static readonly SimpleValueHolder<bool> _processRecordsInViewOnlyState = new SimpleValueHolder<bool>(true);

        private WeakList<AutomationPeer> _proxyPeerHostList;

        private PropertyValueTracker _processVisualTreeTracker;
        private PropertyValueTracker _processRecordsInViewTracker;

        /// <summary>
        /// Cached records of the presenters in view; null means the next GetRecordsInView call
        /// rebuilds it.
        /// </summary>
        private Record[] _recordsInView;
        private PropertyValueTracker _recordsInViewVersionTracker;

        /// <summary>
        /// Set when the records in view change and cleared by the next LayoutUpdated, which then
        /// checks whether the set really differs.
        /// </summary>
        private bool _awaitingDirtyRecordsUpdateLayout;
        /// <summary>
        /// Non-null while a deferred refresh is queued on the dispatcher; further asynchronous
        /// requests are then ignored.
        /// </summary>
        private DispatcherOperation _pendingDirtyRecordPeers;
        #endregion //Member Variables

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DataPresenterBaseAutomationPeer"/> class.
        /// </summary>
        /// <param name="owner"><see cref="DataPresenterBase"/> instance to be exposed to UI Automation client.</param>
        public DataPresenterBaseAutomationPeer(DataPresenterBase owner)
            : base(owner)
        {
            // Invokes OnRecordsInViewChanged whenever the owner's RecordsInViewVersion property
            // changes.
            _recordsInViewVersionTracker = new PropertyValueTracker(
                owner, 
                DataPresenterBase.RecordsInViewVersionProperty, 
                new PropertyValueTracker.PropertyValueChangedHandler(OnRecordsInViewChanged),
                false);

            // LayoutUpdated is where a flagged change in the records in view is confirmed by
            // comparing arrays.
            owner.LayoutUpdated += new EventHandler(OnOwnerLayoutUpdated);
        }

        #endregion //Constructor

        #region AutomationPeer Overrides

        /// <summary>
        /// Returns an AutomationControlType value of 'Custom' to matchthe expectations of UIAutomation clients.
        /// </summary>
        protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.Custom;
		}

        /// <summary>
        /// Returns the string 'DataPresenterBase' conforming to the expectations of UIAutomation clients.
        /// </summary>
        protected override string GetClassNameCore()
		{
			return "DataPresenterBase";
		}

        #endregion //AutomationPeer Overrides

        #region Properties

        #region Public
        /// <summary>
        /// Gets/sets whether only the cells in the column virtualizaed display area will be exposed to UIAutomation clients.
        /// </summary>
		public static bool ProcessCellsInViewOnly
		{
			get { return _processCellsInViewOnlyState.Value; }
			set { _processCellsInViewOnlyState.Value = value; }
		}
        /// <summary>
        /// Gets/sets whether only the records in the virtualizaed display area will be exposed to UIAutomation clients.
        /// </summary>
		public static bool ProcessRecordsInViewOnly
		{
			get { return _processRecordsInViewOnlyState.Value; }
			set { _processRecordsInViewOnlyState.Value = value; }
		}
        /// <summary>
        /// Gets/sets whether only the visual tree displayed elements will be exposed to UIAutomation clients.
        /// </summary>
		public static bool ProcessVisualTreeOnly
		{
			get { return _processVisualTreeOnlyState.Value; }
			set { _processVisualTreeOnlyState.Value = value; }
		}
		#endregion //Public

        #region Internal

        internal static bool ShouldVirtualizeCellPeers
		{
			// Cell peer virtualization needs both the ItemContainer automation pattern to be
			// available and the ProcessCellsInViewOnly flag.
			get { return ItemContainerPatternIdentifiers.Pattern != null && ProcessCellsInViewOnly; }
		}

		internal static bool ShouldVirtualizeRecordPeers
		{
			get { return ItemContainerPatternIdentifiers.Pattern != null && ProcessRecordsInViewOnly; }
		}

		#endregion //Internal

		#endregion Properties

        #region Methods

		/// <summary>
		/// The list and both trackers are created on the first call only. Both trackers share one
		/// handler, so toggling ProcessVisualTreeOnly or ProcessRecordsInViewOnly resets the
		/// children cache of every host. The same peer can be added more than once.
		/// </summary>
		internal void AddProxyPeerHost( AutomationPeer peer )
		{
			if ( this._proxyPeerHostList == null )
			{
				this._proxyPeerHostList = new WeakList<AutomationPeer>();

				this._processVisualTreeTracker = new PropertyValueTracker(
					_processVisualTreeOnlyState, 
					"Value",
					new PropertyValueTracker.PropertyValueChangedHandler( this.OnProcessVisualTreeOnlyChanged ) );

				this._processRecordsInViewTracker = new PropertyValueTracker(
					_processRecordsInViewOnlyState,
					"Value",
					new PropertyValueTracker.PropertyValueChangedHandler( this.OnProcessVisualTreeOnlyChanged ),
					true );
			}

			this._proxyPeerHostList.Add( peer );
		}

		/// <summary>
		/// A null presenter is ignored, and so is a presenter whose peer is not a
		/// DataPresenterBaseAutomationPeer.
		/// </summary>
		internal static void AddProxyPeerHost( AutomationPeer peer, DataPresenterBase dp )
		{
			if ( dp != null )
			{
				if(	UIElementAutomationPeer.CreatePeerForElement(dp) is DataPresenterBaseAutomationPeer dp_peer )
				{
					dp_peer.AddProxyPeerHost( peer );
				}
			}
		}

        /// <summary>
        /// For each record in view, this walks up ParentRecord until it finds an ancestor, or the
        /// record itself, whose ParentCollection is the target collection. For example, two
        /// children of record P, where P is in the target collection, both map to P, and the set
        /// yields P only once. Records with no such ancestor are skipped. Because this is an
        /// iterator, nothing runs until the result is enumerated.
        /// </summary>
        internal IEnumerable<Record> GetRecordsInView(ViewableRecordCollection records)
        {
            var recordsInView = this.GetRecordsInView();

            RecordCollectionBase targetCollection = records.RecordCollection;

            // A map to hold the records we've already returned to avoid duplicates.
            HashSet<Record> returnedRecords = new HashSet<Record>();

            // iterate over visible records returning the ones which are in
            // the specified collection viewports
            foreach (Record record in recordsInView)
            {
                Record r = record;
                do
                {
                    if (ReferenceEquals(r.ParentCollection, targetCollection))
                    {
                        if (returnedRecords.Add(r))
                            yield return r;
                        break;
                    }
                    else
                    {
                        r = r.ParentRecord;
                    }

                } while (r != null);
            }
        }
        
        /// <summary>
        /// An asynchronous request does nothing if one is already queued. A synchronous request
        /// aborts any queued one and then resets the host caches immediately.
        /// </summary>
        private void DirtyVirtualizedRecordPeers(bool async)
        {
            if (_pendingDirtyRecordPeers != null)
            {
                if (async)
                    return;

                _pendingDirtyRecordPeers.Abort();
                _pendingDirtyRecordPeers = null;
            }

            if (async)
            {
                _pendingDirtyRecordPeers = this.Owner.Dispatcher.BeginInvoke(
                    DispatcherPriority.Render,
                    new GridUtilities.MethodDelegate(
                        delegate
                        {
                            // The synchronous call clears _pendingDirtyRecordPeers, which lets
                            // later asynchronous requests queue again.
                            if (_pendingDirtyRecordPeers != null)
                                DirtyVirtualizedRecordPeers(false);
                        }
                    ));
            }
            else
            {
                // Resets the children cache of each host so that clients will request the record
                // peers again.
                this.OnProcessVisualTreeOnlyChanged();

                // perform a compaction to remove any dead old peers
                if (_proxyPeerHostList != null)
                    _proxyPeerHostList.Compact();
            }
        }

        private Record[] GetRecordsInView()
        {
            if (_recordsInView == null)
            {
                // Each presenter contributes its Record, in list order, so the comparison in
                // OnOwnerLayoutUpdated also detects changes in order.
                List<RecordPresenter> rpList = ((DataPresenterBase)this.Owner).GetRecordPresentersInView(true, true, true, false);

                var records = new Record[rpList.Count];

                for (int i = 0; i < rpList.Count; i++)
                    records[i] = rpList[i].Record;

                _recordsInView = records;
            }

            return _recordsInView;
        }

        private void OnOwnerLayoutUpdated(object sender, EventArgs e)
        {
            // If nothing rebuilt the cache after OnRecordsInViewChanged cleared it, no comparison
            // happens, and the refresh still queued at Render priority resets the caches instead.
            if (_awaitingDirtyRecordsUpdateLayout)
            {
                _awaitingDirtyRecordsUpdateLayout = false;
                if (_recordsInView != null)
                {
                    var records1 = _recordsInView;

                    _recordsInView = null;

                    var records2 = this.GetRecordsInView();

                    // Only an actual difference triggers the synchronous refresh, which also
                    // aborts the queued one.
                    if (!CoreUtilities.AreEqual(records1, records2))
                    {
                        this.DirtyVirtualizedRecordPeers(false);
                    }
                }
            }
        }

        /// <summary>
        /// Used for every refresh path, not only for changes to ProcessVisualTreeOnly.
        /// </summary>
        private void OnProcessVisualTreeOnlyChanged()
		{
			if (this._proxyPeerHostList != null)
			{
                foreach (AutomationPeer peer in this._proxyPeerHostList)
                {
                    peer.ResetChildrenCache();
                }
			}
		}

        private void OnRecordsInViewChanged()
        {
            // The cache is cleared first so that the next read reflects the new version.
            _recordsInView = null;
            
            // The deferred refresh runs only when record peers are virtualized and exposure is not
            // limited to the visual tree.
            if (!DataPresenterBaseAutomationPeer.ProcessVisualTreeOnly && DataPresenterBaseAutomationPeer.ShouldVirtualizeRecordPeers)
            {
                _awaitingDirtyRecordsUpdateLayout = true;
                this.DirtyVirtualizedRecordPeers(true);
            }
        }
        #endregion Methods
    }   
}
