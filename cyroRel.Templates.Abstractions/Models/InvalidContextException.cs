using System;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// Thrown when a template context lacks what is needed to render (neither id nor data).
    /// </summary>
    public class InvalidContextException : CyroRelTemplatesBaseException
    {
        public InvalidContextException(ExceptionLocation location, string? message = null, Exception? innerException = null)
            : base(location, message, innerException)
        {
        }
    }
}
