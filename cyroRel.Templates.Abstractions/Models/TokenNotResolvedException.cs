using System;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// Recorded (not thrown) when no resolver gave a value for a token.
    /// </summary>
    public class TokenNotResolvedException : CyroRelTemplatesBaseException
    {
        /// <summary>The token that was not resolved.</summary>
        public IToken Token { get; }

        public TokenNotResolvedException(IToken token, ExceptionLocation location, string? message = null, Exception? innerException = null)
            : base(location, message ?? $"The token '{token?.Name}' could not be resolved.", innerException, token?.TemplateData)
        {
            Token = token;
        }
    }
}
