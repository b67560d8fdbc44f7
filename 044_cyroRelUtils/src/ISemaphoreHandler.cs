using System;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Utils
{
    /// <summary>
    /// A named semaphore with a changeable number of slots; Enter returns a scope that releases on dispose.
    /// </summary>
    public interface ISemaphoreHandler : IDisposable
    {
        string Name { get; }

        int Count { get; }

        bool IsDisposed { get; }

        void UpdateCount(int newCount = 1);

        SemaphoreScope Enter(CancellationToken cancellationToken = default);

        Task<SemaphoreScope> EnterAsync(CancellationToken cancellationToken = default);
    }

    public interface ISemaphoreHandlerFactory
    {
        ISemaphoreHandler Create(string semaphoreName);
    }
}
