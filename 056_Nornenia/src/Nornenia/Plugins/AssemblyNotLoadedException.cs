/*
 * Exception type with no members beyond its base Exception.
 */
using System;

namespace Nornenia.Plugins
{
    public class AssemblyNotLoadedException : Exception
    {
        public AssemblyNotLoadedException()
            : base()
        {
        }
    }
}
