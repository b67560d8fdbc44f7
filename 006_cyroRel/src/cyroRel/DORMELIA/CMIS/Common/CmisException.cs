/*
 * Exception carrying a CmisErrorType alongside the message. CreateErrorStatus turns it into the
 * CmisErrorStatus body that is written to the client.
 */
using System;
using System.Runtime.Serialization;

namespace cyroRel.DORMELIA.CMIS.Common
{
    public class CmisException : Exception
    {
        /// <summary>
        /// Leaves ErrorType at the enum's default value, numeric zero.
        /// </summary>
        public CmisException()
        {
        }

        /// <summary>
        /// No message is passed, so Message holds the base Exception default text, which
        /// CreateErrorStatus then copies.
        /// </summary>
        public CmisException(CmisErrorType errorType)
        {
            ErrorType = errorType;
        }

        public CmisException(CmisErrorType cmisErrorType,
                             string message) : base(message)
        {
            ErrorType = cmisErrorType;
        }

        public CmisException(CmisErrorType cmisErrorType,
                             string message,
                             Exception innerException) : base(message, innerException)
        {
            ErrorType = cmisErrorType;
        }

        [Obsolete("Legacy serialization support APIs are obsolete", DiagnosticId = "SYSLIB0051")]
        protected CmisException(SerializationInfo info,
                                StreamingContext context) : base(info, context)
        {
        }

        public CmisErrorType ErrorType { get; set; }

        /// <summary>
        /// Builds up the CMIS <see cref="CmisErrorStatus"/> of this exception.
        /// </summary>
        public CmisErrorStatus CreateErrorStatus()
        {
            return new(ErrorType, Message);
        }

        /// <summary>
        /// Constructors taking only a message set the type to runtime.
        /// </summary>
        public CmisException(string message) : base(message)
        {
            ErrorType = CmisErrorType.runtime;
        }

        public CmisException(string message,
                             Exception innerException) : base(message, innerException)
        {
            ErrorType = CmisErrorType.runtime;
        }

        /// <summary>
        /// Shows only type and message, with no stack trace or inner exception.
        /// </summary>
        public override string ToString()
        {
            return $"{ErrorType}: {Message}";
        }
    }
}
