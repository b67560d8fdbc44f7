/*
 * Holds the outcome of a validation: a success flag, an optional render result, and a message list
 * that starts empty rather than null.
 */
using cyroRel.Templates.Abstractions.Models;


namespace cyroRel.Templates.Engine.Models {
    internal class ValidationResult : IValidationResult {
        ///<inheritdoc/>
        public bool Successful { get; set; }

        ///<inheritdoc/>
        public IRenderResult? RenderResult { get; set; }

        ///<inheritdoc/>
        public IList<IValidationMessage> Messages { get; set; } = new List<IValidationMessage>();
    }
}
