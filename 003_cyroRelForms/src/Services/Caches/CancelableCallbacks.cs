/*
 * Defines callbacks with zero, one or two arguments, each paired with its own
 * CancellationTokenSource, along with collections of them built on LockingList. Adding a callback
 * hands its token source back to the caller, who cancels it to stop that callback from running.
 * Cancelled entries stay in the collection but are skipped. The Invoke methods run over a snapshot
 * of the list, and the InvokeAndClear variants then empty it.
 */
using System;
using System.Threading;

namespace cyroRel.Forms.Services.Caches
{
    public class CancelableCallbackBase
    {
        public CancellationToken Token { get; protected set; }

        /// <summary>
        /// The source is created here and passed out so that the creator can cancel; the object
        /// keeps only its token.
        /// </summary>
        public CancelableCallbackBase(out CancellationTokenSource s)
        {
            s = new CancellationTokenSource();
            Token = s.Token;
        }
    }

    public class CancelableCallback : CancelableCallbackBase
    {
        public Action Callback { get; private set; }

        public CancelableCallback(out CancellationTokenSource s, Action callback = null) : base(out s)
        {
            Callback = callback;
        }
        
        /// <summary>
        /// Returns false only when cancelled; a null callback still counts as invoked and returns
        /// true.
        /// </summary>
        public bool TryInvoke()
        {
            if(Token.IsCancellationRequested)
                return false;
            Callback?.Invoke();
            return true;
        }
    }

    public class CancelableCallbackCollection : LockingList<CancelableCallback>
    {
        public CancelableCallbackCollection() { }

        /// <summary>
        /// Runs over a snapshot, then clears the whole list, so a callback added while the snapshot
        /// is running is removed without being invoked.
        /// </summary>
        public void InvokeAndClear()
        {
            foreach (var item in ReadOnlyList)
            {
                item.TryInvoke();
            }
            Clear();
        }
        public void Invoke()
        {
            foreach (var item in ReadOnlyList)
            {
                item.TryInvoke();
            }
        }


        /// <summary>
        /// Returns the new entry's token source; cancelling it is how the caller skips this
        /// callback, since Remove needs the wrapper object, which is not returned.
        /// </summary>
        public CancellationTokenSource Add(Action callback)
        {
            Add(new CancelableCallback(out var token, callback));
            return token;
        }
    }

    /// <summary>
    /// Same pattern as CancelableCallback, with one argument passed through to the callback.
    /// </summary>
    public class CancelableCallback<T> : CancelableCallbackBase
    {
        public Action<T> Callback { get; private set; }


        public CancelableCallback(out CancellationTokenSource s, Action<T> callback = null) : base(out s)
        {
            Callback = callback;
        }
        public bool TryInvoke(T t)
        {
            if (!Token.IsCancellationRequested)
            {
                Callback?.Invoke(t);
                return true;
            }
            return false;
        }
    }
    public class CancelableCallbackCollection<T> : LockingList<CancelableCallback<T>>
    {
        public CancelableCallbackCollection() { }

        public void InvokeAndClear(T t)
        {
            foreach (var item in ReadOnlyList)
            {
                item.TryInvoke(t);
            }
            Clear();
        }
        public void Invoke(T t)
        {
            foreach (var item in ReadOnlyList)
            {
                item.TryInvoke(t);
            }
        }


        public CancellationTokenSource Add(Action<T> callback)
        {
            Add(new CancelableCallback<T>(out var token, callback));
            return token;
        }
    }


    /// <summary>
    /// Two-argument variant; TryInvoke is virtual, so a subclass can change when invocation
    /// happens.
    /// </summary>
    public class CancelableCallback<T,V> : CancelableCallbackBase
    {
        public Action<T,V> Callback { get; private set; }


        public CancelableCallback(out CancellationTokenSource s, Action<T,V> callback = null) : base(out s)
        {
            Callback = callback;
        }
        public virtual bool TryInvoke(T t, V v)
        {
            if (!Token.IsCancellationRequested)
            {
                Callback?.Invoke(t,v);
                return true;
            }
            return false;
        }
    }
    public class CancelableCallbackCollection<T,V> : LockingList<CancelableCallback<T,V>>
    {
        public CancelableCallbackCollection() { }

        public void InvokeAndClear(T t, V v)
        {
            foreach (var item in ReadOnlyList)
            {
                item.TryInvoke(t,v);
            }
            Clear();
        }
        public void Invoke(T t, V v)
        {
            foreach (var item in ReadOnlyList)
            {
                item.TryInvoke(t,v);
            }
        }


        public CancellationTokenSource Add(Action<T,V> callback)
        {
            Add(new CancelableCallback<T,V>(out var token, callback));
            return token;
        }
    }
}
