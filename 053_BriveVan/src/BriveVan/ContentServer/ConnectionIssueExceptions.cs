/*
 * Exception types the content server raises for a missing query-string value, a missing repository
 * certificate, an expired call and a failure that carries an HTTP status code. The first three
 * pass no message to the base Exception. They keep their details in public fields and build their
 * text only in ToString.
 */
using System;
using System.Net;

namespace BriveVan.ContentServer
{
    class QueryStringNotFoundException : Exception
    {
        public string ValueName;
        public QueryStringNotFoundException(string valueName)
        {
            ValueName = valueName;
        }

        public override String ToString()
        {
            return String.Format("The argument {0} was not given!",
                                      ValueName);
        }
    }

    class CertificateNotFoundException : Exception
    {
        public string CertificateName;
        public string Repository;

        public CertificateNotFoundException(string repository, string certificateName)
        {
            CertificateName = certificateName;
            Repository = repository;
        }

        public override String ToString()
        {
            return String.Format("The certificate {0} was not found for the repository {1}!",
                                      CertificateName, Repository);
        }
    }

    class ExpiredException : Exception
    {
        public ExpiredException() { }

        public override String ToString()
        {
            return String.Format("The call has expired!");
        }
    }

    class SapException : Exception
    {
        /// <summary>
        /// Status code that belongs with this failure.
        /// </summary>
        public HttpStatusCode ReturnCode;

        /// <summary>
        /// A call with just a status and a string binds to this overload, so braces in the text are
        /// kept as they are and not treated as format items.
        /// </summary>
        public SapException(HttpStatusCode returnCode, string description) : base(description)
        {
            ReturnCode = returnCode;
        }
        
        /// <summary>
        /// The text goes through string.Format, so literal braces must be doubled and args must
        /// cover every placeholder, or a FormatException is thrown while the exception is being
        /// built.
        /// </summary>
        public SapException(HttpStatusCode returnCode, string descriptionFmt, params object[] args) : base(string.Format(descriptionFmt, args))
        {
            ReturnCode = returnCode;
        }

        public SapException(HttpStatusCode returnCode, Exception innerException, string descriptionFmt, params object[] args)
            : base(string.Format(descriptionFmt, args), innerException)
        {
            ReturnCode = returnCode;
        }
    }
}
