using System;

namespace cyroRel.Utils
{
    /// <summary>
    /// A running enter/exit timing scope; disposing it writes the exit entry.
    /// </summary>
    public interface IWatch : IDisposable
    {
        void LogMessageInternal(string message);

        [Obsolete("Use LazyResult")]
        object Result { get; set; }

        Lazy<object> LazyResult { get; set; }

        Exception Failed { get; set; }
    }
}
