using System;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// The exception the client code throws with a cyroRelStatus (PurgeRequestFinish throws it; PurgeRequestHelper and
    /// SettingsViewModelBase read ErrorCode and ErrorMessage from it, next to cyroRelFault).
    /// </summary>
    public class cyroRelException : Exception
    {
        public cyroRelException(cyroRelStatus errorCode, string errorMessage = null, Exception innerException = null)
            : base(errorMessage == null ? errorCode.ToString() : $"{errorCode}: {errorMessage}", innerException)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public cyroRelStatus ErrorCode { get; }

        public string ErrorMessage { get; }
    }
}
