/*
 * Appends a localized explanation of a known purge request failure to an error message, taking the
 * failure either from a status code or from a caught exception.
 */
using System;
using System.Collections.Generic;
using cyroRel.Common;
using cyroRel.Resources;
using cyroRel.API;
using System.ServiceModel;
using Nornenia.Unify.Common;
using cyroRel.Common.WPF;

namespace cyroRel.Forms.Helpers
{
    class PurgeRequestHelper
    {

        /// <summary>
        /// Only NoMatchingMetaData, InvalidOperation and UserNotEntitled add text, after a space;
        /// any other status returns the message unchanged. For example, "Failed." with
        /// UserNotEntitled becomes "Failed. " followed by PurgeRequest_NotAllowedOrStarted.
        /// </summary>
        public static string AddKnownErrors(string errorMessage, cyroRelStatus status)
        {
            if (status == cyroRelStatus.NoMatchingMetaData)
            {
                errorMessage += " " + Localization.PurgeRequest_NotFound;
            }
            else if (status == cyroRelStatus.InvalidOperation)
            {
                errorMessage += " " + Localization.PurgeRequest_ConfigurationError;
            }
            else if (status == cyroRelStatus.UserNotEntitled)
            {
                errorMessage += " " + Localization.PurgeRequest_NotAllowedOrStarted;
            }

            return errorMessage;
        }

        /// <summary>
        /// A fault with a Detail takes its ErrorCode. Otherwise an cyroRelException takes its
        /// ErrorCode, and a KeyNotFoundException counts as a configuration error.
        /// </summary>
        public static string AddKnownErrors(string errorMessage, Exception ex)
        {
            // A fault whose Detail is null falls through to the checks below.
            if (ex is FaultException<cyroRelFault> faultException && faultException.Detail != null)
            {
                return AddKnownErrors(errorMessage, faultException.Detail.ErrorCode);
            }
            if (ex is cyroRelException ae)
            {
                return AddKnownErrors(errorMessage, ae.ErrorCode);
            }
            else if (ex is KeyNotFoundException)
            {
                return errorMessage + " " + Localization.PurgeRequest_ConfigurationError;
            }
            else
            {
                return errorMessage;
            }
        }
    }
}
