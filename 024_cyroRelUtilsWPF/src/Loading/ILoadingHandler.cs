/*
 * Enter takes a message and a cancel flag and returns a LoadingHandlerScope.
 */
namespace cyroRel.Utils.WPF.Loading
{
    public interface ILoadingHandler
    {
        LoadingHandlerScope Enter(string message, bool allowCancel = false);
    }
}
