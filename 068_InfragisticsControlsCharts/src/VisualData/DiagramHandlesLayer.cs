/*
 * Collects handle snapshots in a list, along with a resize rectangle.
 */
using System.Collections.Generic;

namespace Infragistics.Controls.Charts.VisualData
{
	/// <summary>
	/// Contains the Handles on the Diagram
	/// </summary>
	public class DiagramHandlesLayer
	{
		#region Private Members

		private List<DiagramHandleVisualData> _handles;

		#endregion // Private Members

		#region Constructor
		public DiagramHandlesLayer()
		{
			_handles = new List<DiagramHandleVisualData>();
		} 
		#endregion // Constructor

		#region Properties 

		public List<DiagramHandleVisualData> Handles
		{
			get { return _handles; }
			// Add appends to whatever list the setter last stored, so after the list is set to
			// null, Add throws.
			set { _handles = value; }
		}

		public RectangleVisualData ResizeRectangle { get; set; }

		#endregion // Properties

		#region Public Methods

		public void Add(DiagramHandleVisualData handle)
		{
			_handles.Add(handle);
		}
		#endregion // Public Methods
	}
}
