using System;
using System.Threading;

namespace cyroRel.Utils
{
    /// <summary>
    /// The UI dispatcher behind DispatcherHelper (WpfDispatcher in cyroRel.Utils.WPF).
    /// </summary>
    public interface IDispatcher
    {
        bool CheckAccess();

        void Invoke(Action callback);

        TResult Invoke<TResult>(Func<TResult> callback);

        object Dispatcher { get; }

        Thread Thread { get; }
    }
}
