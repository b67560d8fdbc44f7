/*
 * Holds the connection point presenter snapshots of one layer in a list that the constructor
 * creates empty.
 */
using System.Collections.Generic;

namespace Infragistics.Controls.Charts.VisualData
{
	public class DiagramConnectionPointsLayerVisualData
	{
		private List<DiagramConnectionPointPresenterVisualData> _connectionPointPresenters;

		public DiagramConnectionPointsLayerVisualData()
		{
			_connectionPointPresenters = new List<DiagramConnectionPointPresenterVisualData>();
		}

		public List<DiagramConnectionPointPresenterVisualData> ConnectionPointPresenters
		{
			get { return _connectionPointPresenters; }
			// The setter replaces the list outright and accepts null.
			set { _connectionPointPresenters = value; }
		}
	}
}
