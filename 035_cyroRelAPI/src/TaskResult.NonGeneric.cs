using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;

namespace cyroRel.API;

/// <summary>
/// Outcome of a task without a value. Every assignment to Exception derives FaultDetails, so the
/// Fault* properties follow the exception.
/// </summary>
public class TaskResult
{
    /// <summary>
    /// Matches the leading part of a formatted cyroRelFault message. For example, "cyroRelFault:
    /// ErrorCode='NotAuthorized', ErrorMessage='..." yields the code "NotAuthorized".
    /// </summary>
    private static readonly Regex s_faultErrorCodeRegex = new Regex(@"cyroRelFault:\s*ErrorCode='(?<code>[A-Za-z0-9_]+)', ErrorMessage='", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

    private Exception? exception;
    private FaultException<cyroRelFault>? faultException;
    /// <summary>
    /// A new instance on every access, so no two results share one.
    /// </summary>
    public static MissingException MissingException => new();

    protected internal TaskResult (HierarchyProviderOperationResult operationResult, Exception? exception)
    {
        OperationResult = operationResult;
        // A non-success result given no exception gets MissingException, which backs the not-null
        // claims on IsSuccess and IsFailure. This holds only at construction, since both
        // properties are settable.
        Exception = operationResult == HierarchyProviderOperationResult.Success ? exception : exception ?? MissingException;
    }

    [Obsolete("Please use TaskResultTools.NewFailureTaskResult(Exception?)")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public TaskResult() : this(HierarchyProviderOperationResult.Failure, MissingException)
    {
    }

    /// <summary>
    /// Wraps the result object to a TaskResult object marked as "successful".
    /// </summary>
    /// <typeparam name="T">The result type</typeparam>
    /// <param name="result">The result object</param>
    /// <returns></returns>
    [Obsolete("Please use TaskResultTools.NewSuccessTaskResult<T>(T)")]
    public static TaskResult<T> ToSuccessTaskResult<T>(T result)
    {
        return TaskResultTools.NewSuccessTaskResult(result);
    }

    /// <summary>
    /// Wraps the exception object to a TaskResult object marked as "failed".
    /// </summary>
    /// <typeparam name="T">Result object type</typeparam>
    /// <param name="exception">An exception object that holds detailed information about the cause of the failure.</param>
    /// <returns></returns>
    [Obsolete("Please use TaskResultTools.NewFailureTaskResult<T>(Exception?)")]
    public static TaskResult<T> ToFailureTaskResult<T>(Exception exception)
    {
        return TaskResultTools.NewFailureTaskResult<T>(exception);
    }

    public override string ToString()
    {
        var str = new StringBuilder().AppendFormat("{0} ", nameof(TaskResult));
        NameValueCollectionEx nvce = new NameValueCollectionEx().Add(() => OperationResult);
        if (Exception != null)
        {
            // The exception is listed only when present, so a plain success prints just its
            // outcome.
            nvce.Add(() => Exception);
        }
        return str.Append(nvce.ToString()).ToString();
    }

    public Exception? Exception
    {
        get 
        { 
            return exception; 
        }
        set
        {
            exception = value;
            // Assigning null clears FaultDetails and the typed fault as well.
            SetExceptionDetails();
        }
    }

    private void SetExceptionDetails()
    {
        if (exception == null)
        {
            FaultDetails = null;
            faultException = null;
        }
        else
        {
            // A typed fault already carries service-supplied details, so they are used unchanged.
            if (exception is FaultException<cyroRelFault> faultCasted)
            {
                faultException = faultCasted;
                FaultDetails = faultCasted.Detail;
                return;
            }
            else if (exception is FaultException<ExceptionDetail> exceptionDetailsCasted)
            {
                var exDetails = exceptionDetailsCasted.Detail;

                var type = exDetails?.Type;
                var message = exDetails?.Message;

                cyroRelStatus status = cyroRelStatus.UnknownError;
                // Known service exception type names map straight to a status. Any other type
                // falls back to parsing the message, which leaves GeneralError when nothing
                // matches.
                switch (type)
                {
                    case "Nornenia.Archive.DocumentNotCheckedOutException":
                        status = cyroRelStatus.EDocumentNotCheckedOut;
                        break;
                    case "Nornenia.API.NotAuthenticatedException":
                        status = cyroRelStatus.Unauthenticated;
                        break;
                    case "System.UnauthorizedAccessException":
                    case "Nornenia.API.NotAuthorizedException":
                        status = cyroRelStatus.NotAllowed;
                        break;
                    default:
                        // lets see if we can find an error type with a matching name in the cyroRelStatus
                        TryParseCyrorelStatus(message, out status);
                        break;
                }
                faultException = null;
                // ErrorMessage prefers the detail message and falls back to the fault's own
                // message.
                FaultDetails = new cyroRelFault()
                {
                    ErrorCode = status,
                    ErrorMessage = message ?? exceptionDetailsCasted.Message,
                    ExceptionMessage = exceptionDetailsCasted.Message
                };
            }
            else if (exception is FaultException)
            {
                faultException = null;
                // An untyped fault has only its text, so the status is recovered from the message.
                TryParseCyrorelStatus(exception.Message, out cyroRelStatus errorStatus);
                FaultDetails = new cyroRelFault()
                {
                    ErrorCode = errorStatus,
                    ErrorMessage = exception.Message,
                    ExceptionMessage = exception.Message
                };
            }
            else
            {
                faultException = null;
                // Non-fault exceptions are always GeneralError; their message is not parsed.
                FaultDetails = new cyroRelFault()
                {
                    ErrorCode = cyroRelStatus.UnknownError,
                    ErrorMessage = exception.Message,
                    ExceptionMessage = exception.Message
                };
            }
        }
    }

    private static bool TryParseCyrorelStatus(string? errorMessage, out cyroRelStatus cyroRelStatus)
    {
        // The out value is GeneralError whenever false is returned.
        cyroRelStatus = cyroRelStatus.UnknownError;

        if (string.IsNullOrEmpty(errorMessage))
            return false;

        // Lets check checked status errors first
        Match statusErrorCodeMatch = s_faultErrorCodeRegex.Match(errorMessage);
        if (statusErrorCodeMatch.Success)
        {
            // The parse ignores case. A purely numeric code parses to that underlying value
            // whether or not a member defines it.
            if (Enum.TryParse(statusErrorCodeMatch.Groups["code"].Value, true, out cyroRelStatus statusError))
            {
                cyroRelStatus = statusError;
                return true;
            }
        }

        // Check that we can find the error with a similar name
        foreach (cyroRelStatus st in Enum.GetValues(typeof(cyroRelStatus)))
        {
            // The first member, in ascending value order, whose name appears anywhere in the
            // message wins. A short name contained in a longer one can therefore match first.
            if (errorMessage != null && errorMessage.IndexOf(st.ToString(), StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                cyroRelStatus = st;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// cyroRelFault object is attached to the the <see cref="WcfException"/> when teh
    /// task could not be finished successfully.
    /// </summary>
    public cyroRelFault? FaultDetails { get; private set; }

    /// <summary>
    /// Returns Error code in order to categorize, and direct the error to a
    /// root cause. Error codes are documented for this generated exception type.
    /// </summary>
    /// <returns>FaultErrorCode</returns>
    public cyroRelStatus? FaultErrorCode => FaultDetails?.ErrorCode;

    /// <summary>
    /// Returns a user friendly message to the outer faulting layers
    /// </summary>
    /// <returns>FaultErrorMessage</returns>
    public string? FaultErrorMessage => FaultDetails?.ErrorMessage;

    /// <summary>
    /// Returns the fault exception message
    /// </summary>
    /// <returns>FaultExceptionMessage</returns>
    public string? FaultExceptionMessage => FaultDetails?.ExceptionMessage;

    /// <summary>
    /// Returns the exception message
    /// </summary>
    public string? ExceptionMessage => FaultExceptionMessage ?? Exception?.Message;

    /// <summary>
    /// Shows how our hierarchy providers completed the underlying task (get hierarchy results,
    /// get related items etc.)
    /// </summary>
    public HierarchyProviderOperationResult OperationResult { get; set; }

    /// <summary>
    /// Returns true if the hierarychy provider task was successful.
    /// </summary>
    [MemberNotNullWhen(false, nameof(Exception))]
    public bool IsSuccess => OperationResult == HierarchyProviderOperationResult.Success;

    /// <summary>
    /// Returns true if the hierarychy provider task failed.
    /// </summary>
    [MemberNotNullWhen(true, nameof(Exception))]
    public bool IsFailure => OperationResult == HierarchyProviderOperationResult.Failure;
}
