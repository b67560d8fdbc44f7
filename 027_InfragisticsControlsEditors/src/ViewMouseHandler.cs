/*
 * Routes mouse input on a rich document view to that view's selection manager, caret, cursor
 * helper and scroll manager. The constructor rejects a null view or a view with no editor. A left
 * press is hit-tested first. Control-click on a character sets the selection to the clicked
 * offset. Any other press goes to the caret and then to the selection manager. Wheel events become
 * a pixel distance from a nested helper that ranks the wheel step sizes it has seen so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Documents;
using Infragistics.Documents.RichText;
using Infragistics.Controls.Editors.Primitives;
using System.Windows;

namespace Infragistics.Controls.Editors
{
	/// <summary>
	/// An object that handles surfacing user mouse activity.
	/// </summary>
	internal class ViewMouseHandler
	{
		#region Class Definitions

		private class MouseWheelHelper
		{
			#region Member Variables

			private int? _mouseWheelDeltaMinimum;
			private int? _mouseWheelDeltaMaximum;
			private List<Int32> _mouseWheelDeltasSeen;

			#endregion Member Variables

			#region Constructor

			internal MouseWheelHelper()
			{
				_mouseWheelDeltasSeen = new List<int>();
			}
			#endregion Constructor

			#region Methods

			/// <summary>
			/// Turns a wheel delta into pixels by its rank among the distinct absolute deltas seen
			/// so far, at 20 pixels per rank. For example, after 120 and then 240, a delta of 120
			/// gives 20 and 240 gives 40; if 60 arrives later it takes rank one, and 120 then gives
			/// 40. The sign is dropped, so 120 and -120 share a rank.
			/// </summary>
			internal int GetPixelsToScrollForDelta(int delta)
			{
				delta = Math.Abs(delta);
				
				if (!this._mouseWheelDeltasSeen.Contains(delta))
				{
					this._mouseWheelDeltasSeen.Add(delta);
					// The list is kept sorted so that IndexOf reflects size order rather than the
					// order the sizes arrived in.
					this._mouseWheelDeltasSeen.Sort();
				}

				if (!this._mouseWheelDeltaMinimum.HasValue)
					this._mouseWheelDeltaMinimum = this._mouseWheelDeltaMaximum = delta;
				else
				{
					if (delta < this._mouseWheelDeltaMinimum)
						this._mouseWheelDeltaMinimum = delta;
					if (delta > this._mouseWheelDeltaMaximum)
						this._mouseWheelDeltaMaximum = delta;
				}
				return (this._mouseWheelDeltasSeen.IndexOf(delta) + 1) * 20;
			}

			#endregion Methods
		}

		#endregion Class Definitions

		#region Member Variables

		private Point _mouseDownPointInTextAreaCoordinates;
		// tracks mouse wheel delta sizes
		private MouseWheelHelper _mouseWheelHelper;

		#endregion Member Variables

		#region Constructor

		internal ViewMouseHandler(RichDocumentView documentView)
		{
			CoreUtilities.ValidateNotNull(documentView, "documentView");
			CoreUtilities.ValidateNotNull(documentView.RichTextEditor, "documentView.RichTextEditor");
			this.DocumentView = documentView;
			this.RichTextEditor = documentView.RichTextEditor;

			this._mouseWheelHelper = new MouseWheelHelper();
		}

		#endregion Constructor

		#region Properties

		private RichDocumentView DocumentView
		{
			get;
			set;
		}

		private XamRichTextEditor RichTextEditor
		{
			get;
			set;
		}

		#endregion Properties

		#region Methods

		internal void OnMouseDoubleClick(MouseButtonEventArgs e)
		{
			this.DocumentView.SelectionManager.OnMouseDoubleClick(e);
		}

		internal void OnMouseEnter(MouseEventArgs e)
		{
		}

		internal void OnMouseLeave(MouseEventArgs e)
		{
			// Hides the cursor template once the pointer leaves the view.
			this.DocumentView.CursorHelper.HideTemplate();
		}

		internal void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			RichDocumentView documentView = this.DocumentView;
			ViewSelectionManager selectionManager = documentView.SelectionManager;
			Selection selection = selectionManager.Selection;

			RichDocumentViewTextArea textArea = documentView.Presenter.TextArea;
			// Kept in a field; the hit test and the Control-click offset lookup both use this same
			// text-area point.
			this._mouseDownPointInTextAreaCoordinates = e.GetPosition(textArea);
			
			bool isSelectionProcessed = false;

			RichTextHitTestInfo hitTestInfo = new RichTextHitTestInfo(documentView.LayoutManager);
			hitTestInfo.Update(documentView.LayoutPointFromTextAreaPoint(this._mouseDownPointInTextAreaCoordinates),
				this._mouseDownPointInTextAreaCoordinates, true);

			// ctrl + click navigates to the clicked offset
			if ( PresentationUtilities.IsModifierPressed( ModifierKeys.Control ) )
			{
				switch( hitTestInfo.HitTestArea )
				{
					case RichTextHitTestResultArea.LeftMargin:
					case RichTextHitTestResultArea.BottomMargin:
					case RichTextHitTestResultArea.EndOfLine:
					case RichTextHitTestResultArea.TopMargin:
					case RichTextHitTestResultArea.BeforeLine:
					case RichTextHitTestResultArea.OutOfBounds:
						// do nothing since it is not a character offset
						break;
					
					default:
						int? navigatedOffset = documentView.DocumentOffsetFromTextAreaPoint( this._mouseDownPointInTextAreaCoordinates, false, true );
						if ( navigatedOffset != null  )
						{
							selection.EstablishSelectionForNavigatedOffset( 
								navigatedOffset.Value,
								navigatedOffset.Value < selection.SelectionStartReferenceOffset ,
								null );

							// Skips the normal caret and selection handling below; if no offset
							// was found, the click falls through to that normal path instead.
							isSelectionProcessed = true;
						}
						break;
				}
			}
				
			if ( !isSelectionProcessed )
			{
					// Clicks outside the text, or above or below it, leave the caret where it is;
					// a left-margin or end-of-line click still moves it.
					switch( hitTestInfo.HitTestArea )
					{
						// the caret is not processed if we clicked above or below
						// the text area extents
						case RichTextHitTestResultArea.BottomMargin:
						case RichTextHitTestResultArea.OutOfBounds:
						case RichTextHitTestResultArea.TopMargin:
							break;
						default:
							documentView.Caret.ProcessMouseLeftButtonDownInView(documentView, e);
							break;
					}

					// The selection manager gets the press even when the caret ignored it.
					selectionManager.OnMouseLeftButtonDown(e);
			}

			// Marked handled on every path, including Control-clicks on margins that change
			// nothing.
			e.Handled = true;
		}

		internal void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			this.DocumentView.SelectionManager.OnMouseLeftButtonUp(e);
		}

		internal void OnMouseMove(MouseEventArgs e)
		{
			this.DocumentView.SelectionManager.OnMouseMove(e);
		}

		internal void OnMouseRightButtonDown(MouseButtonEventArgs e)
		{
			this.DocumentView.SelectionManager.OnMouseRightButtonDown(e);
		}

		internal void OnMouseRightButtonUp(MouseButtonEventArgs e)
		{
			this.DocumentView.SelectionManager.OnMouseRightButtonUp(e);
		}

		internal void OnMouseWheel(MouseWheelEventArgs e)
		{
			int pixelsToScrollBy = this._mouseWheelHelper.GetPixelsToScrollForDelta(e.Delta);

			// A negative delta scrolls down; a zero or positive delta scrolls up by the ranked
			// amount.
			if (e.Delta < 0)
				this.DocumentView.ScrollManager.ScrollDown(pixelsToScrollBy);
			else
				this.DocumentView.ScrollManager.ScrollUp(pixelsToScrollBy);
		}

		#endregion Methods
	}
}
