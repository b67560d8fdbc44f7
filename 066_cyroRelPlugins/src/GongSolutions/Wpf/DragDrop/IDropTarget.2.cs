namespace GongSolutions.Wpf.DragDrop
{
	/// <summary>
	/// Drop-target contract: DragOver runs while hovering and Drop on release.
	/// </summary>
	public interface IDropTarget
	{
		void DragOver(DropInfo dropInfo);

		void Drop(DropInfo dropInfo);
	}
}
