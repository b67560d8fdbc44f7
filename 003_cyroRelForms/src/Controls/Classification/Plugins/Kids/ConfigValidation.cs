/*
 * Validates a Config's height text for the UI and logs errors through Serilog. The attributed
 * method is bound to HeightString and passes the text to validateHeight through the base class
 * helper, which sets the errors for that property.
 */
using System.Collections.Generic;

using cyroRel.Utils;
using Serilog;

namespace cyroRel.Forms.Controls.Classification.Plugins.Kids
{
    public class ConfigValidation : cyroRel.Utils.WPF.ValidationBase<Config>
    {
        private static readonly ILogger _log = Log.ForContext<ConfigValidation>();

        protected override void LogError(System.Func<string> message, System.Exception exception = null) => _log.Error(exception, message?.Invoke() ?? string.Empty);

        public ConfigValidation(Config model) : base(model)
        {
        }

        [Utils.WPF.ValidationMethod(nameof(Config.HeightString))]
        private void ValidateArchiveId(string propertyName)
        {
            ValidateAndSetErrors(propertyName, Model?.HeightString, validateHeight);
        }

        private IEnumerable<string> validateHeight(string heightString)
        {
            // Empty or null text means 'Auto' and produces no error.
            if (string.IsNullOrEmpty(heightString)) yield break;
            var h = heightString.TryParseDouble(double.NaN);
            // The text passes if it parses and is not below 1. For example, "2" passes, while
            // "0.5", "-3" or an unparsed (null) result fall through to the message.
            if (h != null && !(h < 1)) yield break;
            yield return "The height can be empty for 'Auto' or any positive number to specify the height in pixels.";
        }
    }
}
