/*
 * Adds a token string to the inherited document information fields.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO
{
    [ExcludeFromCodeCoverage]
    [Obsolete("Will be removed in 2023.3")]
    public class DocInfoResultWithTokenDTO : DocInfoResultDTO
    {
        public string token { get; set; }
    }
}
