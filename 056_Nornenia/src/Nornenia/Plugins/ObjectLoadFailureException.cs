/*
 * Exception type offering a parameterless constructor and one that passes a message to Exception.
 */
using System;

namespace Nornenia.Plugins
{
    public class ObjectLoadFailureException : Exception
    {
        public ObjectLoadFailureException()
            : base()
        {
        }
        public ObjectLoadFailureException(string msg)
            : base(msg)
        {
        }
    }
}
