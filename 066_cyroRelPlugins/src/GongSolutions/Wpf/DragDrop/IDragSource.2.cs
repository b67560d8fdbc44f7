namespace GongSolutions.Wpf.DragDrop
{
	/// <summary>
	/// Drag-source contract, called when a drag starts.
	/// </summary>
	public interface IDragSource
	{
		void StartDrag(DragInfo dragInfo);
	}
}
