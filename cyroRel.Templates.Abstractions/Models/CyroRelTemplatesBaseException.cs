using System;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// Base of every exception of the template libraries. It carries where the error arose and,
    /// when known, the source text and position, which validation copies into its messages.
    /// </summary>
    public class CyroRelTemplatesBaseException : Exception
    {
        /// <summary>Where the error arose.</summary>
        public ExceptionLocation Location { get; set; }

        /// <summary>The source text being processed, if known.</summary>
        public string? SourceCode { get; set; }

        /// <summary>Line in <see cref="SourceCode"/>, if known.</summary>
        public int? Line { get; set; }

        /// <summary>Column in <see cref="SourceCode"/>, if known.</summary>
        public int? Column { get; set; }

        /// <summary>The part of the source around the error, if known.</summary>
        public string? Snipet { get; set; }

        public CyroRelTemplatesBaseException(ExceptionLocation location,
                                             string? message = null,
                                             Exception? innerException = null,
                                             string? sourceCode = null,
                                             int? line = null,
                                             int? column = null,
                                             string? snipet = null)
            : base(message, innerException)
        {
            Location = location;
            SourceCode = sourceCode;
            Line = line;
            Column = column;
            Snipet = snipet;
        }
    }
}
