/*
 * A command action whose execution is asynchronous and returns a typed result.
 */
using System.Threading.Tasks;

namespace cyroRel.API.PurgeRequest
{
  public interface ISharedCommandAction<T>
  {
    Task<T> ExecuteAsync();
    bool ShouldBeVisible();
    bool CanExecute();
  }
}
