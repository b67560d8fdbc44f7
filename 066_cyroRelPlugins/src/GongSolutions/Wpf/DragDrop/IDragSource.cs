/*
 * Contract for an object that begins a drag from the supplied drag information.
 */
namespace GongSolutions.Wpf.DragDrop
{
    public interface IDragSource
    {
        void StartDrag(DragInfo dragInfo);
    }
}
