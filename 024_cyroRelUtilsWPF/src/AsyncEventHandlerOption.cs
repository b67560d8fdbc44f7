/*
 * Two choices: run async event handlers one after another or in parallel.
 */
namespace cyroRel.Utils.WPF
{
    public enum AsyncEventHandlerOption
    {
        RunSequential,
        RunParallel
    }
}
