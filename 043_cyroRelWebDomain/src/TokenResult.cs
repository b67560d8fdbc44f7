namespace cyroRel.Web.Domain
{
    /// <summary>
    /// OAuth token result
    /// </summary>
    public class TokenResult
    {
        /// <summary>
        /// OAuth token string
        /// </summary>
        public string access_token { get; set; }

        /// <summary>
        /// Gets the number of seconds there are until the token expires.
        /// </summary>
        public long expires_in { get; set; }

    }
}
