/*
 * Writes incoming form values onto hierarchy items, converting each value according to the field's
 * configured format. UpdateIPFields takes the "ip" namespace values and finds the matching
 * document or element field setting for each one. It then turns currency text into decimals,
 * lookup objects into keys, and Base64 images into files, and stores the result on the item.
 * UpdateEAFields sends the "ea" object to the enabled extra-attributes plugin and returns the
 * attributes it saved. TryGetPluginInfo picks that plugin, and TextLinkToAttributeValue builds a
 * text-link summary value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.EnterpriseServices.Extensions;
using Infragistics.Controls.Editors;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.Common;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public static class ItemFields
{
    /// <summary>
    /// Maps each currency format to a mask with the matching symbol and two or three decimals. The
    /// currency case in UpdateIPFields reads this dictionary.
    /// </summary>
    private static readonly Dictionary<CustomFormats, string> NumberCurrencyMasks = new()
    {
        { CustomFormats.Number_CurrencyEuroTwoDecimal, "€ {double:-15.2:c}" },
        { CustomFormats.Number_CurrencyDollarTwoDecimal, "$ {double:-15.2:c}" },
        { CustomFormats.Number_CurrencyEuroThreeDecimal, "€ {double:-15.3:c}" },
        { CustomFormats.Number_CurrencyDollarThreeDecimal, "$ {double:-15.3:c}" }
    };

    /// <summary>
    /// Picks the first enabled plugin whose name matches, ignoring case. A null format, a null
    /// plugin list or no match all give false with a null pluginInfo.
    /// </summary>
    public static bool TryGetPluginInfo(string name, ElementFormat elementFormat, out ElementFormatPluginInfo pluginInfo)
        => (pluginInfo = elementFormat?.Plugins
            ?.FirstOrDefault(p => p.IsEnabled && p.PluginName.Equals(name, StringComparison.OrdinalIgnoreCase))) is not
           null;

    public static async Task<HierarchyItem> UpdateIPFields(IDictionary<string, object> values,
        ElementFormat elementFormat, HierarchyItem item, bool keepOriginalFilename = false,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(values);
        ArgumentNullException.ThrowIfNull(elementFormat);
        ArgumentNullException.ThrowIfNull(item);

        // Decides whether field settings and field keys come from the document lists or the
        // element lists, for the whole loop.
        var isDoc = item is HierarchyDocument;
        // No "ip" values means nothing is converted, and the item comes back unchanged.
        var ipFields = values.ConvertFromDTO(FieldNamespace.ip);
        if (ipFields.Count <= 0)
        {
            return item;
        }

        foreach (var ipField in ipFields)
        {
            try
            {
                var val = ipField.Value;
                var name = ipField.Key;
                var fieldDefinitions = isDoc
                    ? elementFormat.DocumentFieldViewSettings as IEnumerable<FieldViewSettings>
                    : elementFormat.ElementFieldViewSettings as IEnumerable<FieldViewSettings>;
                // The field is matched by CommonName, ignoring case. The special "$NAME$" key
                // overrides this lookup and points to the WebDavName field.
                var viewSetting = fieldDefinitions.FirstOrDefault(f =>
                    f.CommonName.Equals(name, StringComparison.OrdinalIgnoreCase));

                if (name.Equals("$NAME$", StringComparison.OrdinalIgnoreCase))
                {
                    viewSetting = isDoc
                        ? elementFormat.DocumentFieldViewSettings.FirstOrDefault(f =>
                            f.Field == DocumentField.WebDavName)
                        : elementFormat.ElementFieldViewSettings.FirstOrDefault(f =>
                            f.Field == ElementField.WebDavName);
                }

                if (viewSetting == null)
                {
                    // This and every other failure in the loop is wrapped by the catch below into
                    // an Exception that names the field key and its value.
                    throw new ApiException("Field named " + name + " not found!");
                }

                if (!String.IsNullOrEmpty(val?.ToString()))
                {
                    switch (viewSetting.Format)
                    {
                        case CustomFormats.Number_CurrencyDollarThreeDecimal:
                        case CustomFormats.Number_CurrencyEuroThreeDecimal:
                        case CustomFormats.Number_CurrencyEuroTwoDecimal:
                        case CustomFormats.Number_CurrencyDollarTwoDecimal:
                        {
                            // Currency text goes through the format's mask in the original
                            // culture, so "$ 1,234.50" becomes raw digits before decimal.Parse. If
                            // the mask leaves nothing, the field is cleared.
                            using (var cultureScope = new CultureScope())
                            {
                                var mask = NumberCurrencyMasks[viewSetting.Format];
                                var result = new ParsedMask(mask, cultureScope.OriginalCulture)
                                    .ApplyMask(Convert.ToString(val, cultureScope.OriginalCulture), InputMaskMode.Raw);
                                if (!String.IsNullOrEmpty(result))
                                {
                                    val = decimal.Parse(result, cultureScope.OriginalCulture);
                                }
                                else
                                {
                                    val = null;
                                }
                            }

                            break;
                        }
                        case CustomFormats.Number4_EUR:
                        case CustomFormats.Number2_USD:
                        case CustomFormats.Number3_USD:
                        case CustomFormats.Number4_USD:
                        case CustomFormats.Number2_EUR:
                        {
                            // These formats skip the mask and must already be plain numbers in the
                            // current culture, or decimal.Parse throws.
                            val = decimal.Parse(Convert.ToString(val, Thread.CurrentThread.CurrentCulture),
                                Thread.CurrentThread.CurrentCulture);
                            break;
                        }
                            case CustomFormats.MultiLookup:
                        case CustomFormats.LookupSingleValue:
                        {
                            // A lookup arrives as a JSON object, and its key K is stored, or its
                            // text T when there is no key. Other value shapes are stored
                            // unchanged.
                            if (val is JObject { } jToken)
                            {
                                var lookupValue = jToken.ToObject<LookupValue>();
                                if (lookupValue != null)
                                {
                                    val = lookupValue.K ?? lookupValue.T;
                                }
                            }

                            break;
                        }
                        default:
                        {
                            // For the element Image field the value is Base64 text. It is saved to
                            // a temporary file, that path is written to ImagePath, and the loaded
                            // Image becomes the field value.
                            if (viewSetting is ElementFieldViewSettings { Field: ElementField.Image } )
                            {
                                var element = item as HierarchyElement;
                                var newPath = await Base64Image.SaveToFile(Path.GetTempPath(), val as string, cancellationToken);
                                if (newPath != null)
                                {
                                    element[ElementField.ImagePath] = newPath;
                                    val = Image.FromFile(newPath);
                                }
                            }

                            break;
                        }
                    }
                }
                else
                {
                    // An empty value clears the field: formats whose names start with "Text_" get
                    // an empty string, and all others get null.
                    if (viewSetting.Format.ToString().StartsWith("Text_", StringComparison.OrdinalIgnoreCase))
                    {
                        val = String.Empty;
                    }
                    else
                    {
                        val = null;
                    }
                }
                
                if (item is HierarchyDocument { } document)
                {
                    var newViewSetting = (DocumentFieldViewSettings)viewSetting;
                    // Renaming a document that already has a WebDavName either keeps the old name
                    // or reuses its extension. For example, "report" with an existing "old.pdf"
                    // becomes "report.pdf", while "report.txt" is kept, because any dot counts as
                    // an extension.
                    if (newViewSetting.Field == DocumentField.WebDavName 
                        && !string.IsNullOrWhiteSpace(document.WebDavName))
                    {
                        if (keepOriginalFilename)
                        {
                            val = document.WebDavName;
                        }
                        else
                        {
                            if (!val.ToString().Contains('.', StringComparison.OrdinalIgnoreCase))
                            {
                                val = val.ToString() + System.IO.Path.GetExtension(document.WebDavName);
                            }
                        }
                    }

                    document[newViewSetting.Field] = val;
                    // A document has been fully handled at this point, so the element branch is
                    // skipped.
                    continue;
                }

                if (item is HierarchyElement elem)
                {
                    elem[((ElementFieldViewSettings)viewSetting).Field] = val;
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Error while trying to convert ipField '{ipField.Key}'='{ipField.Value}'", ex);
            }
        }

        // Returns the same item instance after all the fields have been written.
        return await Task.FromResult(item);
    }

    public static async Task<IList<ExtraAttributeDefinition>> UpdateEAFields(IHierarchyProvider provider,
        IPlugins plugins,
        IDictionary<string, object> values, ElementFormat elementFormat, HierarchyItem item, bool isAfter = false,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(provider);
        ArgumentNullException.ThrowIfNull(plugins);
        ArgumentNullException.ThrowIfNull(values);
        ArgumentNullException.ThrowIfNull(elementFormat);
        ArgumentNullException.ThrowIfNull(item);

        var isDoc = item is HierarchyDocument;
        // Saving happens only when "ea" is a non-empty JSON object and an enabled plugin of the
        // right name exists for the item kind. Every other case returns null without saving.
        if (values.TryGetValue("ea", out var eas))
        {
            if (eas is JObject jObject && jObject.Count > 0)
            {
                if (TryGetPluginInfo(isDoc ? "ExtraDocumentAttributes" : "ExtraAttributes", elementFormat,
                        out var pluginInfo))
                {
                    var eaConversion = new ExtraAttributesConversion(provider, pluginInfo, item, elementFormat,
                        plugins);
                    // A false result from SaveForm becomes an ApiException with
                    // LoggingEvents.SaveError. isAfter is passed through to the plugin unchanged.
                    if (!await eaConversion.SaveForm(jObject.ToObject<Dictionary<string, object>>()!, isAfter,
                            cancellationToken))
                    {
                        throw new ApiException("Failed while saving ExtraAttributes for " + item.ItemUri,
                            LoggingEvents.SaveError);
                    }

                    return eaConversion.Attributes;
                }
            }
        }
        
        return null;
    }

    public static SummaryAttributeValueTextLinkDTO TextLinkToAttributeValue(string formattedString, bool? isIconLast = false, string icon = null)
    {
        // The link flag comes from IsLinkValueForDocument on the formatted string itself, and the
        // two middle arguments are passed as null.
        return new SummaryAttributeValueTextLinkDTO(formattedString, null, null,
            cyroRel.Web.EnterpriseServices.Extensions.HierarchyProviderExtensions.IsLinkValueForDocument(formattedString), isIconLast, icon);
    }
}
