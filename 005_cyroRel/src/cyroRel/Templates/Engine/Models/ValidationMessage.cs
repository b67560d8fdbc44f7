/*
 * Holds one validation finding: its text, its severity level, where it arose, and optional source
 * code, line, column, snippet and exception. Message starts as an empty string, and the optional
 * details stay null until set.
 */
using cyroRel.Templates.Abstractions.Models;


namespace cyroRel.Templates.Engine.Models {
    internal class ValidationMessage : IValidationMessage {
        ///<inheritdoc/>
        public string Message { get; set; } = string.Empty;

        ///<inheritdoc/>
        public ValidationMessageLevel Level { get; set; }

        ///<inheritdoc/>
        public ExceptionLocation Location { get; set; }

        ///<inheritdoc/>
        public string? SourceCode { get; set; }
        
        ///<inheritdoc/>
        public int? Line { get; set; }

        ///<inheritdoc/>
        public int? Column { get; set; }

        ///<inheritdoc/>
        public string? Snipet { get; set; }

        ///<inheritdoc/>
        public Exception? Exception { get; set; }
    }
}
