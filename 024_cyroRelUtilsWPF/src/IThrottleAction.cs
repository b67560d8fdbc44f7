/*
 * Two disposable throttle contracts. Trigger either takes no data or carries a typed payload.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;

namespace cyroRel.Utils.WPF
{
    public interface IThrottleAction : IDisposable
    {
        void Trigger();
    }

    public interface IThrottleAction<T> : IDisposable
    {
        void Trigger(T payload);
    }


}
