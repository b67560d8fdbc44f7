/*
 * Declares an error-tracking contract and a single-value cache. The cache's GetOrLoad takes an
 * asynchronous loader, alongside Get, Set and Flush.
 */
using System;
using System.Threading.Tasks;

namespace cyroRel.Forms
{
    public interface IErrorTracker
    {
        ErrorCollectorTracker ErrorTracker { get; }
        bool IsValid { set; }
    }

    public interface ISimpleCache<T> where T: class
    {
        Task<T> GetOrLoad(Func<Task<T>> loader);
        T Get();
        void Set(T visuals);
        void Flush();
    }
}
