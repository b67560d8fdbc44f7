/*
 * Three choices for where an async event handler's action runs.
 */
namespace cyroRel.Utils.WPF
{
    public enum AsyncEventHandlerActionOption
    {
        SameThread,
        RunInBackground,
        RunInUIThread
    }
}
