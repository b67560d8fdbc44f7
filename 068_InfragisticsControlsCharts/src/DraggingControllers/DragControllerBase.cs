using System.Linq;
using System.Windows.Input;

using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Charts.Primitives;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace Infragistics.Controls.Charts.DraggingControllers
{
	/// <summary>
	/// Drag Controller base class
	/// </summary>
    internal abstract class DragControllerBase
    {
        #region Member Variables

        protected bool _dragStarted;
        protected bool _areEventsWired;
        protected FrameworkElement _rootElement;
        protected Point _startDragLocation;
        protected XamDiagram _diagram;
        protected bool _shouldCopy;

        #endregion // Member Variables

        #region Constructors

		/// <summary>
		/// Initializes new <see cref="DragControllerBase"/> object without an element to drag.
		/// </summary>
		protected DragControllerBase()
		{
		}

		/// <summary>
		/// Initializes new <see cref="DragControllerBase"/> object.
		/// </summary>
		/// <param name="rootElement">Host for the element which should be dragged</param>
		/// <param name="element">The element to drag</param>
		/// <param name="startDragLocation">The cursor position when dragging started</param>
        public DragControllerBase(FrameworkElement rootElement, Control element, Point startDragLocation)
        {
            _rootElement = rootElement;           
            // The root element must be the XamDiagram. The start point is converted into its
            // coordinates.
            _diagram = (XamDiagram)rootElement;

            Point dragLocation = element.TransformToVisual(_rootElement).Transform(startDragLocation);
            _startDragLocation = dragLocation;
        }

        #endregion // Constructors

        #region Event wiring

        #region WireMouseEvents

        protected virtual void WireMouseEvents()
        {
            _areEventsWired = true;
            _rootElement.LostMouseCapture += OnLostMouseCapture;
            _rootElement.MouseMove += OnMouseMove;
            _rootElement.MouseLeftButtonUp += OnMouseLeftButtonUp;
            _rootElement.KeyDown += OnKeyDown;
        }

        #endregion // WireMouseEvents

        #region OnLostMouseCapture

        /// <summary>
        /// Handles the LostMouseCapture event of the host element
        /// </summary>
        protected virtual void OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            // Losing capture (for example focus moving away) completes the drag instead of
            // cancelling it.
            UnwireMouseEvents();
            EndDrag(false);
            e.Handled = true;
        }

        #endregion // OnLostMouseCapture

        #region OnMouseLeftButtonUp

        /// <summary>
        /// Handles the MouseLeftButtonUp event of host element
        /// </summary>
		protected virtual void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Events are unwired before releasing capture. Releasing raises LostMouseCapture, and
            // without this EndDrag would run twice.
            UnwireMouseEvents();
            _rootElement.ReleaseMouseCapture();
            EndDrag(false);
            e.Handled = true;
        }

        #endregion // OnMouseLeftButtonUp

        #region OnKeyDown

        /// <summary>
        /// Handles the KeyDown event of the host element
        /// </summary>
		protected virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                CancelDrag();
                e.Handled = true;
            }
        }

        #endregion // OnKeyDown

        #region CancelDrag

        /// <summary>
        /// Also reached from Escape and from a failed add. The same unwire-before-release order
        /// makes EndDrag run only once, with cancel set.
        /// </summary>
        protected void CancelDrag()
        {
            UnwireMouseEvents();
            _rootElement.ReleaseMouseCapture();
            EndDrag(true);
            Mouse.OverrideCursor = null;
        }

        #endregion // CancelDrag

        #region UnwireMouseEvents

        /// <summary>
        /// Unwires mouse events from hosting element
        /// </summary>
        protected virtual void UnwireMouseEvents()
        {
            _areEventsWired = false;
            _rootElement.LostMouseCapture -= OnLostMouseCapture;
            _rootElement.MouseMove -= OnMouseMove;
            _rootElement.MouseLeftButtonUp -= OnMouseLeftButtonUp;
            _rootElement.KeyDown -= OnKeyDown;
            _rootElement.ClearValue(FrameworkElement.CursorProperty);
        }
        #endregion // UnwireMouseEvents
        #endregion // Event wiring

        #region Methods


        #region BeginDrag

        internal bool BeginDrag(bool copy)
        {
            return BeginDrag(copy, false);                
        }
        /// <summary>
        /// Prepares controller for dragging operation
        /// </summary>
        protected virtual bool BeginDrag(bool copy, bool calledFromPeer)
        {
            // A peer call only sets state, with no capture or wiring.
            _shouldCopy = copy;
            _dragStarted = true;
            if (calledFromPeer) return true;

            WireMouseEvents();
            bool testValue = _rootElement.CaptureMouse();

            // The drag starts only if the mouse capture was granted.
            if (!(testValue && _areEventsWired)) return false;
            
            return testValue;
        }
        #endregion // BeginDrag

        #region EndDrag

        /// <summary>
        /// Performs post dragging tasks
        /// </summary>
        /// <param name="cancel">Indicates whether the operation</param>
        protected virtual bool EndDrag(bool cancel)
        {
            return _diagram.EditHelper.EndDrag(cancel);
        }

		/// <summary>
		/// <see cref="DragControllerBase.OnMouseMove"/>
		/// </summary>
        protected abstract void OnMouseMove(object sender, MouseEventArgs e); 
        #endregion // EndDrag
        #endregion // Methods
    }
}
