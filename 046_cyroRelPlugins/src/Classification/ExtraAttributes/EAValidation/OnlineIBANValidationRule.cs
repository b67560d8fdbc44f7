/*
 * Checks an IBAN by sending it to an online validation service and searching the text reply, and
 * rejects values outside the length range without any request. Any exception from the request is
 * reported through Error with the shared UI state, and the value then counts as invalid.
 */
using System;
using System.ComponentModel.Composition;
using System.Net.Http;
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using static cyroRel.Plugins.Helpers.Stuff;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EAValidation
{
    /// <summary>
    /// Online IBAN validator using https://openiban.com/
    /// </summary>
    [Export(typeof(IExtraAttributesValidationRule))]
    [ExportMetadata("Name", "OnlineIBANValidationRule")]
    [ExportMetadata("Description", "Validates an IBAN against an online service.")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Obsolete("This class uses ExtraAttributesStatics.UIStateInstance")]
    public class OnlineIBANValidationRule : IExtraAttributesValidationRule
    {
        public ExtraAttributesValidationResult Validate(ObservableDictionary<string, object> formDict, string ruleParam, object value)
        {
            if (value == null)
            {
                return ExtraAttributesValidationResult.ValidResult;
            }

            // Only values of 20 to 34 characters are sent; for example, a 22-character value is
            // checked online, while a 16-character one goes straight to the invalid result.
            if (value?.ToString()?.Length >= 20 && value?.ToString()?.Length <= 34)
            {
                try
                {
                    using (HttpClient httpClient = new HttpClient())
                    {
                        // .Result blocks the caller until the reply arrives, and HTTP failures
                        // surface here wrapped in an AggregateException that the catch below
                        // handles.
                        string httpResultString = httpClient.GetStringAsync(new Uri($"https://openiban.com/validate/{value}?getBIC=true&validateBankCode=true")).Result;
                        // This is a plain substring test on the raw reply that ignores case, so
                        // the spacing and trailing comma must match exactly.
                        if (httpResultString.IndexOf("\"valid\": true,", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            return ExtraAttributesValidationResult.ValidResult;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ShowError(ex);
                }
            }

            // Reached for a wrong length, a reply without the valid marker, or any exception.
            return new ExtraAttributesValidationResult(false, "Invalid IBAN");
        }

        private static void ShowError(Exception ex)
        {
            Error($"Cannot validate IBAN: {ex.Message}", ex, ExtraAttributesStatics.UIStateInstance);
        }
    }
}
