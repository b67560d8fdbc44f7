/*
 * Holds the named parts of the diagram control's template and rebuilds the drawing layers each
 * time a template with a MainGrid is applied; the diagram's command handlers reach the options
 * pane parts through this object. On re-templating, the previous drawing panel's content moves
 * into the new one and the visual host is reused inside a fresh hidden canvas. Arrange requests
 * are coalesced by a flag that ScheduleArrange sets and ArrangeCompleted clears.
 */
using Infragistics.Controls.Charts.Primitives;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using System.Linq;

namespace Infragistics.Controls.Charts
{
	internal class XamDiagramView
	{
		#region Members

		private bool _scheduled;
		#endregion //Members

		#region Constructor

		public XamDiagramView(XamDiagram control)
		{
			Control = control;
		}
		#endregion // Constructor

		#region Properties

		protected internal DrawingVisualHost VisualHost { get; set; }

		protected internal Panel DrawingPanel { get; set; }

		protected internal Grid MainGrid { get; set; }

		protected internal Rectangle DragRectangle { get; set; }

		protected internal Rectangle SelectionRectangle { get; set; }

		protected internal Path PreviewPath { get; set; }

		protected internal Canvas HandlesLayer { get; set; }

		protected internal Button OptionsPaneButton { get; set; }

		protected internal DiagramOptionsPane OptionsPane { get; set; }

		protected internal Popup OptionsPanePopup { get; set; }

		protected internal Canvas ConnectionPointsLayer { get; set; }

		protected XamDiagram Control { get; set; }


		#endregion // Properties

		#region Methods

		public bool Ready()
		{
			// True once a template supplied both MainGrid and DrawingPanel; the other parts may
			// still be null.
			return MainGrid != null && DrawingPanel != null;
		}

		protected internal virtual void OnTemplateProvided(Func<string, DependencyObject> getTemplateChild)
		{
			Panel previousMainGrid = this.MainGrid;

			MainGrid = getTemplateChild("MainGrid") as Grid;

			if (MainGrid != null)
			{
				DrawingPanel = getTemplateChild("DrawingPanel") as Panel;

				if (previousMainGrid != null)
				{
					// The old panel is found by type in the old grid. Each child is removed before
					// it is added to the new panel, because an element can have only one parent.
					DrawingPanel drawingPanel = previousMainGrid.Children.OfType<DrawingPanel>().FirstOrDefault();

					while (drawingPanel != null && drawingPanel.Children.Count > 0)
					{
						UIElement uiLement = drawingPanel.Children[0];

						drawingPanel.Children.RemoveAt(0);

						DrawingPanel.Children.Add(uiLement);
					}

					if (this.Control.HelperPanel != null)
					{
						this.Control.HelperPanel.Children.Clear();
						previousMainGrid.Children.Remove(this.Control.HelperPanel);
					}
				}
				if (this.VisualHost == null)
				{
					this.VisualHost = new DrawingVisualHost();
				}
				else
				{
					// A reused host still sits in the previous hidden canvas, so that canvas is
					// emptied before the host joins a new one.
					Panel parent = VisualHost.Parent as Panel;
					if (parent != null)
					{
						parent.Children.Clear(); // to remove a stale instance of 'VisualHost'
					}
				}

				// The canvas is fully transparent and inserted at index 0, behind every other
				// child of the grid.
				Canvas hostCanvas = new Canvas() { Opacity=0};
				hostCanvas.Children.Add(this.VisualHost);
				this.MainGrid.Children.Insert(0, hostCanvas);
			}

			// These lookups run even without a MainGrid; any part the template lacks becomes null.
			DragRectangle = getTemplateChild("DragRectangle") as Rectangle;
			SelectionRectangle = getTemplateChild("SelectionRectangle") as Rectangle;
			PreviewPath = getTemplateChild("PreviewPath") as Path;
			HandlesLayer = getTemplateChild("HandlesLayer") as Canvas;
			ConnectionPointsLayer = getTemplateChild("ConnectionPointsLayer") as Canvas;
			OptionsPaneButton = getTemplateChild("OptionsPaneButton") as Button;
			OptionsPane = getTemplateChild("DiagramOptionsPane") as DiagramOptionsPane;
			OptionsPanePopup = getTemplateChild("OptionsPanePopup") as Popup;
		}

		public void ScheduleArrange()
		{
			// Repeated requests before ArrangeCompleted lead to a single InvalidateArrange.
			if (!_scheduled)
			{
				_scheduled = true;

				Control.InvalidateArrange();
			}
		}

		internal void ArrangeCompleted()
		{
			_scheduled = false;
		}

		#endregion // Methods

	}
}
