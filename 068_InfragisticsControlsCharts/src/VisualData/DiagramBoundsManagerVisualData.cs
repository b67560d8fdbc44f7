/*
 * Snapshot types for a bounds manager: value lists for each side and lists of index records for
 * each side. Each index record pairs a diagram item's exported visual data with its top, left,
 * right and bottom indexes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace Infragistics.Controls.Charts.VisualData
{
	public class DiagramBoundsManagerVisualData
	{
		/// <summary>
		/// These are untyped lists; the element type is whatever the filling code stores.
		/// </summary>
		public ArrayList TopValues { get; set; }

		public ArrayList LeftValues { get; set; }

		public ArrayList BottomValues { get; set; }

		public ArrayList RightValues { get; set; }

		public DiagramBoundsIndexesListVisualData TopIndexes { get; set; }

		public DiagramBoundsIndexesListVisualData LeftIndexes { get; set; }

		public DiagramBoundsIndexesListVisualData BottomIndexes { get; set; }

		public DiagramBoundsIndexesListVisualData RightIndexes { get; set; }
	}

	public class DiagramBoundsIndexesListVisualData : List<DiagramBoundsIndexesVisualData>
	{
		#region constructor
		internal DiagramBoundsIndexesListVisualData(List<BoundIndexes> indexes)
		{
			// Keeps the input order; a null list throws NullReferenceException.
			foreach (var i in indexes)
				this.Add(new DiagramBoundsIndexesVisualData(i));
		}
		#endregion // constructor
	}

	public class DiagramBoundsIndexesVisualData
	{
		#region constructor
        internal DiagramBoundsIndexesVisualData(BoundIndexes boundIndexes)
		{
            // ExportViewShapes is called once, here, so a null DiagramItem throws during
            // construction.
            this.DiagramItem = boundIndexes.DiagramItem.ExportViewShapes();
            this.Top = boundIndexes.Top;
            this.Left = boundIndexes.Left;
            this.Right = boundIndexes.Right;
            this.Bottom = boundIndexes.Bottom;
		}
		#endregion // constructor

        public DiagramItemVisualData DiagramItem { get; set; }
		public int Top { get; set; }
		public int Left { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
	}
}
