/*
 * Tells what kind of data a drag carries: nothing, a file, or Outlook content.
 */
namespace cyroRel.Forms
{
    public enum DragDropFileType
    {
        None = 0,
        File = 1,
        Outlook = 2,
    }
}
