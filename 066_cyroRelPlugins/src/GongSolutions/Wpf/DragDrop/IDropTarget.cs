/*
 * Contract for an object that reacts while items are dragged over it and when they are dropped.
 */
namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropTarget
    {
        void DragOver(DropInfo dropInfo);
        void Drop(DropInfo dropInfo);
    }
}
