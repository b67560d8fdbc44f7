/*
 * Fills placeholders in template text: the fixed tokens {date}, {docname} and {user} are replaced
 * first, then each remaining brace-delimited token is split on dots and sent by its first segment
 * to the folder, document or file handler. Each handler takes the current text and returns the
 * updated text, which is passed on to the next token. Folder values come from the target hierarchy
 * element or, failing that, from the nearest parent level whose format defines the caption. The
 * backend supplies the user name, elements and formats.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Common.DocTemplates;

public class DocTemplateTokenizerReplacer : IDocTemplateTokenizerReplacer
{
    private readonly IDocTemplateTokenizerReplacerBackend _backend;

    public DocTemplateTokenizerReplacer(IDocTemplateTokenizerReplacerBackend backend)
    {
        _backend = backend ?? throw new ArgumentNullException(nameof(backend));
    }

    private static readonly ILogger _log = Log.ForContext<DocTemplateTokenizerReplacer>();

    public async Task<string> ReplacePlaceholders(string? value, ReplacePlaceholdersScope scope,
        DocTemplate? template = null, HierarchyDocument? document = null, string[]? attachments = null)
    {
        // A null input returns null even though the declared result is non-nullable.
        if (value == null) return null!;

        // The date uses the local day in dd.MM.yyyy form; these three replacements happen before
        // tokenizing, so they never reach the switch below.
        var result = value.Replace("{date}", DateTime.Today.ToString("dd.MM.yyyy"))
            .Replace("{docname}", scope.TargetDocumentName)
            .Replace("{user}", _backend.CurrentUserDisplayName);

        // No opening brace left means no token can remain, so tokenizing is skipped.
        if (!result.Contains("{")) return result;

        // The handlers rebuild each placeholder as "{" + token + "}", so each token here is the
        // text between the braces.
        var tokens = Tokenizer.GetTokens(result, '{', '}');
        foreach (var token in tokens)
        {
            var tokenSplit = token.Split('.');

            // Tokens without a dot, such as "title", match no handler and stay in the text
            // unchanged.
            if (tokenSplit.Length < 2) continue;
            // Only the domain is lowered; the caption and later segments keep their case.
            var domain = tokenSplit[0].ToLowerInvariant();
            switch (domain)
            {
                case "folder":
                    result = await replaceFolderFields(result, token, tokenSplit, scope);
                    break;

                case "doc":
                    result = replaceDocumentFields(result, token, tokenSplit, scope, document);
                    break;

                case "file":
                    result = replaceFileAttachmentFields(result, token, tokenSplit, value, attachments);
                    break;

                case "field":
                    // Field tokens are only logged and are left in the output.
                    _log.Error("Processing token {Token} on old style template {Name}: Fields are no longer supported and ignored!", token, template?.Name);
                    break;
            }
        }

        return result;
    }

    private async Task<string> replaceFolderFields(string result, string token, string[] tokenSplit,
        ReplacePlaceholdersScope scope)
    {
        // The scope's target URI and format are assumed to be set, because of the null-forgiving
        // operators.
        var targetElement = await _backend.fetchHierarchyElement(scope.TargetElementItemUri!);

        var fvs = scope.TargetElementFormat!.ElementFieldViewSettings.GetFirstFieldViewSettings<ElementFieldViewSettings>(tokenSplit[1]);
        object? fieldValue;
        // If the caption is not on the target element, parent levels are searched and the value is
        // read from the parent element whose format defines it.
        if (fvs == null)
        {
            var t = await findField(targetElement.ItemUri, tokenSplit[1]);
            if (t != null)
            {
                fvs = t.Item1;
                targetElement = t.Item2;
            }

            // When no parent level defines the caption either, the value stays null and the token
            // becomes an empty string.
            fieldValue = t != null ? targetElement[fvs!.Field] : null;
        }
        else
        {
            fieldValue = targetElement[fvs.Field];
            if (fieldValue == null)
            {
                switch (fvs.Format)
                {
                    case CustomFormats.Number_IntegerNumber:
                    case CustomFormats.Number_IntegerNumberNotFormatted:
                    case CustomFormats.Number_CurrencyDollarTwoDecimal:
                    case CustomFormats.Number_CurrencyEuroTwoDecimal:
                    case CustomFormats.Number_DecimalNumberOneDecimal:
                    case CustomFormats.Number_DecimalNumberTwoDecimal:
                    case CustomFormats.Number_DecimalNumberThreeDecimal:
                    case CustomFormats.Number_CurrencyDollarThreeDecimal:
                    case CustomFormats.Number_CurrencyEuroThreeDecimal:
                        // A missing numeric value is shown as 0, and 0 is also written into the
                        // fetched element's number field when that field is a NumberExtraField.
                        fieldValue = 0M;

                        if (targetElement.GetExtraField(fvs.Field) is NumberExtraField nef)
                        {
                            nef.Value = 0M;
                        }
                        else
                        {
                            _log.Error("Cannot assign 0! targetElement.ExtraField({Field}) is not NumberExtraField but {ExtraField} where Format={Format}.",
                                fvs.Field, targetElement.GetExtraField(fvs.Field)?.GetType(), fvs.Format);
                        }

                        break;
                }
            }
        }

        string val;
        if (fieldValue == null)
        {
            val = string.Empty;
        }
        else if (fieldValue is decimal)
        {
            // Convert.ToInt32 rounds a decimal to the nearest integer, with halves going to the
            // even side, so 2.5 gives "2"; other formats use decimal.ToString in the current
            // culture.
            switch (fvs!.Format)
            {
                case CustomFormats.Number_IntegerNumber:
                case CustomFormats.Number_IntegerNumberNotFormatted:
                    val = Convert.ToInt32(fieldValue).ToString();
                    break;
                default:
                    val = fieldValue.ToString() ?? string.Empty;
                    break;
            }

            if (tokenSplit.Length >= 3)
            {
                // A third segment sets a zero-padded width that replaces the text built above:
                // {folder.Nr.4} with value 7 gives "0007". A third segment that is not a number
                // makes the format string invalid.
                val = Convert.ToInt32(fieldValue).ToString($"D{tokenSplit[2]}");
                // A fourth segment of exactly "++" initializes the scope's auto-id generator with
                // the element and the number field that supplied the value.
                if (tokenSplit.Length == 4 && tokenSplit[3] == "++")
                {
                    await scope.AutoIdGenerator.Initialize(new AutoIdSource()
                    {
                        HierarchyElementItemUri = targetElement.ItemUri,
                        NumberExtraField = fvs.Field,
                    });
                }
            }
        }
        else
        {
            // Values that are neither decimal nor string become an empty string.
            val = fieldValue as string ?? string.Empty;
        }

        return result.Replace("{" + token + "}", val);
    }

    /// <summary>
    /// Moves up one level from itemUri and returns null once the level id is 0. Otherwise it loads
    /// that level's format, and if the format defines the caption it returns the settings together
    /// with the fetched parent element. If not, it repeats from that parent, so the nearest
    /// defining ancestor wins.
    /// </summary>
    private async Task<Tuple<ElementFieldViewSettings, HierarchyElement>?> findField(string itemUri, string fieldCaption)
    {
        var itemUri2 = new ItemURI(itemUri).Parent;
        var parentItemUri = new ItemURI(itemUri2.Url);
        if (parentItemUri.LevelID == 0)
            return null;
        var parentElementFormat = await _backend.fetchElementFormat((string)parentItemUri);
        var fvs = parentElementFormat.ElementFieldViewSettings.GetFirstFieldViewSettings<ElementFieldViewSettings>(fieldCaption);
        if (fvs != null)
        {
            var parentElement = await _backend.fetchHierarchyElement((string)parentItemUri);
            return new Tuple<ElementFieldViewSettings, HierarchyElement>(fvs, parentElement);
        }

        return await findField((string)parentItemUri, fieldCaption);
    }

    private static string replaceDocumentFields(string result, string token, string[] tokenSplit,
        ReplacePlaceholdersScope scope, HierarchyDocument? doc)
    {
        // With no document, or a caption the document format does not define, the text is returned
        // unchanged and the placeholder remains.
        if (null == doc)
            return result;
        var dfvs = scope.TargetElementFormat!.DocumentFieldViewSettings.GetFirstFieldViewSettings<DocumentFieldViewSettings>(tokenSplit[1]);
        if (null == dfvs)
            return result;

        // Non-numeric formats use the field only when it holds a string; any other value becomes
        // empty.
        string? val = doc[dfvs.Field] as string;

        switch (dfvs.Format)
        {
            case CustomFormats.Number_IntegerNumber:
            case CustomFormats.Number_IntegerNumberNotFormatted:
            case CustomFormats.Number_CurrencyDollarTwoDecimal:
            case CustomFormats.Number_CurrencyEuroTwoDecimal:
            case CustomFormats.Number_DecimalNumberOneDecimal:
            case CustomFormats.Number_DecimalNumberTwoDecimal:
            case CustomFormats.Number_DecimalNumberThreeDecimal:
            case CustomFormats.Number_CurrencyDollarThreeDecimal:
            case CustomFormats.Number_CurrencyEuroThreeDecimal:
                // A missing or non-decimal value counts as 0, so integer formats give "0".
                decimal dec = doc[dfvs.Field] as decimal? ?? 0;
                switch (dfvs.Format)
                {
                    case CustomFormats.Number_IntegerNumber:
                    case CustomFormats.Number_IntegerNumberNotFormatted:
                        val = Convert.ToInt32(dec).ToString();
                        break;
                    default:
                        val = dec.ToString();
                        break;
                }

                break;
        }

        val ??= string.Empty;

        return result.Replace("{" + token + "}", val);
    }

    private static string replaceFileAttachmentFields(string result, string token, string[] tokenSplit, string? value,
        string[]? attachments)
    {
        // Without an attachment list, file tokens are left as they are.
        if (attachments == null)
            return result;

        if (tokenSplit[1].Equals("count", StringComparison.InvariantCultureIgnoreCase))
        {
            // With three attachments, {file.count} becomes "3".
            result = result.Replace("{" + token + "}", attachments.Length.ToString());
        }

        if (tokenSplit[1].Equals("name", StringComparison.InvariantCultureIgnoreCase) || tokenSplit[1].Equals("size", StringComparison.InvariantCultureIgnoreCase))
        {
            // For name or size, the text is rebuilt from the original input value, with one copy
            // per attachment in which only {file.name} is replaced by that attachment's file name.
            // Replacements made earlier in the text are not carried into these copies.
            result = string.Empty;
            foreach (var fileName in attachments)
            {
                result += value!.Replace("{file.name}", System.IO.Path.GetFileName(fileName));
            }
        }

        return result;
    }
}
