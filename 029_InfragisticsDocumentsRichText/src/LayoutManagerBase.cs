using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace Infragistics.Documents.RichText
{
	internal abstract class LayoutManagerBase : PropertyChangeNotifier, IPropertyChangeListener, ITypedPropertyChangeListener<object, string>
	{
		#region FloatingBlockManager Class

		protected class FloatingBlockManager
		{
			#region Member Variables

			private bool _isBlockInfoValid;
			private Extent _largestHeight;
			private Extent _overallWidth;
			private Extent _bottomOfLowestFloatingContent;

			private List<FloatingBlockInfoBase> _floatingBlocks = new List<FloatingBlockInfoBase>();

			#endregion //Member Variables	
	
			#region Constructor

			internal FloatingBlockManager()
			{
			}

			#endregion //Constructor	
    
			#region Properties

			#region BottomOfLowestFloatingContent

			internal Extent BottomOfLowestFloatingContent
			{
				get { return _bottomOfLowestFloatingContent; }
			}

			#endregion //BottomOfLowestFloatingContent

			#region FloatingBlockCount

			internal int FloatingBlockCount
			{
				get { return _floatingBlocks.Count; }
			}

			#endregion //FloatingBlockCount

			#region OverallWidth

			internal Extent OverallWidth
			{
				get
				{
					this.ValidateBlockInfo();
					return _overallWidth;
				}
			}

			#endregion //OverallWidth
    
			#endregion //Properties	
    
			#region Methods

			#region Internal Methods
            
			#region AddFloatingLayoutInfo

			internal void AddFloatingLayoutInfo(FloatingBlockInfoBase floatingInfo)
			{
				_floatingBlocks.Add(floatingInfo);
				this.InvalidateBlockInfo();
			}

			#endregion //AddFloatingLayoutInfo	
    
			#region Clear

			internal void Clear()
			{
				_floatingBlocks.Clear();
				this.InvalidateBlockInfo();
			}

			#endregion //Clear	
    
			#region GetBlocksInViewPort

			internal IEnumerable<ILayoutBlock> GetBlocksInViewPort(IHeightAggregatingCollection<LayoutNodeBase> inlineCollection, Rect viewport, LayoutPlane? plane = null)
			{
				Extent viewPortTop = new Extent(viewport.Top, ExtentUnitType.DevicePixel);
				Extent viewPortLeft = new Extent(viewport.Left, ExtentUnitType.DevicePixel);
				Extent? viewPortRight = double.IsPositiveInfinity(viewport.Right) ? null : (Extent?)new Extent(viewport.Right, ExtentUnitType.DevicePixel);
				Extent? viewPortBottom = double.IsPositiveInfinity(viewport.Bottom) ? null : (Extent?)new Extent(viewport.Bottom, ExtentUnitType.DevicePixel);
				
				int floatingBlockStartIndex = 0;
				int floatingBlockCount = _floatingBlocks.Count;					
				
				// Validation happens before the search so the list is sorted and the cached
				// offsets used by the search are current.
				this.ValidateBlockInfo();

				// With six or fewer blocks a linear scan from index 0 is used; above that a
				// halving search picks a start index so blocks far above the viewport are skipped.
				// This relies on _floatingBlocks being sorted by cached Y offset, which
				// ValidateBlockInfo does.
				if (_floatingBlocks.Count > 6)
				{
					#region Use Binary Search to Get Index for Start of Search
					
					// The search start is found by comparing against the viewport top moved up by
					// the tallest block, so a tall block whose top lies above the viewport but
					// whose bottom reaches into it is still found. Example: viewport top 500,
					// tallest block 120, so the search compares against 380.
					Extent viewPortTopTest = viewPortTop - _largestHeight;  // Assume it can't stick out an inch off the bottom. Pretty safe.

					// If the top is 0 or less Just start at the beginning
					if (viewPortTopTest.Emus > 0)
					{
						// Ok - this provides a much better chance of a even division than a static divide into 500
						floatingBlockStartIndex = floatingBlockCount / 2;
						// The step starts at half the count rounded up and halves (rounding up)
						// each pass until it reaches 1. Example: 13 blocks start at index 6 with
						// step 7, then 4, 2, 1.
						int jumpAheadCount = (int)Math.Ceiling(floatingBlockCount / 2d);

						while (jumpAheadCount > 0)
						{
							FloatingBlockInfoBase blockInfo = _floatingBlocks[floatingBlockStartIndex];

							if (jumpAheadCount == 1)
							{
								// On the last step the index is moved back one if the current
								// block is at or below the test offset, so the scan begins no
								// later than the first block that may reach the viewport.
								if ( blockInfo.CachedOverallOffsetY >= viewPortTopTest )
									floatingBlockStartIndex--;
								
								if( floatingBlockStartIndex >= 0 )
									break;

								// Probably just bad on me being a dopey coder... If the block is equal or greater than the 
								// viewport top test... then we will just start at the beginning instead of counting from the
								// nonexistant item -1.
								floatingBlockStartIndex = 0;
								break;
							}

							jumpAheadCount = (int)Math.Ceiling(jumpAheadCount / 2d);

							if (blockInfo.CachedOverallOffsetY < viewPortTopTest)
							{
								floatingBlockStartIndex += jumpAheadCount;

								//Make sure we aren't going to move ahead too many... go for index-1 since 
								//we know this won't be it because it was less than the viewportTopTest...
								floatingBlockStartIndex = Math.Min(floatingBlockStartIndex, floatingBlockCount - 1);
							}
							else
							{
								floatingBlockStartIndex -= jumpAheadCount;
								// Clamped at 0 so the index never goes negative while stepping
								// back.
								floatingBlockStartIndex = Math.Max(floatingBlockStartIndex, 0);
							}
						}
					}

					#endregion //Use Binary Search to Get Index for Start of Search					
				}

				// It is possible that the node containing the content in the viewport is not one of the 
				// paragraphs or floating content. Otherwise if we disposed its ancestor (e.g. cell of table) 
				// we can be left with a stale pointer. Instead we need to enumerate all content within the 
				// viewport. So in the case of page layout they would need to enumerate the floating content 
				// AND iterate through each page's layout to return its paragraphs and floating content.
				// NOTE: that we iterate from top of viewport to bottom but we won't go into the nested content
				// of the blocks (one block = one toplevel item) so we aren't going to get into multi-column stuff,
				// etc where gaps could happen
				for (int i = 0; i < 2; i++)
				{
					// The floating block manager workflows were changed to add an inline collection off 
					// the root layout so the collection could be filled with inline blocks from the main 
					// flow (as well as blocks from the floating block info). This allows us to use 
					// this method in place of the snapshot view port.
					if (!plane.HasValue || plane.Value != LayoutPlane.Content)
					{
						#region Content Plane

						// Validation sorts the list and caches offsets; it already ran before the
						// start index was found above, so the order the scan uses is the order
						// the search used.
						this.ValidateBlockInfo();

						for (int index = floatingBlockStartIndex; index < floatingBlockCount; index++)
						{
							FloatingBlockInfoBase floatingInfo = _floatingBlocks[index];

							Extent offsetY = floatingInfo.OverallOffsetY;

							// Blocks are sorted by Y, so once one starts below the viewport bottom
							// no later block can be visible. An infinite viewport bottom disables
							// this cut-off.
							if (viewPortBottom != null && offsetY > viewPortBottom)
								// We can go ahead and break...
								break;

							if (plane != null && plane != floatingInfo.Plane)
								continue;

							if (i == 0)
							{
								if (floatingInfo.Plane != LayoutPlane.Background)
									continue;
							}
							else
							{
								if (floatingInfo.Plane != LayoutPlane.Foreground)
									continue;
							}

							Extent blockHeight = floatingInfo.Height;

							// Blocks narrower or shorter than one device pixel in logical units
							// are treated as invisible and skipped.
							if (blockHeight.LogicalPixels < Extent.LogicalToDevicePixelFactor)
								// Some blocks are setting their height to 0.0001 to force invalidation.
								continue;

							if (offsetY + blockHeight < viewPortTop)
								continue;
							
							Extent offsetX = floatingInfo.OverallOffsetX;
							if (viewPortRight != null && offsetX > viewPortRight)
								continue;

							Extent blockWidth = floatingInfo.Width;

							if (blockWidth.LogicalPixels < Extent.LogicalToDevicePixelFactor)
								// Some blocks are setting their width to 0.0001 to force invalidation.
								continue;

							if (offsetX + blockWidth < viewPortLeft) 
								continue;

							// We don't want anchors that are not loaded. Also, not sure why we
							// wouldn't have an anchor since we should only store floaters ones...
							if (floatingInfo.IsAnchorNodePending)
								continue;

							yield return floatingInfo.Block;
						}
						#endregion //Content Plane		
					}

					// Inline content is only enumerated once, on the first pass, and only when the
					// content plane is requested or no plane filter is given.
					if (i == 0 && inlineCollection != null)
					{
						if (plane == null || plane == LayoutPlane.Content)
						{
							// guard against the case where there are no inline items
							if (inlineCollection.Count > 0)
							{
								IEnumerable<LayoutNodeBase> inlinesInViewport = null;

								// Find the item that begins at the viewport top...
								if (viewport.Top > 0)
								{
									LayoutNodeBase inlineToStartAt = inlineCollection.GetItemContainingOffsetY(new Extent( viewport.Top, ExtentUnitType.DevicePixel ));
									inlinesInViewport = inlineCollection.GetItems(inlineToStartAt);
								}

								// If we didn't find anything at the top of the viewport then just enumerate all.
								if (inlinesInViewport == null)
									inlinesInViewport = inlineCollection;
								
								foreach(LayoutNodeBase node in inlinesInViewport)
								{
									ILayoutBlock inlineBlock = node as ILayoutBlock;

									if ( inlineBlock == null || inlineBlock.Plane != LayoutPlane.Content )
										continue;

									// we've already exceeded the vieport so we can return
									Extent offsetY = inlineBlock.OverallOffsetY;
									// Inline items are enumerated in flow order, so the first one
									// starting below the viewport ends the enumeration.
									if (viewPortBottom != null && offsetY > viewPortBottom)
										break;

									Extent blockHeight = inlineBlock.Height;

									if (blockHeight.LogicalPixels < Extent.LogicalToDevicePixelFactor)
										// Some blocks are setting their height to 0.0001 to force invalidation.
										continue;

									if (offsetY + blockHeight < viewPortTop)
										continue;

									Extent offsetX = inlineBlock.OverallOffsetX;
									if (viewPortRight != null && offsetX > viewPortRight)
										continue;

									Extent blockWidth = inlineBlock.Width;

									if (blockWidth.LogicalPixels < Extent.LogicalToDevicePixelFactor)
										// Some blocks are setting their width to 0.0001 to force invalidation.
										continue;

									if (offsetX + blockWidth < viewPortLeft)
										continue;

									yield return inlineBlock;
								}
							}
						}
					}
				}
			}

			#endregion //GetBlocksInViewPort	

			#region GetFloatingBlockInfosInViewPort

			/// <summary>
			/// Same viewport filter as GetBlocksInViewPort but over floating blocks only, in sorted
			/// order, with an optional plane filter and no inline content. Used to find floats
			/// intersecting a paragraph area.
			/// </summary>
			internal IEnumerable<FloatingBlockInfoBase> GetFloatingBlockInfosInViewPort(Rect viewport, LayoutPlane? plane = null)
			{
				Extent viewPortTop = new Extent(viewport.Top, ExtentUnitType.DevicePixel);
				Extent viewPortLeft = new Extent(viewport.Left, ExtentUnitType.DevicePixel);
				Extent? viewPortRight = double.IsPositiveInfinity(viewport.Right) ? null : (Extent?)new Extent(viewport.Right, ExtentUnitType.DevicePixel);
				Extent? viewPortBottom = double.IsPositiveInfinity(viewport.Bottom) ? null : (Extent?)new Extent(viewport.Bottom, ExtentUnitType.DevicePixel);

				// Validation happens before the search so the list is sorted and the cached
				// offsets used by the search are current.
				this.ValidateBlockInfo();
				
				int floatingBlockStartIndex = 0;
				int floatingBlockCount = _floatingBlocks.Count;

				if (_floatingBlocks.Count > 6)
				{
					#region Use Binary Search to Get Index for Start of Search
					
					Extent viewPortTopTest = viewPortTop - _largestHeight;  // Assume it can't stick out an inch off the bottom. Pretty safe.

					// If the top is 0 or less Just start at the beginning
					if (viewPortTopTest.Emus > 0)
					{
						floatingBlockStartIndex = floatingBlockCount / 2;  // Ok - this provides a much better chance of a even division than a static divide into 500
						int jumpAheadCount = (int)Math.Ceiling(floatingBlockCount / 2d);

						while (jumpAheadCount > 0)
						{
							FloatingBlockInfoBase blockInfo = _floatingBlocks[floatingBlockStartIndex];

							if (jumpAheadCount == 1)
							{
								if (blockInfo.CachedOverallOffsetY >= viewPortTopTest)
									floatingBlockStartIndex--;

								if (floatingBlockStartIndex >= 0)
									break;

								// Probably just bad on me being a dopey coder... If the block is equal or greater than the 
								// viewport top test... then we will just start at the beginning instead of counting from the
								// nonexistant item -1.
								floatingBlockStartIndex = 0;
								break;
							}

							jumpAheadCount = (int)Math.Ceiling(jumpAheadCount / 2d);

							if (blockInfo.CachedOverallOffsetY < viewPortTopTest)
							{
								floatingBlockStartIndex += jumpAheadCount;

								//Make sure we aren't going to move ahead too many... go for index-1 since 
								//we know this won't be it because it was less than the viewportTopTest...
								floatingBlockStartIndex = Math.Min(floatingBlockStartIndex, floatingBlockCount - 1);
							}
							else
							{
								floatingBlockStartIndex -= jumpAheadCount;
								floatingBlockStartIndex = Math.Max(floatingBlockStartIndex, 0);
							}
						}
					}

					#endregion //Use Binary Search to Get Index for Start of Search					
				}

				for (int index = floatingBlockStartIndex; index < floatingBlockCount; index++)
				{
					FloatingBlockInfoBase floatingInfo = _floatingBlocks[index];

					if (plane != null && plane != floatingInfo.Plane)
						continue;

					// The plane filter runs before the bottom cut-off here, so a skipped block of
					// another plane never ends the scan.
					Extent offsetY = floatingInfo.OverallOffsetY;
					if (viewPortBottom != null && offsetY > viewPortBottom)
						// We can go ahead and break...
						break;

					Extent blockHeight = floatingInfo.Height;

					if ( blockHeight.LogicalPixels < Extent.LogicalToDevicePixelFactor )
						// Some blocks are setting their height to 0.0001 to force invalidation.
						continue;

					if (offsetY + blockHeight < viewPortTop)
						continue;

					Extent offsetX = floatingInfo.OverallOffsetX;
					if (viewPortRight != null && offsetX > viewPortRight)
						continue;

					Extent blockWidth = floatingInfo.Width;

					if (blockWidth.LogicalPixels < Extent.LogicalToDevicePixelFactor)
						continue;   // Some blocks are setting their width to 0.0001 to force invalidation.

					if (offsetX + blockWidth < viewPortLeft)
						continue;

					yield return floatingInfo;
				}
			}

			#endregion //GetFloatingBlockInfosInViewPort

			#region InvalidateBlockInfo

			/// <summary>
			/// Only marks the cached sizes and sort order stale; they are recomputed lazily on the
			/// next read of OverallWidth or a viewport query.
			/// </summary>
			internal void InvalidateBlockInfo()
			{
				_isBlockInfoValid = false;
			}

			#endregion //InvalidateBlockInfo	
    
			#region RemoveFloatingLayoutInfo

			internal void RemoveFloatingLayoutInfo(FloatingBlockInfoBase floatingInfo)
			{
				_floatingBlocks.Remove(floatingInfo);
				this.InvalidateBlockInfo();
			}

			#endregion //RemoveFloatingLayoutInfo	
    
			#endregion //Internal Methods	
    
			#region Private Methods

			#region ValidateBlockInfo

			/// <summary>
			/// Recomputes the tallest block height, the right-most edge and the lowest bottom of
			/// all loaded floats, caches each block's overall offsets, then sorts by those cached
			/// offsets. Offsets must be cached before the sort because the comparer reads only the
			/// cached values.
			/// </summary>
			private void ValidateBlockInfo()
			{
				if (_isBlockInfoValid)
					return;

				_overallWidth = new Extent();
				_largestHeight = new Extent();
				_bottomOfLowestFloatingContent = new Extent();

				for (int i = 0, count = _floatingBlocks.Count; i < count; i++)
				{
					FloatingBlockInfoBase fbi = _floatingBlocks[i];

					// Floats with a pending anchor add nothing to the extents and keep stale
					// cached offsets, which still take part in the sort.
					if (fbi.IsAnchorNodePending)
						continue;

					fbi.CacheOverallOffsets();

					Extent height = fbi.Block.Height;

					if (height > _largestHeight)
						_largestHeight = height;

					Extent bottom = height + fbi.OverallOffsetY;

					if (bottom > _bottomOfLowestFloatingContent)
						_bottomOfLowestFloatingContent = bottom;

					Extent right = fbi.OverallOffsetX + fbi.Width;

					if (right > _overallWidth)
						_overallWidth = right;
				}

				if (_floatingBlocks.Count > 1)
					_floatingBlocks.Sort(LayoutBlockComparer.Instance);

				_isBlockInfoValid = true;
			}

			#endregion //ValidateBlockInfo	
    
			#endregion //Private Methods	
    
			#endregion //Methods

			#region LayoutBlockComparer Class

			private class LayoutBlockComparer : IComparer<FloatingBlockInfoBase>
			{
				public static LayoutBlockComparer Instance = new LayoutBlockComparer();

				public LayoutBlockComparer()
				{
				}

				/// <summary>
				/// Orders by cached Y, then cached X, then the document offset of the first block
				/// node. Entries with no block, or no first block node, sort after those that have
				/// one.
				/// </summary>
				public int Compare(FloatingBlockInfoBase x, FloatingBlockInfoBase y)
				{
					if ((object)x == (object)y)
						return 0;

					ILayoutBlock blockX = x != null ? x.Block : null;
					ILayoutBlock blockY = y != null ? y.Block : null;

					if (blockX == null)
						return blockY != null ? 1 : 0;

					if (blockY == null)
						return -1;

					Extent offsetYOfX = x.CachedOverallOffsetY;
					Extent offsetYOfY = y.CachedOverallOffsetY;

					if (offsetYOfX != offsetYOfY)
						return offsetYOfX.CompareTo(offsetYOfY);

					Extent offsetXOfX = x.CachedOverallOffsetX;
					Extent offsetXOfY = y.CachedOverallOffsetX;

					if (offsetXOfX != offsetXOfY)
						return offsetXOfX.CompareTo(offsetXOfY);

					BlockLayoutNode firstNodeOfX = blockX.FirstBlockNode;
					BlockLayoutNode firstNodeOfY = blockY.FirstBlockNode;

					if (firstNodeOfX == null)
						return firstNodeOfY != null ? 1 : 0;

					if (firstNodeOfY == null)
						return -1;

					int documentOffsetOfX = firstNodeOfX.DocumentNode.GetDocumentOffset();
					int documentOffsetOfY = firstNodeOfY.DocumentNode.GetDocumentOffset();

					return documentOffsetOfX.CompareTo(documentOffsetOfY);
				}
			}

			#endregion //LayoutBlockComparer Class
		}

		#endregion //FloatingBlockManager Class

		#region Constants

		/// <summary>
		/// Upper bound on content items in one group.
		/// </summary>
		internal static int MaxContentItemsPerGroup = 200;

		#endregion //Constants

		#region Enum: RelativeContentPosition

		internal enum RelativeContentPosition
		{
			Previous,
			Current,
			Next
		}

		#endregion //Enum: RelativeContentPosition

		#region CaretContext

		/// <summary>
		/// Identifies the location of the content being processed.
		/// </summary>
		internal enum CaretContext : int
		{
			/// <summary>
			/// The document offset being processed is not within a selection
			/// </summary>
			NoSelection,

			/// <summary>
			/// The document offset being processed is the start of a line within a selection.
			/// </summary>
			StartOfLine,

			/// <summary>
			/// The document offset being processed is within a selection at the start position of the range.
			/// </summary>
			StartOfSelection,

			/// <summary>
			/// The document offset being processed is within a selection at the end position of the range.
			/// </summary>
			EndOfSelection,

			/// <summary>
			/// The document offset being processed is the end of a line within a selection.
			/// </summary>
			EndOfLine,
		}

		#endregion //CaretContext
    
		#region Member Variables

		private IRichTextMetricsProvider _metricsProvider;
		private IRichTextEditor _editor;
		private RichTextDocument _document;
		private DocumentRootNode _documentRoot;
		private RootLayoutNode _root;
		private double _layoutHeightAdjustment;
		private double _layoutWidth;
		private double _layoutHeight;

		/// <summary>
		/// Document offset of the caret; changing it moves caret-enter and caret-leave
		/// notifications between paragraphs.
		/// </summary>
		private int _currentCaretDocumentOffset;
		private ParagraphLayoutNode _paragraphWithCaret;

		private LayoutManagerProcessStatus _status;
        private LayoutNodeBase.PendingOperationManager _pendingOperations;
        private LayoutNodeBase.TimeKeeper _contentChangedTimekeeper;

		private Dictionary<NodeBase, LayoutNodeBase> _nodeMap = new Dictionary<NodeBase, LayoutNodeBase>();

		private Dictionary<BlockLayoutNode, ExtraBlockLayoutInfoBase> _extraBlockLayoutInfoMap = new Dictionary<BlockLayoutNode, ExtraBlockLayoutInfoBase>();
		private List<Rect> _disposedParagraphAreas = new List<Rect>();

		private RichTextStringTable _stringTable;

		private bool _verifyingFloatingIntersections;

		#endregion //Member Variables

		#region Constructor

		protected LayoutManagerBase(IRichTextMetricsProvider metricsProvider, RichTextDocument document, IRichTextEditor editor = null)
		{
			_metricsProvider = metricsProvider;
			_editor = editor;
			_document = document;
			_document.PropertyChanged += new PropertyChangedEventHandler(OnDocument_PropertyChanged);

			_document.OnLayoutManagerInstantiated(this);

            _pendingOperations = new LayoutNodeBase.PendingOperationManager(this);
			this.VerifyRootNode();
		}

		#endregion //Constructor

		#region Properties

		#region Internal Properties

		#region BottomOfLowestFloatingContent

		internal abstract Extent BottomOfLowestFloatingContent
		{
			get;
		}

		#endregion //BottomOfLowestFloatingContent	

		#region CurrentCaretDocumentOffset

		/// <summary>
		/// Setting a new offset looks up the paragraph holding it and, only when that paragraph
		/// differs, calls OnCaretLeave on the old one before OnCaretEnter on the new one. Offsets
		/// that cannot be mapped give a null paragraph, so only a leave is raised.
		/// </summary>
		internal int CurrentCaretDocumentOffset
		{
			get { return _currentCaretDocumentOffset; }
			set
			{
				if (value != _currentCaretDocumentOffset)
				{
					_currentCaretDocumentOffset = value;

					ParagraphLayoutNode paragraphWithCaret = this.GetParagraphAtDocumentOffset(value);

					if (paragraphWithCaret != _paragraphWithCaret)
					{
						if (_paragraphWithCaret != null)
							_paragraphWithCaret.OnCaretLeave();

						_paragraphWithCaret = paragraphWithCaret;

						if (_paragraphWithCaret != null)
							_paragraphWithCaret.OnCaretEnter();
					}
				}
			}
		}

		#endregion //CurrentCaretDocumentOffset	
    
		#region Document

		internal RichTextDocument Document
		{
			get { return _document; }
		}

		#endregion //Document	

		#region Editor

		internal IRichTextEditor Editor
		{
			get { return _editor; }
		}

		#endregion //Editor

		#region HasFloatingBlocks

		internal abstract bool HasFloatingBlocks
		{
			get;
		}

		#endregion //HasFloatingBlocks

		#region IsPageLayout

		internal abstract bool IsPageLayout
		{
			get;
		}

		#endregion //IsPageLayout

		#region OverallWidthOfFloatingContent

		internal abstract Extent OverallWidthOfFloatingContent
		{
			get;
		}

		#endregion //OverallWidthOfFloatingContent	

		#region Status

		internal LayoutManagerProcessStatus Status
		{
			get
			{
				return _status;
			}
			set
			{
				if (_status != value)
				{
					_status = value;

					this.RaisePropertyChangedEvent("Status");

					// Completing layout toggles the tiny height adjustment so listeners see
					// LayoutHeight change, clears the shared table border merge map, and drops the
					// string table once it holds over 100 entries; it is rebuilt lazily on next
					// use.
					if( _status == LayoutManagerProcessStatus.Complete )
                    {
						this.ToggleLayoutHeightAdjustment();

						TableLayoutNode.BorderMergeMap.Clear();

						// do a little housekeeping here
						if (_stringTable != null && _stringTable.Count > 100)
							_stringTable = null;
					}
				}
			}
		}

		#endregion //Status
    
		#endregion //Internal Properties	

		#region Public Properties

		#region LayoutHeight

		public double LayoutHeight
		{
			// Includes the toggled 0.0001 adjustment, so this value differs slightly from the
			// validated height on alternate completions.
			get { return _layoutHeight + _layoutHeightAdjustment; }
		}

		#endregion //LayoutHeight	
    
		#region LayoutWidth

		public double LayoutWidth
		{
			get { return _layoutWidth; }
		}

		#endregion //LayoutWidth	
    
		#endregion //Public Properties

		#region Private Properties

		#region MetricsProvider

		internal IRichTextMetricsProvider MetricsProvider
		{
			get { return _metricsProvider; }
		}

		#endregion //MetricsProvider

		#region NodeMap

		internal Dictionary<NodeBase, LayoutNodeBase> NodeMap
		{
			get { return _nodeMap; }
		}

		#endregion //NodeMap

		#region Root

		internal RootLayoutNode Root
		{
			get { return _root; }
			private set
			{
				if (value != _root)
				{
					RootLayoutNode oldRoot = _root;
					_root = value;

					this.OnRootNodeChanged(_root, oldRoot);
				}
			}
		}

		#endregion //Root	

		#region StringTable

		internal RichTextStringTable StringTable
		{
			get 
			{
				if (_stringTable == null)
					_stringTable = new RichTextStringTable(_metricsProvider);

				return _stringTable;
			}
		}

		#endregion //StringTable

		#endregion //Private Properties
    
		#endregion //Properties

		#region Methods

		#region Internal Methods

		#region AddFloatingLayoutInfo

		internal abstract void AddFloatingLayoutInfo(FloatingBlockInfoBase floatingInfo);

		#endregion //AddFloatingLayoutInfo	
    
		#region CanMapOffsets

		/// <summary>
		/// Mapping needs a root and a structure whose building has at least started and finished;
		/// while the structure is being built or not yet started, every mapping call returns its
		/// fallback value.
		/// </summary>
		internal bool CanMapOffsets()
		{
			if (_root == null)
			{
				Utilities.LogDebuggerError("Can't map offsets without a root node", 40);
				return false;
			}

			if (_status == LayoutManagerProcessStatus.BuildingStructure || _status == LayoutManagerProcessStatus.BuildingStructureNotStarted)
				return false;

			return true;
		}

		#endregion //CanMapOffsets	

		#region ClearCachedTimeKeepers

		internal void ClearCachedTimeKeepers()
		{
			_contentChangedTimekeeper = null;
		}

		#endregion //ClearCachedTimeKeepers	
    
		#region Dispose

		internal void Dispose()
		{
			if (_document != null)
			{
				_document.OnLayoutManagerDisposed(this);
			}

			this.Root = null;

			_document.PropertyChanged -= new PropertyChangedEventHandler(OnDocument_PropertyChanged);
		}

		#endregion //Dispose	

		#region EnsureStatusIsComplete

		internal void EnsureStatusIsComplete()
		{
            // Ensure that the queue's have been processed...
            this._pendingOperations.ProcessQueues();

			// Once the queues have been processed we will see if the root is set 
			// to process...
            if (_root != null)
            {
                // OK - we know the queues are processed but there may still be load jobs
                // waiting on the root so we need to tell it to process them all NOW.
                _root.FlushPendingOperations();
            }
		}

		#endregion //EnsureStatusIsComplete	

		#region GetBlocksInViewPort

		internal abstract IEnumerable<ILayoutBlock> GetBlocksInViewPort(Rect viewport, LayoutPlane? plane = null);

		#endregion //GetBlocksInViewPort

		#region GetCaretLayoutFromDocumentOffset

		internal CaretLayoutInfo? GetCaretLayoutFromDocumentOffset(int documentOffset, CharacterSettings settingsOverride = null, CaretContext context = CaretContext.NoSelection)
		{
			// When mapping is not yet possible a trailing paragraph is ensured and the structure
			// is loaded if building has not started. If there is still no root the result is null;
			// otherwise mapping proceeds even though CanMapOffsets failed.
			if (!this.CanMapOffsets())
			{
				// Otherwise the reapplication of the XML after the edit made to fix the issue
				// was not having a caret position calculated for it.
				//
				_document.EnsureTrailingParagraph();

				if (this.Status == LayoutManagerProcessStatus.BuildingStructureNotStarted)
					this.ValidateStructure();

				// I had a customer send me an unknown file to test on that was hanging in this
				// method. Then when he tried a mobile viewer it had no problem. Looks like the
				// root may be disposed and was causing the infinite loop.
				if (_root == null)
					return null;
			}

			CaretLayoutInfo? result = _root.GetCaretLayoutFromDocumentOffset(documentOffset, settingsOverride, context);

			if (result != null)
				return result;

			return null;
		}

		#endregion //GetCaretLayoutFromDocumentOffset	

		#region GetDocumentOffsetFromLayoutPoint

		internal int? GetDocumentOffsetFromLayoutPoint(Point layoutPoint, bool includeListNumbers = false, bool includeParagraphMarks = false)
		{
			if (!this.CanMapOffsets())
				return null;

			int? offset = _root.GetDocumentOffsetFromLayoutPoint(layoutPoint, includeListNumbers, includeParagraphMarks);

			if (offset == null)
				return null;

			// Negative offsets from the root are clamped to 0.
			return Math.Max(offset.Value, 0);
		}

		#endregion //GetDocumentOffsetFromLayoutPoint	

		#region GetFloatingBlockInfosInViewPort

		internal abstract IEnumerable<FloatingBlockInfoBase> GetFloatingBlockInfosInViewPort(Rect viewport, LayoutPlane? plane = null);

		#endregion //GetFloatingBlockInfosInViewPort
    
		#region GetIsDocumentOffsetWithinAWord

		internal bool GetIsDocumentOffsetWithinAWord(int documentOffset)
		{
			if (!this.CanMapOffsets())
				return false;

			ParagraphLayoutNode paragraphNode = _root.GetParagraphNodeAtDocumentOffset(documentOffset);

			if (paragraphNode == null)
				return false;

			ParagraphNode paragraph = paragraphNode.DocumentNode as ParagraphNode;

			if (paragraph == null)
				return false;

			int startOffset = paragraph.GetDocumentOffset();
			int prefixCount = paragraph.PrefixOffsetCount;
			int postfixCount = paragraph.PostfixOffsetCount;
			int aggregateCount = paragraph.AggregateOffsetCount;

			// If its between the prefix and the start...
			if (documentOffset <= (startOffset + prefixCount))
				return false;

			// Or between the text and postfix...
			if (documentOffset >= (startOffset + aggregateCount - postfixCount))
				return false;

			// Get the character on either side of the offset...
			string c1 = _document.GetTextInSpan(new DocumentSpan(documentOffset, 1), null);
			// The offset is inside a word only when both the character at it and the one before it
			// are word characters.
			string c2 = _document.GetTextInSpan(new DocumentSpan(documentOffset - 1, 1), null);

			if (string.IsNullOrEmpty(c1) || string.IsNullOrEmpty(c2))
				return false;

			// Return false if either are word delimiters...
			return Utilities.IsWordCharacter(c1[0]) && Utilities.IsWordCharacter(c2[0]);
		}

		#endregion //GetIsDocumentOffsetWithinAWord

		#region GetLayoutNode

		internal T GetLayoutNode<T>(NodeBase docNode) where T : LayoutNodeBase
		{
			LayoutNodeBase item = null;

			if (_nodeMap != null)
				_nodeMap.TryGetValue(docNode, out item);

			return item as T;
		}

		#endregion //GetLayoutNode	
    
		#region GetParagraphAtDocumentOffset

		internal ParagraphLayoutNode GetParagraphAtDocumentOffset(int documentOffset)
		{
			if (!this.CanMapOffsets())
				return null;

			return _root.GetParagraphNodeAtDocumentOffset(documentOffset);
		}

		#endregion //GetParagraphAtDocumentOffset	
    
		#region GetRangeOfContentAtDocumentOffset

		internal Range GetRangeOfContentAtDocumentOffset(int documentOffset, RelativeContentPosition relativeContentPosition)
		{
			ParagraphLayoutNode paragraphNode = this.GetParagraphAtDocumentOffset(documentOffset);

			// Without a paragraph the range is one character wide, capped at the last offset of
			// the root's document node; with no root it is empty at the offset.
			if (paragraphNode == null)
				return new Range(_document, documentOffset, Math.Min(documentOffset + 1, _root != null ? _root.DocumentNode.AggregateOffsetCount - 1 : documentOffset));

			return paragraphNode.GetRangeOfContentAtDocumentOffset(documentOffset, relativeContentPosition);
		}

		#endregion //GetRangeOfContentAtDocumentOffset	
    
		#region HitTest

		internal RichTextHitTestResult[] HitTest(Point layoutPoint, bool includeAllOverlappingHits = true)
		{
			if (!this.CanMapOffsets())
				return null;

			return _root.HitTest(layoutPoint, includeAllOverlappingHits);
		}

		#endregion //HitTest	
    
		#region InvalidateLayout

		internal void InvalidateLayout()
		{
			this.ToggleLayoutHeightAdjustment();
		}

		#endregion //InvalidateLayout	
    
		#region InvalidateStructure

		internal void InvalidateStructure()
		{
			// Resetting the validated height to 0 raises LayoutHeight, which signals that layout
			// must be redone from the top.
			this.SetLayoutValidatedThroughHeight(0);
		}

		#endregion //InvalidateStructure	
    
		#region NavigateLeftRightFromDocumentOffset

		internal int NavigateLeftRightFromDocumentOffset(int documentOffset, bool right, RichDocumentRangeContentType navigationType, bool includeListNumbers = false, bool includeParagraphMarks = false)
		{
			if (!this.CanMapOffsets())
				return documentOffset;

			ParagraphLayoutNode paragraph = this.GetParagraphAtDocumentOffset(documentOffset);

			ParagraphLayoutNode newParagraph = paragraph;

			// An offset between paragraphs falls back to the paragraph at the next offset.
			if (newParagraph == null)
				newParagraph = this.GetParagraphAtDocumentOffset(documentOffset + 1);

			if (newParagraph == null)
			{
				newParagraph = paragraph;

				// With no paragraph at all the offset moves one step, clamped to 0 on the left and
				// to the document end on the right; the paragraph mark offset is counted only when
				// includeParagraphMarks is set.
				if (newParagraph == null)
					return right
						? Math.Min(documentOffset + 1, (_root != null ? _root.DocumentNode.AggregateOffsetCount - (includeParagraphMarks ? 0 : 1) : 0))
						: Math.Max(documentOffset - 1, 0);
			}			
			
			return newParagraph.NavigateLeftRightFromDocumentOffset(documentOffset, right, navigationType, includeListNumbers, includeParagraphMarks);
		}

		#endregion //NavigateLeftRightFromDocumentOffset
    
		#region NavigateUpDownFromDocumentOffset

		internal int NavigateUpDownFromDocumentOffset(int documentOffset, bool up, RichDocumentUpDownNavigationType navigationType, double preferredXOffset, bool includeListNumbers = false, bool includeParagraphMarks = false, double startOffsetY = -1)
		{
			if (!this.CanMapOffsets())
				return documentOffset;

			// We don't want to see first if there is a paragraph at the offset - rather
			// we want to make sure we process it so we know we want to process it the way 
			// the paragraph we find is supposed to be processed. For example, when navigating
			// up, say we have a second paragraph in a cell and its on its own page overflow.
			// The first paragraph would be the last on the first page and it has no content.
			// If you hit up there, we'll look for a paragraph at that document index and find
			// the first paragraph. The first para would then look to see where to go from its
			// last line and essentially stay put.
			//
			int documentOffsetForParagraphResolution = documentOffset;

			// however if we're going up and include para is included we know those shouldn't
			// be returned so we'll decrement the offset used to resove the paragraph so that
			// we will find the one with the dm
			if (documentOffsetForParagraphResolution > 0 && includeParagraphMarks && up)
			{
				// if we're equal to the last document index then we'll need to start with
				// the new last dm
				if (documentOffsetForParagraphResolution >= _document.AggregateOffsetCount)
					documentOffsetForParagraphResolution--;
			}


			ParagraphLayoutNode paragraph = this.GetParagraphAtDocumentOffset(documentOffsetForParagraphResolution);

			// Without a paragraph the caret moves one offset, clamped to 0 and to the last
			// document offset.
			if( paragraph == null )
				return up ?
					Math.Max(documentOffset - 1, 0) :
					Math.Min(documentOffset + 1, this.Document.AggregateOffsetCount-1);


			return paragraph.NavigateUpDownFromDocumentOffset(documentOffset, up, navigationType, preferredXOffset, includeListNumbers, includeParagraphMarks, startOffsetY);
		}

        #endregion //NavigateUpDownFromDocumentOffset

        #region OnFloatingLocationChanged

        internal void OnFloatingLocationChanged(FloatingBlockInfoBase finfo)
        {
            this.RelayoutAffectedBlocks(finfo, 0, false);
        }

        #endregion // OnFloatingLocationChanged	
    
        #region OnNodeContentChanged

		internal void OnNodeContentChanged(LayoutNodeBase node, object changeInfo)
		{
            LayoutNodeBase.ContentChangedController controller = new LayoutNodeBase.ContentChangedController(node, changeInfo);

            if (_contentChangedTimekeeper == null)
                _contentChangedTimekeeper = LayoutNodeBase.TimeKeeper.Perpetual;

            // The timekeeper is shared across calls; once it times out, or when Process does not
            // finish, the controller is queued for later.
            if (!_contentChangedTimekeeper.IsTimedOut && controller.Process(_contentChangedTimekeeper))
            {
                // The only way we get here is if we finalize the controller... if we don't which happens
                // when the node has a deferred subtree then we need to queue it up... Generally we'll want
                // to re-specify the node as the subject because its already been removed/added to the collection
                // so when we go to process the controller we'll want to process the node getting changed not its
                // parent which now has a new child...
                return;
            }

            this.QueueContentChangedController(controller);
		}

		#endregion //OnNodeContentChanged

		#region OnNodeRemoved

		internal void OnNodeRemoved(LayoutNodeBase node)
		{
			// Drops the map entries so later lookups do not return the removed layout node.
			NodeBase docNode = node.DocumentNode;

			if (docNode != null)
				this.NodeMap.Remove(docNode);

			BlockLayoutNode block = node as BlockLayoutNode;

			if (block != null)
				_extraBlockLayoutInfoMap.Remove(block);

		}

		#endregion //OnNodeRemoved

		#region OnParagraphLayoutComplete

		internal void OnParagraphLayoutComplete(ParagraphLayoutNode pnode)
		{
			// Paragraphs outside the content plane live inside floating content: they never carry
			// overlap info, and finishing their layout means the containing float may have changed
			// size, so the nearest float up the parent chain is laid out again.
			if (pnode.Plane != LayoutPlane.Content)
			{
				pnode.OverlapsFloatingContent = false;
				_extraBlockLayoutInfoMap.Remove(pnode);

				// If the block is removed then we'll need to force a regeneration of the parent's block info
				FloatingBlockInfoBase parentFloatingInfo = pnode.FloatingBlockInfo;

				if (parentFloatingInfo == null)
				{
					// Sometimes we can get a disposed paragraph from a disposed cell here. For example, if we 
					// split the paragraph at the end of a nested cell's paragraph, we can end up throwing an
					// exception savying that the anchor rect is null (when we iterate through the parent layout).
					for (ILayoutBlock block = pnode.ParentBlock; block != null && parentFloatingInfo == null; block = block.ParentBlock)
						parentFloatingInfo = block.FloatingBlockInfo;
				}

				if (parentFloatingInfo != null)
					this.OnFloatingLocationChanged(parentFloatingInfo);

				return;
			}

			// Only top-level paragraphs of the root track overlap with floats.
			if (pnode.ParentLayoutNode.NodeType != LayoutNodeType.Root)
				return;

			if (!pnode.OverlapsFloatingContent)
				_extraBlockLayoutInfoMap.Remove(pnode);
			else
			{
				ExtraBlockLayoutInfoBase extraInfo = this.CreateExtraLayoutInfo(pnode);

				if (extraInfo == null)
				{
					pnode.OverlapsFloatingContent = false;
					_extraBlockLayoutInfoMap.Remove(pnode);
				}
				else
					_extraBlockLayoutInfoMap[pnode] = extraInfo;
			}

			// Guards against re-entry: laying out a sibling below calls back into this method,
			// which would otherwise recurse down the whole document.
			if (_verifyingFloatingIntersections)
				return;

			_verifyingFloatingIntersections = true;

			try
			{

				// Following paragraphs are laid out again while their float intersection changes;
				// the walk stops at the first one whose intersection is unchanged, is not loaded,
				// or has no position yet.
				ParagraphLayoutNode siblingParagraph = pnode.GetSiblingParagraph(true, false);

				// This is a bit too purist in terms of behavior.... Since we just processed a new paragraph
				// if we were to track layout controllers we should also have one queued for this paragraph
				// already so we shouldn't waste time processing that again either. This is a minor bug thoug
				// since we'll eventually hit this paragraph again. It just wastes a little time at most.
				while (siblingParagraph != null)
				{
					// If we haven't already loaded it then we'll leave it to be loaded later. If we forced it
					// to be loaded we would iterate the spans in it and this can have a dramatic impact on performance
					// of loading a large doc as we pile up floating content since we need to know where the last floating
					// item is before we know what will overlap. In almost all cases we know that the first line of any
					// of the following paragraphs will immediately be at or after the bottom of the last one we process
					// and we will process those anyways at their normal loading time WITH time constraints so if the 
					// paragraph does need to be moved more than a line or two they will I believe be moved at that time.
					//
					if (!siblingParagraph.IsSubTreeLoaded)
						return;

					// TFS119467 - on construction of a new rtd, we could end up with paragraphs in the root
					// that haven't been assigned an offset yet so we should just stop processing if we get into
					// that situation
					if (siblingParagraph.OverallRect == null)
						return;

					if (!this.HasFloatingIntersectionChanged(siblingParagraph))
						break;

					object changeInfo = null;
					siblingParagraph.ProcessLayout(ref changeInfo, LayoutNodeBase.TimeKeeper.Perpetual, siblingParagraph.ConstraintX, siblingParagraph.ConstraintY);

					siblingParagraph = siblingParagraph.GetSiblingParagraph(true, false);
				}
			}
			finally
			{
				_verifyingFloatingIntersections = false;
			}
		}

		#endregion //OnParagraphLayoutComplete	
    
		#region OnParagraphDisposing

		internal void OnParagraphDisposing(ParagraphLayoutNode pnode)
		{
			// Records the area of disposed top-level content paragraphs so
			// ProcessRootParagraphRemovals can relayout the floats that overlapped them. The width
			// covers at least the constraint width, from x = 0.
			if (pnode.Plane != LayoutPlane.Content || pnode.ParentLayoutNode.NodeType != LayoutNodeType.Root)
				return;

			Rect rect = new Rect(0, pnode.OverallOffsetY.LogicalPixels, Extent.Max(pnode.ConstraintX, pnode.Width).LogicalPixels, pnode.Height.LogicalPixels);
			_disposedParagraphAreas.Add(rect);
		}

		#endregion //OnParagraphDisposing	

		#region PerformLayoutAsync

		internal void PerformLayoutAsync()
		{
		}

		#endregion //PerformLayoutAsync	
    
		#region ProcessRootParagraphRemovals

		internal void ProcessRootParagraphRemovals()
		{
			if (_disposedParagraphAreas.Count == 0)
				return;

			// The dictionary removes duplicates so a float touching several removed areas is laid
			// out only once.
			Dictionary<FloatingBlockInfoBase, FloatingBlockInfoBase> affectedBlocks = new Dictionary<FloatingBlockInfoBase, FloatingBlockInfoBase>();
			
			foreach (Rect r in _disposedParagraphAreas)
			{
				foreach (FloatingBlockInfoBase info in this.GetFloatingBlockInfosInViewPort(r))
					affectedBlocks[info] = info;
			}
			
			// Cleared before relayout so areas added during relayout are kept for the next call.
			_disposedParagraphAreas.Clear();

			foreach (FloatingBlockInfoBase info in affectedBlocks.Keys)
				this.RelayoutAffectedBlocks(info, 0, true);
		}

		#endregion //ProcessRootParagraphRemovals	
    
        #region QueueContentChangedController

        internal void QueueContentChangedController(LayoutNodeBase.ContentChangedController controller)
        {
            _pendingOperations.QueueContentChangedController(controller);
        }

        #endregion //QueueContentChangedController	
    
		#region QueueLayoutController

		internal void QueueLayoutController(LayoutNodeBase.LayoutController controller)
		{
            _pendingOperations.QueueLayoutController(controller);
		}

		#endregion //QueueLayoutController

        #region QueueSettingsRefreshController

        internal void QueueSettingsRefreshController(LayoutNodeBase.SettingsRefreshController controller)
        {
            _pendingOperations.QueueSettingsRefreshController(controller);
        }

        #endregion //QueueSettingsRefreshController	
    
		#region QueueSubTreeLoader

		internal void QueueSubTreeLoader(LayoutNodeBase.SubTreeLoader loader)
		{
            _pendingOperations.QueueSubTreeLoader(loader);
		}

		#endregion //QueueSubTreeLoader	
    
		#region RemoveFloatingLayoutInfo

		internal abstract void RemoveFloatingLayoutInfo(FloatingBlockInfoBase floatingInfo);

		#endregion //RemoveFloatingLayoutInfo	
    
		#region SetLayoutWidth

		internal void SetLayoutWidth(double value)
		{
			if (_layoutWidth != value)
			{
				_layoutWidth = value;
				this.RaisePropertyChangedEvent("LayoutWidth");
			}
		}

		#endregion //SetLayoutWidth	
    
		#region SetLayoutValidatedThroughHeight

		internal void SetLayoutValidatedThroughHeight(double value)
		{
			if (_layoutHeight != value)
			{
				_layoutHeight = value;
				this.RaisePropertyChangedEvent("LayoutHeight");
			}
		}

		#endregion //SetLayoutValidatedThroughHeight	
    
		#region ValidateStructure

		internal void ValidateStructure()
		{
			// Ensure that there is a trailing paragraph for any invalid content...
			_document.EnsureTrailingParagraph();

			if (_root != null )
			{
                // Loads the subtree for at most 80 ms.
                _root.LoadSubTree(TimeSpan.FromMilliseconds(80), true, false);
			}
		}

		#endregion //ValidateStructure	
    
		#endregion //Internal Methods

		#region Protected Methods

		#region InvalidateBlockInfo

		protected abstract void InvalidateBlockInfo();

		#endregion //InvalidateBlockInfo

		/// <summary>
		/// The old root is disposed and the node map cleared before pending work is retargeted, and
		/// status is reset so mapping stays disabled until the new structure is built.
		/// </summary>
		protected virtual void OnRootNodeChanged(RootLayoutNode newRoot, RootLayoutNode oldRoot)
		{
			if (oldRoot != null)
				oldRoot.DisposeNodeAndDescendants();

			_nodeMap.Clear();

            _pendingOperations.OnRootNodeChanged(newRoot);

			this.Status = LayoutManagerProcessStatus.BuildingStructureNotStarted;
		}


		#endregion //Protected Methods

		#region Private Methods

		#region CreateExtraLayoutInfo

		private ExtraBlockLayoutInfoBase CreateExtraLayoutInfo(BlockLayoutNode block)
		{
			Rect? maybeOverallRect = block.OverallRect;
			if (maybeOverallRect == null)
				return null;

			Rect overallRect = maybeOverallRect.Value;
			// The rect is widened to start at x = 0 and span at least the constraint width, so
			// floats to the left of the block's own content still count. Example: X 20, width 300,
			// constraint 400 gives width 400 at x 0.
			overallRect.Width = Math.Max(overallRect.Width + overallRect.X, block.ConstraintX.LogicalPixels);
			overallRect.X = 0;

			if (block is ParagraphLayoutNode)
			{
				List<Rect> intersections = null;

				foreach (FloatingBlockInfoBase fbi in this.GetFloatingBlockInfosInViewPort(overallRect))
				{
					Rect? maybeOverallFBIRect = fbi.OverallRect;
					if (maybeOverallFBIRect == null)
						continue;

					Rect tempRect = overallRect;
					tempRect.Intersect(maybeOverallFBIRect.Value);

					if (tempRect.IsEmpty)
						continue;

					if (intersections == null)
						intersections = new List<Rect>();

					// Intersections are stored relative to the paragraph's top so they stay valid
					// when the paragraph only moves vertically.
					tempRect.Y = tempRect.Y - maybeOverallRect.Value.Y;

					intersections.Add(tempRect);
				}

				if (intersections == null)
					return null;

				return new ExtraParagraphLayoutInfo(intersections.ToArray());
			}

			return null;
		}

		#endregion //CreateExtraLayoutInfo	
    
		#region HasFloatingIntersectionChanged

		/// <summary>
		/// Builds fresh intersection info, compares it to the stored info and updates the map only
		/// when it differs; returns whether it differed. Two null infos count as unchanged.
		/// </summary>
		private bool HasFloatingIntersectionChanged(BlockLayoutNode block)
		{
			ExtraBlockLayoutInfoBase previous;
			ExtraBlockLayoutInfoBase newInstance = this.CreateExtraLayoutInfo(block);
			_extraBlockLayoutInfoMap.TryGetValue(block, out previous);

			bool verify = false;

			if (newInstance != previous)
			{
				if (newInstance != null && previous != null)
					verify = !newInstance.IsEquivalent(previous);
				else
					verify = true;
			}

			if (verify)
			{
				if (newInstance != null)
					_extraBlockLayoutInfoMap[block] = newInstance;
				else if (previous != null)
					_extraBlockLayoutInfoMap.Remove(block);
			}

			return verify;
		}

		#endregion //HasFloatingIntersectionChanged	
    
		#region OnDocument_PropertyChanged

		void OnDocument_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "RootNode")
				this.VerifyRootNode();
		}

		#endregion //OnDocument_PropertyChanged

		#region RelayoutAffectedBlocks

		private void RelayoutAffectedBlocks(FloatingBlockInfoBase finfo, int passCount, bool force)
		{
			// The previous rect is read before CacheOverallOffsets replaces it, so a move can be
			// detected.
			Rect? previousOverallRect = finfo.PreviousOverallRect;
			finfo.CacheOverallOffsets();
			Rect? newOverallRect = finfo.OverallRect;

			if (newOverallRect == null)
				return;

			if (!force)
			{
				// Without force nothing is done when the float's rect has not changed.
				if (previousOverallRect == newOverallRect)
					return;
			}

			// The anchor node is the paragraph that has the shape in it
			// which is the first one in flow we would need to relayout if
			// we don't force it to be empty or we gave it an empty anchor
			BlockLayoutNode anchorNode = finfo.AnchorNode;

			if (anchorNode == null)
				return;

			Rect? anchorNodeRect = anchorNode.OverallRect;

			if (anchorNodeRect == null)
				return;

			// Start at the anchorNode and we don't want to
			// go beyond the shapes bounds rect in flow because 
			// not everything in their flow will be affected by 
			// moving the shape. E.g. if the shape had no width
			// then it would only impact anything in the same cell / area 
			// as the shape's anchor node.
			BlockLayoutNode firstNodeToLayout = anchorNode;

			// When the anchor is not above the float's new top, earlier siblings may overlap it,
			// so the start walks back until a block ends above both the new and the previous float
			// top.
			if (anchorNodeRect.Value.Y >= newOverallRect.Value.Y)
			{
				// If the anchor node's top isn't before the new floating rect's top then
				// we may need some content that we're going to relayout to nest outside the 
				// node that has the floating content because it may have nested content that 
				// doesn't overlap the floating content but some piece of the last ancester or 
				// one of its descendants in flow might overlap the float -- semi confusing,
				// just think if you have content in a table inside another cell and its all on
				// one line and the nested content is still less than the width of the cell - the
				// top of the cell may be well above the floating content so we'd need to stop
				// relayout at a previous position potentially, etc... 
				//
				BlockLayoutNode current = firstNodeToLayout.GetSiblingBlock(false, true);

				while (current != null)
				{
					Rect? currentRect = current.OverallRect;

					if (currentRect != null)
					{
						// We only need to care about the items ending on or before the shape since 
						// any that end on or after the shape could already be impacted by the shape
						// and still need to be relayed out
						if (currentRect.Value.Bottom < newOverallRect.Value.Top &&
							(previousOverallRect == null || currentRect.Value.Bottom < previousOverallRect.Value.Top)
							)
						{
							break;
						}

						firstNodeToLayout = current;
					}

					current = current.GetSiblingBlock(false, true);
				}
			}

			// Relayout everything ending the content that would only be impacted by this floating information
			for (BlockLayoutNode current = firstNodeToLayout; current != null; current = current.GetSiblingBlock(true, true))
			{
				if (!current.ProcessesLayout)
					continue;

                // We need to process anything that has loaded subtree - otherwise we'll eventually process
                // it at the time we go to show it (the floating content will need its entire structure).
                //
                if (!current.IsSubTreeLoaded)
                    continue;

				bool processCurrent = this.HasFloatingIntersectionChanged(current);

				// We may have already loaded the node and calculated the extra 
				// floats even if we haven't updated the overall offset yet
				if (passCount == 0 && !processCurrent && current.OverallOffsetY.LogicalPixels == newOverallRect.Value.Top)
					processCurrent = true;

				if (processCurrent)
				{
					object changeInfo = null;
					current.ProcessLayout(ref changeInfo, LayoutNodeBase.TimeKeeper.Perpetual, current.ConstraintX, current.ConstraintY);
				}
				else
				{
					Rect? currentRect = current.OverallRect;

					if (currentRect != null)
					{
						// As soon as we get to a paragraph with a top greater than the bottom of
						// the floating rect we can stop relayout.
						if (currentRect.Value.Top > newOverallRect.Value.Bottom)
							break;
					}
				}
			}
		}

		#endregion //RelayoutAffectedBlocks	
    
		#region ToggleLayoutHeightAdjustment

		/// <summary>
		/// Flips the adjustment between 0 and 0.0001 so LayoutHeight always reports a change, and
		/// marks float info stale.
		/// </summary>
		private void ToggleLayoutHeightAdjustment()
		{
			// Changing the adjustment down below cause our root bounds to be recalculated 
			// and that always resulted in a false false distinction between the size of the
			// root which would cause it to screw up the cache and invalidate things as
			// though the size had changed.
			if (_layoutHeightAdjustment == 0)
				_layoutHeightAdjustment = .0001;
			else
				_layoutHeightAdjustment = 0;

            this.InvalidateBlockInfo();

			this.RaisePropertyChangedEvent("LayoutHeight");
		}

		#endregion //ToggleLayoutHeightAdjustment
    
		#region VerifyRootNode

		private void VerifyRootNode()
		{
			// Moves the property listener from the old document root to the current one.
			PropertyChangeListenerList.ManageListenerHelper<DocumentRootNode>(ref _documentRoot, _document.RootNode, this, false);

			if (_documentRoot == null)
			{
				this.Root = null;
				return;
			}

            DocumentBodyNode body = _documentRoot.Body;

            if (body == null)
            {
                this.Root = null;
                return;
            }

			// A new layout root is built only when the body node differs from the one the current
			// root was built on.
			if (_root == null || _root.BodyNode != body)
				this.Root = new RootLayoutNode(this, body);
		}

		#endregion //VerifyRootNode	
    
		#endregion //Private Methods

		#region ITypedPropertyChangeListener<object,string> Members

		void ITypedPropertyChangeListener<object, string>.OnPropertyValueChanged(object dataItem, string property, object extraInfo)
		{
			if (property == "Body")
				this.VerifyRootNode();
		}

		#endregion

		#endregion //Methods
	}
}
