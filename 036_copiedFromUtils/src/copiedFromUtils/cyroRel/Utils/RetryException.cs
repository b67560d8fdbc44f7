/*
 * RetryAsync throws this when retries end with no recorded error, or with several distinct errors.
 * Being an AggregateException, it exposes those errors through InnerExceptions.
 */
#nullable enable
#pragma warning disable CS1591
namespace copiedFromUtils.cyroRel.Utils;
using System;
using System.Collections.Generic;

class RetryException : AggregateException
{
    public RetryException()
    {
    }

    public RetryException(string message) : base(message)
    {
    }

    public RetryException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public RetryException(string message, IEnumerable<Exception> innerExceptions) : base(message, innerExceptions)
    {
    }
}

#pragma warning restore CS1591
#nullable restore
