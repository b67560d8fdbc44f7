using System;
using System.Globalization;

namespace cyroRel.Web.Domain.Helpers
{
    /// <summary>
    /// Temporarily sets the Culture and UI culture
    /// </summary>
    public sealed class CultureScope : System.IDisposable
    {
        /// <summary>
        /// The original culture that was provided
        /// </summary>
        private readonly CultureInfo originalCulture;
        /// <summary>
        /// The original UI culture that was provided
        /// </summary>
        private readonly CultureInfo originalUiCulture;
        /// <summary>
        /// Should not be called outside of using
        /// </summary>
        /// <param name="newCulture"></param>
        /// <param name="newUiCulture"></param>
        /// <param name="originalCulture"></param>
        /// <param name="originalUICulture"></param>
        public CultureScope(CultureInfo newCulture = null, CultureInfo newUiCulture = null, CultureInfo originalCulture = null, CultureInfo originalUICulture = null)
        {
            // The originals are captured before switching. Passing them explicitly makes Dispose
            // restore those instead of the cultures current at construction.
            this.originalCulture = originalCulture ?? CultureInfo.CurrentCulture;
            this.originalUiCulture = originalUICulture ?? CultureInfo.CurrentUICulture;
            CultureInfo.CurrentCulture = newCulture ?? CultureInfo.InvariantCulture;
            // The UI culture follows newCulture when no UI culture is given. With neither, both
            // become invariant.
            CultureInfo.CurrentUICulture = newUiCulture ?? newCulture ?? CultureInfo.InvariantCulture;
        }
        /// <summary>
        /// Dispose of the scope, resetting the cultures in the executing thread
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Actually perform the task for disposing
        /// </summary>
        /// <param name="disposing"></param>
        public void Dispose(bool disposing)
        {
            // Dispose restores the values fixed in the constructor, not those in effect at dispose
            // time. Nested scopes must therefore be disposed in reverse order.
            if (disposing)
            {
                CultureInfo.CurrentCulture = this.originalCulture;
                CultureInfo.CurrentUICulture = this.originalUiCulture;
            }
        }
        /// <summary>
        /// The culture restored on dispose
        /// </summary>
        public CultureInfo OriginalCulture { get { return this.originalCulture; } }
        /// <summary>
        /// The UI culture restored on dispose
        /// </summary>
        public CultureInfo OriginalUiCulture { get { return this.originalUiCulture; } }
    }
}
