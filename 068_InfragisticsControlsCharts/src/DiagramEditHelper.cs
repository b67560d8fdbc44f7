/*
 * Wraps a drag on the diagram in an undo transaction: each BeginDrag overload stores a drag
 * controller and opens a transaction, and EndDrag drops the controller and commits or rolls back
 * that transaction. IsDragging and IsDrawingConnection read the stored controller, so they are
 * true only between the two calls.
 */
using Infragistics.Controls.Charts.DraggingControllers;
using Infragistics.Undo;
using System.Windows;
using System.Windows.Controls;
namespace Infragistics.Controls.Charts
{
	internal class DiagramEditHelper
	{
		private DragControllerBase _dragController;
		private XamDiagram _diagram;

		// Represents a transaction for undo/redo.
		private UndoTransaction _transaction;

		#region Constructor and Init

		internal DiagramEditHelper(XamDiagram diagram)
		{
			_diagram = diagram;
		}

		#endregion // Constructor and Init

		#region Move

		internal bool BeginDrag(Control presenter, Point startDragLocation, bool copy, bool calledFromPeerMove, double deltaX, double deltaY)
		{
			_dragController = new DragController(_diagram, presenter, startDragLocation);

			_transaction = _diagram.StartUndoTransaction(XamDiagram.GetString("MoveAction"), XamDiagram.GetString("MoveActionLongDescription"));

			// If the controller will not start, EndDrag(true) rolls back the transaction opened
			// just above.
			if (!_dragController.BeginDrag(copy))
			{
				this.EndDrag(true);
			}

			return true;
		}

		internal bool BeginDrag(bool copy, DragControllerBase dragController)
		{
			_dragController = dragController;

			// Same flow as the first overload, but the caller builds the controller and the
			// transaction gets a resize label.
			_transaction = _diagram.StartUndoTransaction(XamDiagram.GetString("ResizeAction"), XamDiagram.GetString("ResizeActionLongDescription"));

			if (!_dragController.BeginDrag(copy))
			{
				this.EndDrag(true);
			}

			return true;
		}

		internal bool EndDrag(bool cancel)
		{
			_dragController = null;
			_diagram.IsDragging = false;

			// The IsClosed check lets a repeated EndDrag pass without touching the transaction
			// again.
			if (_transaction != null && !_transaction.IsClosed)
			{
				if (cancel)
				{
					_transaction.Rollback();
				}
				else
				{
					_transaction.Commit();
				}
			}

			if (_diagram.SelectedItems.Count > 0)
			{
				_diagram.ShowOptionsPaneButton();
			}

			return true;
		}

		#endregion // Move

		internal bool IsDrawingConnection
		{
			get { return _dragController is ConnectionDrawingController; }
		}

		internal bool IsDragging
		{
			get { return _dragController != null; }
		}
	}
}
