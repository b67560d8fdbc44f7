/*
 * Wraps a factory so that a disposable object is built only on the first read of Value and is
 * disposed together with the wrapper. If Value is never read, the object is never created. The
 * factory is dropped after its first call, so it runs at most once. After Dispose, _valueFactory
 * is null, so reading Value throws ObjectDisposedException.
 */
using System;
using System.Diagnostics;
namespace Nornenia.Utils
{
    /// <summary>
    /// Lazy - инициализация объекта с автоматическим его разрушением, если значение не было запрошено.
    /// </summary>
    public static class LazyDisposable
    {
        public static LazyDisposableValue<T> Create<T>(Func<T> valueFactory)
            where T : class, IDisposable
        {
            return new LazyDisposableValue<T>(valueFactory);
        }
    }

    public class LazyDisposableValue<T> : IDisposable
        where T : class, IDisposable
    {
        private T _value;
        /// <summary>
        /// A null factory means either that the value has already been built or that the wrapper
        /// has been disposed. Value uses a null _value together with this null to report the
        /// disposed state.
        /// </summary>
        private Func<T> _valueFactory;

        public LazyDisposableValue(Func<T> valueFactory)
            : base()
        {
            if (valueFactory == null)
            {
                throw new System.ArgumentNullException("valueFactory");
            }
            _valueFactory = valueFactory;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public T Value
        {
            get
            {
                if (_value == null)
                {
                    if (_valueFactory == null)
                    {
                        throw new ObjectDisposedException("LazyDisposableValue<" + this.GetType().FullName);
                    }
                    // If the factory returns null, it is still discarded. The next read of Value
                    // then throws ObjectDisposedException instead of calling the factory again.
                    _value = _valueFactory();
                    _valueFactory = null;
                }
                return _value;
            }
        }

        /// <summary>
        /// Получить значение, уже созданное или нет
        /// </summary>
        public bool HasValue
        {
            get { return _value != null; }
        }

        /// <summary>
        /// Calling Dispose twice does nothing harmful. Afterwards HasValue is false and Value
        /// throws.
        /// </summary>
        public void Dispose()
        {
            if (_value != null)
            {
                _value.Dispose();
                _value = default(T);
            }
            _valueFactory = null;
        }

        public override string ToString()
        {
            return base.ToString() + " Value=" + (_value?.ToString() ?? "null") + " _valueFactory=" + (_valueFactory?.Method?.ToString() ?? "null") + ".";
        }
    }
}
