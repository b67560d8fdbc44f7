/*
 * Generic queue: a synchronous Enqueue, and a cancellable DequeueAsync that awaits the next item.
 */
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Web.Hooks.Common.Abstractions
{
    public interface IQueueProvider<T>
    {
        void Enqueue(T data);

        Task<T> DequeueAsync(CancellationToken cancellationToken);
    }
}
