using System;

namespace cyroRel.Utils
{
    /// <summary>
    /// Counts nested entries; a scope tells if MaxCount was exceeded.
    /// </summary>
    public interface IIncrementScope
    {
        int MaxCount { get; }

        int Count { get; }

        IIncrementScopeScope Enter();
    }

    public interface IIncrementScopeScope : IDisposable
    {
        int Count { get; }

        int MaxCount { get; }

        bool Exceeded { get; }
    }
}
