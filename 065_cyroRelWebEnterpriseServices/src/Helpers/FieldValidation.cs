/*
 * Checks the client's "ip" (item property) values against the element format's field settings.
 * Only the "$NAME$" field is checked, and only when the DTO asks for WebDAV name validation.
 * Document and folder names each have their own path, which checks the characters, then the length
 * limit, then uniqueness through the hierarchy provider. Each path returns a localization key on
 * failure or an empty string on success.
 */
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.EnterpriseServices.Extensions;

namespace cyroRel.Web.EnterpriseServices.Helpers;

/// <summary>
///     Validace dle FieldViewSettingsu
/// </summary>
public class FieldValidation
{
    private readonly IHierarchyProvider provider;
    private readonly ElementFormat elementFormat;
    public FieldValidation(IHierarchyProvider provider, ElementFormat elementFormat)
    {
        this.provider = provider ?? throw new ArgumentNullException(nameof(provider));
        this.elementFormat = elementFormat ?? throw new ArgumentNullException(nameof(elementFormat));
    }

    public async Task<Dictionary<string, string>> Validate(ValidateFormRequestDTO dto, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(dto);

        var validationErrors = new Dictionary<string, string>();
        var dictionary = ValuesConversion.ConvertFromDTO(dto.Values, FieldNamespace.ip);
        if (dictionary.Count > 0)
        {
            foreach (var pair in dictionary)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    // Cancellation returns null rather than the errors collected so far.
                    return null;
                }

                // normalizace vstupnich dat
                var obj = pair.Value;
                if (obj == null)
                {
                    continue;
                }

                var name = pair.Key;

                // --- standardni pole -----

                // validace nazvu dokumentu uniqueness
                if (name.Equals("$NAME$", StringComparison.OrdinalIgnoreCase) && dto.ValidateWebdavName)
                {
                    var validationResult = dto.IsDoc
                        ? await validateDocName(dto.IsNew, dto.ItemUri, name, obj)
                        : await validateFolderName(dto.IsNew, dto.ItemUri, name, obj);
                    // A non-null result ends the loop: an empty string means the name passed, and
                    // any other text is the error key to report.
                    if (validationResult != null)
                    {
                        if (validationResult.Length > 0)
                        {
                            // an error occurred
                            validationErrors.Add("ip." + name, validationResult);
                        }

                        break;
                    }
                }
            }
        }

        return validationErrors;
    }

    private async Task<string> validateDocName(bool isNew, string itemUri, string name, object value)
    {
        // A format with no WebDavName document field is a configuration error and ends in an
        // ApiException with status 500.
        var docField = elementFormat.DocumentFieldViewSettings.FirstOrDefault(f => f.Field == DocumentField.WebDavName);
        if (docField == null)
        {
            throw new ApiException("Field named " + name + " not found!", LoggingEvents.Common_Internal_Error, 500);
        }

        if (docField.Field == DocumentField.WebDavName)
        {
            var val = value?.ToString();
            if (!PathHelper.IsValidFileName(val))
            {
                return "$common:validation.filename";
            }

            // The length is checked before CreateValidFileName, so an input that is too long is
            // reported rather than shortened.
            if (val.Length > docField.MaxLength)
            {
                return "$common:validation.maxLength";
            }

            val = PathHelper.CreateValidFileName(val, docField.MaxLength);
            // The provider returns the name to use, either cleaned or made unique. If it differs
            // from the original input, ignoring case, the name is reported as not unique. This
            // includes any change made by CreateValidFileName.
            val = await provider.CheckNameUniqueness(true, itemUri, val, isNew);
            if (!val.Equals(value.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return "$common:validation.unique";
            }

            // An empty string means valid, which is different from null.
            return "";
        }

        return null;
    }

    private async Task<string> validateFolderName(bool isNew, string itemUri, string name, object value)
    {
        // Same flow as validateDocName, but it uses the element's WebDavName field and folder-name
        // rules, and passes false to CheckNameUniqueness.
        var field = elementFormat.ElementFieldViewSettings.FirstOrDefault(f => f.Field == ElementField.WebDavName);
        if (field == null)
        {
            throw new ApiException("Field named " + name + " not found!", LoggingEvents.Common_Internal_Error, 500);
        }

        if (field.Field == ElementField.WebDavName)
        {
            var val = value?.ToString();
            if (!PathHelper.IsValidFolderName(val))
            {
                return "$common:validation.pathname";
            }

            if (val.Length > field.MaxLength)
            {
                return "$common:validation.maxLength";
            }

            val = PathHelper.CreateValidFolderName(val, field.MaxLength);
            // The first argument is false here, while validateDocName passes true, which
            // distinguishes folder names from document names.
            val = await provider.CheckNameUniqueness(false, itemUri, val, isNew);
            if (!val.Equals(value.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return "$common:validation.unique";
            }

            return "";
        }

        return null;
    }
}
