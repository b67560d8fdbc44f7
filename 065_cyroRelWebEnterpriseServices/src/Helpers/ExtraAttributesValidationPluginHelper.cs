/*
 * Checks the extra-attribute values of a submitted form against each attribute's validation rule
 * and returns errors keyed by field name. Values are first pulled out of the DTO for the ea
 * namespace. They are then matched to attribute definitions by name and handed, with the rule and
 * its parameter, to the plugin helper's validation rules. The work is synchronous and the returned
 * task is already complete.
 */
using Serilog;
using Nornenia.Unify.Common;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.EnterpriseServices.Extensions;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class ExtraAttributesValidationPluginHelper(IExtraAttributesPluginHelper pluginHelper, ExtraAttributesConversion eaConversion)
{
    private static readonly ILogger _logger = Log.ForContext<ExtraAttributesValidationPluginHelper>();

    private readonly ExtraAttributesConversion _eaConversion = eaConversion;
    private readonly IExtraAttributesPluginHelper _pluginHelper = pluginHelper;

    public Task<Dictionary<string, string>> Validate(ValidateFormRequestDTO dto, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(dto);

        var validationErrors = new Dictionary<string, string>();
        var dictionary = ValuesConversion.ConvertFromDTO(dto.Values, FieldNamespace.ea);
        if (dictionary.Count > 0)
        {
            foreach (var pair in dictionary)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    // Cancellation yields a null result instead of a dictionary, so callers must
                    // tell it apart from an empty, valid one.
                    return Task.FromResult<Dictionary<string, string>>(null);
                }

                // normalizace vstupnich dat
                object obj = pair.Value;
                // Blank values, including null, are skipped and never produce an error.
                if (string.IsNullOrWhiteSpace(obj?.ToString()))
                {
                    continue;
                }

                var name = pair.Key;

                var att = _eaConversion.Attributes.GetByName(name);
                if (att == null)
                {
                    _logger.LogWarning("Cannot find attribute named {name}", name);
                    // Unknown names are only logged and do not count as validation errors.
                    continue;
                }

                if (!string.IsNullOrEmpty(att.ValidationRule))
                {
                    var result = _pluginHelper.ValidationRules.Validate(att.ValidationRule, null, att.ValidationRuleParam, obj);
                    if (!result.IsValid)
                    {
                        validationErrors.Add("ea." + name, result.ErrorContent?.ToString());
                        // The loop stops at the first failing attribute, so at most one error is
                        // returned, keyed "ea." plus the attribute name, for example "ea.Weight".
                        break;
                    }
                }
            }
        }

        return Task.FromResult(validationErrors);
    }
}
