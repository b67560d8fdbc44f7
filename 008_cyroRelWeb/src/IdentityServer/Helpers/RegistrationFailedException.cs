/*
 * Exception for a failed registration that carries a machine-readable Code alongside its message.
 */
using System;

namespace cyroRel.Web.IdentityServer.Helpers
{
    public class RegistrationFailedException : Exception
    {
        public RegistrationFailedException()
        {
        }

        public RegistrationFailedException(string message)
            : base(message)
        {
        }

        public RegistrationFailedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public RegistrationFailedException(string message, string code)
            : base(message)
        {
            Code = code;
        }

        public RegistrationFailedException(string message, string code, Exception inner)
            : base(message, inner)
        {
            Code = code;
        }

        /// <summary>
        /// Stays "RegistrationFailed" unless a constructor taking a code replaces it.
        /// </summary>
        public string Code { get; } = "RegistrationFailed";
    }
}
