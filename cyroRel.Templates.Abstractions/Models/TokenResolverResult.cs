namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// Result of a token resolver: either a value (which may be null) or "not resolved", so the
    /// next resolver is asked.
    /// </summary>
    public class TokenResolverResult
    {
        /// <summary>True if the resolver gave a value.</summary>
        public bool Resolved { get; private set; }

        /// <summary>The value given.</summary>
        public object? Value { get; private set; }

        private TokenResolverResult(bool resolved, object? value)
        {
            Resolved = resolved;
            Value = value;
        }

        /// <summary>The token was resolved to <paramref name="value"/>.</summary>
        public static TokenResolverResult Ok(object? value) => new TokenResolverResult(true, value);

        /// <summary>The resolver does not know the token.</summary>
        public static TokenResolverResult NotResolved() => new TokenResolverResult(false, null);
    }
}
