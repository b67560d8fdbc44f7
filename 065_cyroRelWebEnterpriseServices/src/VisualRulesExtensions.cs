/*
 * Decorates four kinds of result objects with icons, map markers and colours that come from the
 * configured visual rules: document result rows, a single form, a search result row and the rows
 * of an embedded grid. For each row and rule, the names and the string-converted values of the row
 * are paired by position, and getRuleSet picks the first matching rule set. getIcon, getMarker and
 * getColor then merge that set with the rule's own settings. URLs and colours are expanded by the
 * tokenizer against the row's values and attached to every target column, or stored in a form
 * field's Extra dictionary. An earlier rule's result is never overwritten by a later one.
 */
using cyroRel.API;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.EnterpriseServices.Helpers;

namespace cyroRel.Web.EnterpriseServices;

public static class VisualRulesExtensions
{
    /// <summary>
    /// Processes every row of a document result; each row is read and written as a positional
    /// List&lt;object&gt; whose index i lines up with Cols[i], so columns and row entries must stay
    /// in the same order.
    /// </summary>
    public static void ApplyVisualRules(this DocsResultDTO docs, TokenizerEx tokenizer, DefaultsDTO defaults)
    {
        // This check runs before the null guards, so a call with no visual rules configured
        // returns quietly even when docs or tokenizer is null.
        if (defaults?.VisualRules?.Any() != true)
            return;

        ArgumentNullException.ThrowIfNull(docs, "docs");
        ArgumentNullException.ThrowIfNull(tokenizer, "tokenizer");

        foreach (var row in docs.Rows)
        {
            var rowResult = (DocRowResultDTO)docs.Rows[row.Key];

            foreach (var rule in defaults.VisualRules)
            {
                // ruleSet is null when no rule set matches; the getters below then fall back to
                // the rule-level image and colour alone.
                var ruleSet = getRuleSet(rule, docs.getNames(), docs.getValues(row.Key));
                var icon = getIcon(rule, ruleSet);
                var marker = getMarker(rule, ruleSet);
                var color = getColor(rule, ruleSet);

                // The token data is built only after the rule has produced something, so rules
                // that yield nothing cost no dictionary.
                if (icon == null && marker == null && color == null)
                    continue;

                // Maps each column name to its comparable string, for use in URL and colour
                // templates; two columns with the same name make ToDictionary throw.
                var data = docs.Cols.Select((a, i) => new TokenizerData
                    {
                        Name = a.Name,
                        Value = getComparable(((List<object>)rowResult)[i])
                    })
                    .ToDictionary(a => a.Name, a => (object)a.Value);

                if (icon?.Url != null)
                {
                    // getIcon returns a new object on each call, so replacing Url here leaves the
                    // configured template unchanged for the next row.
                    icon.Url = tokenizer.Parse(icon.Url, null, null, null, data);
                }

                if (marker?.Url != null)
                {
                    marker.Url = tokenizer.Parse(marker.Url, null, null, null, data);
                }

                if (color != null)
                {
                    color = tokenizer.Parse(color, null, null, null, data);
                }

                foreach (var commonName in rule.TargetNames)
                {
                    var col = docs.Cols.FindIndex(k => k.Name.Equals(commonName, StringComparison.OrdinalIgnoreCase));

                    if (col == -1)
                        continue;

                    var attribute = ((List<object>)rowResult)[col];

                    // Wrapping keeps the original value inside the DTO, and getComparable unwraps
                    // it, so later rules still filter on the raw value.
                    if (attribute is not SummaryAttributeValueVisualRulesDTO)
                        attribute = new SummaryAttributeValueVisualRulesDTO(attribute);

                    var visualRulesAttributeValue = (SummaryAttributeValueVisualRulesDTO)attribute;

                    // Only empty slots are filled: if rule 1 set an icon on a column, rule 2's
                    // icon for the same column is ignored, while its colour can still be added.
                    if (icon != null && visualRulesAttributeValue.Icon == null)
                        visualRulesAttributeValue.Icon = icon;

                    if (marker != null && visualRulesAttributeValue.Marker == null)
                        visualRulesAttributeValue.Marker = marker;

                    if (color != null && visualRulesAttributeValue.Color == null)
                        visualRulesAttributeValue.Color = color;

                    ((List<object>)rowResult)[col] = visualRulesAttributeValue;
                }
            }
        }
    }

    /// <summary>
    /// Forms have no rows, so each rule is evaluated once against the combined fields and
    /// attributes, and its results go into each target's Extra dictionary rather than into a
    /// wrapped value.
    /// </summary>
    public static void ApplyVisualRules(this FormResultDTO form, TokenizerEx tokenizer, DefaultsDTO defaults)
    {
        if (defaults?.VisualRules?.Any() != true)
            return;

        ArgumentNullException.ThrowIfNull(form, "form");
        ArgumentNullException.ThrowIfNull(tokenizer, "tokenizer");

        foreach (var rule in defaults.VisualRules)
        {
            var ruleSet = getRuleSet(rule, form.getNames(), form.getValues());
            var icon = getIcon(rule, ruleSet);
            var marker = getMarker(rule, ruleSet);
            var color = getColor(rule, ruleSet);

            if (icon == null && marker == null && color == null)
                continue;

            // Union removes pairs that are equal under TokenizerData's equality. A field and an
            // attribute both named Status with value open collapse into one entry. Values open and
            // closed stay as two entries, and ToDictionary then throws on the duplicate key.
            var data = form.Fields.Select((ip, i) => new TokenizerData
                    {
                        Name = ip.Name,
                        Value = getComparable(ip.Value)
                    })
                .Union(form.Attributes
                    ?.Select(ea => new TokenizerData
                    {
                        Name = ea.Name,
                        Value = getComparable(ea.Value)
                    }) ?? [])
                .ToDictionary(a => a.Name, a => (object)a.Value);

            if (icon?.Url != null)
            {
                icon.Url = tokenizer.Parse(icon.Url, null, null, null, data);
            }

            if (marker?.Url != null)
            {
                marker.Url = tokenizer.Parse(marker.Url, null, null, null, data);
            }

            if (color != null)
            {
                color = tokenizer.Parse(color, null, null, null, data);
            }

            // One target name may match both a field and an attribute, and then both receive the
            // same extras.
            foreach (var commonName in rule.TargetNames)
            {
                var fieldField = form.Fields?.FirstOrDefault(f =>
                    f.Name?.Equals(commonName, StringComparison.OrdinalIgnoreCase) ?? false);
                var fieldAttribute = form.Attributes?.FirstOrDefault(f =>
                    f.Name?.Equals(commonName, StringComparison.OrdinalIgnoreCase) ?? false);

                if (fieldField == null && fieldAttribute == null)
                    continue;

                if (fieldField != null)
                {
                    // addExtra ignores null values, so only the parts this rule actually produced
                    // are stored.
                    addExtra(fieldField, "icon", icon);
                    addExtra(fieldField, "marker", marker);
                    addExtra(fieldField, "color", color);
                }

                if (fieldAttribute != null)
                {
                    addExtra(fieldAttribute, "icon", icon);
                    addExtra(fieldAttribute, "marker", marker);
                    addExtra(fieldAttribute, "color", color);
                }
            }
        }
    }

    /// <summary>
    /// A search row is a flat list of attributes, so the token data does not depend on the rule and
    /// is built once before the rule loop.
    /// </summary>
    public static void ApplyVisualRules(this SearchResultRowDTO row, TokenizerEx tokenizer, DefaultsDTO defaults)
    {
        if (defaults?.VisualRules?.Any() != true)
            return;

        ArgumentNullException.ThrowIfNull(row, "row");
        ArgumentNullException.ThrowIfNull(tokenizer, "tokenizer");

        // Blank names are filtered out because they cannot serve as tokens; duplicate non-blank
        // names would still make ToDictionary throw.
        var data = row.Attributes.Where(a => !string.IsNullOrWhiteSpace(a.Name))
            .ToDictionary(a => a.Name, a => (object)getComparable(a.Value));

        foreach (var rule in defaults.VisualRules)
        {
            var ruleSet = getRuleSet(rule, row.getNames(), row.getValues());
            var icon = getIcon(rule, ruleSet);
            var marker = getMarker(rule, ruleSet);
            var color = getColor(rule, ruleSet);

            if (icon == null && marker == null && color == null)
                continue;

            if (icon?.Url != null)
            {
                icon.Url = tokenizer.Parse(icon.Url, null, null, null, data);
            }

            if (marker?.Url != null)
            {
                marker.Url = tokenizer.Parse(marker.Url, null, null, null, data);
            }

            if (color != null)
            {
                color = tokenizer.Parse(color, null, null, null, data);
            }

            foreach (var commonName in rule.TargetNames)
            {
                // As in the data built above, an attribute with a null Name is not matched.
                var attribute = row.Attributes.FirstOrDefault(a => a.Name?.Equals(commonName, StringComparison.OrdinalIgnoreCase) ?? false);

                if (attribute == null)
                    continue;

                // The attribute is an object held by the row, so setting its Value updates the row
                // directly; the list-based overloads have to write back by index instead.
                if (attribute.Value is not SummaryAttributeValueVisualRulesDTO)
                    attribute.Value = new SummaryAttributeValueVisualRulesDTO(attribute.Value);

                var visualRulesAttributeValue = (SummaryAttributeValueVisualRulesDTO)attribute.Value;

                if (icon != null && visualRulesAttributeValue.Icon == null)
                    visualRulesAttributeValue.Icon = icon;

                if (marker != null && visualRulesAttributeValue.Marker == null)
                    visualRulesAttributeValue.Marker = marker;

                if (color != null && visualRulesAttributeValue.Color == null)
                    visualRulesAttributeValue.Color = color;
            }
        }
    }

    /// <summary>
    /// Same per-row procedure as the document overload, but each grid row is used directly as an
    /// indexable list aligned with Columns.
    /// </summary>
    public static void ApplyVisualRules(this ExtraAttributesEmbeddedGridDTO grid, TokenizerEx tokenizer, DefaultsDTO defaults)
    {
        if (defaults?.VisualRules?.Any() != true)
            return;

        ArgumentNullException.ThrowIfNull(grid, "grid");
        ArgumentNullException.ThrowIfNull(tokenizer, "tokenizer");

        // The select pairs each row with its position, because getValues looks the row up again by
        // index.
        foreach (var (row, rowId) in grid.Rows.Select((row, rowId) => (row, rowId)))
        foreach (var rule in defaults.VisualRules)
        {
            var ruleSet = getRuleSet(rule, grid.getNames(), grid.getValues(rowId));
            var icon = getIcon(rule, ruleSet);
            var marker = getMarker(rule, ruleSet);
            var color = getColor(rule, ruleSet);

            if (icon == null && marker == null && color == null)
                continue;

            var data = grid.Columns.Select((a, i) => new TokenizerData
                    {
                        Name = a.Name,
                        Value = getComparable(row[i])
                    })
                .ToDictionary(a => a.Name, a => (object)a.Value);

            if (icon?.Url != null)
            {
                icon.Url = tokenizer.Parse(icon.Url, null, null, null, data);
            }

            if (marker?.Url != null)
            {
                marker.Url = tokenizer.Parse(marker.Url, null, null, null, data);
            }

            if (color != null)
            {
                color = tokenizer.Parse(color, null, null, null, data);
            }

            foreach (var commonName in rule.TargetNames)
            {
                var col = grid.Columns.FindIndex(k => k.Name.Equals(commonName, StringComparison.OrdinalIgnoreCase));

                if (col == -1)
                    continue;

                var attribute = row[col];

                if (attribute is not SummaryAttributeValueVisualRulesDTO)
                    attribute = new SummaryAttributeValueVisualRulesDTO(attribute);

                var visualRulesAttributeValue = (SummaryAttributeValueVisualRulesDTO)attribute;

                if (icon != null && visualRulesAttributeValue.Icon == null)
                    visualRulesAttributeValue.Icon = icon;

                if (marker != null && visualRulesAttributeValue.Marker == null)
                    visualRulesAttributeValue.Marker = marker;

                if (color != null && visualRulesAttributeValue.Color == null)
                    visualRulesAttributeValue.Color = color;

                // The new wrapper is written back into the row so that later rules, and callers,
                // see it.
                row[col] = visualRulesAttributeValue;
            }
        }
    }

    /// <summary>
    /// Each getNames must list names in the same order that the matching getValues lists values,
    /// since getRuleSet pairs them by position.
    /// </summary>
    private static IEnumerable<string> getNames(this SearchResultRowDTO row)
    {
        return row?.Attributes.Select(r => r.Name);
    }

    private static IEnumerable<string> getNames(this FormResultDTO form)
    {
        // Fields come first, then attributes, in the same order as in the form's getValues.
        return form?.Fields.Select(f => f.Name)
            .Concat(form?.Attributes?.Select(f => f.Name) ?? []);
    }

    private static IEnumerable<string> getNames(this DocsResultDTO docs)
    {
        return docs.Cols.Select(d => d.Name);
    }

    private static IEnumerable<string> getNames(this ExtraAttributesEmbeddedGridDTO grid)
    {
        return grid.Columns.Select(g => g.Name);
    }

    private static IEnumerable<string> getValues(this SearchResultRowDTO row)
    {
        // Values are passed through getComparable so that filters compare plain strings, whatever
        // the stored type.
        return row?.Attributes.Select(r => getComparable(r.Value));
    }

    private static IEnumerable<string> getValues(this FormResultDTO form)
    {
        return form?.Fields.Select(f => getComparable(f.Value))
            .Concat(form?.Attributes?.Select(f => getComparable(f.Value)) ?? []);
    }

    private static IEnumerable<string> getValues(this DocsResultDTO docs, int rowId)
    {
        // Looks the row up again by key, so rowId must be a key present in Rows.
        return ((DocRowResultDTO)docs.Rows[rowId]).Select(d => getComparable(d));
    }

    private static IEnumerable<string> getValues(this ExtraAttributesEmbeddedGridDTO grid, int rowId)
    {
        return grid.Rows[rowId].Select(g => getComparable(g));
    }

    /// <summary>
    /// Example: names Status and Type with values open and A. Filter Status=OPEN passes, but filter
    /// Type=open fails because Type is paired with A. Zip stops at the shorter sequence, so an
    /// unmatched trailing name is never tested.
    /// </summary>
    private static VisualRuleSetConfigDTO getRuleSet(VisualRuleConfigDTO visualRule, IEnumerable<string> names,
        IEnumerable<string> values)
    {
        // With no rule sets or no names, null is returned, which leaves only the rule-level
        // settings.
        if (visualRule?.Rules?.Any() != true || names == null || values == null)
            return null;

        // The first rule set whose filters all pass wins, and a set with null Filters always
        // matches. A filter passes when some field has its name and that same field has its value,
        // pairing each name with the value at the same position.
        return visualRule.Rules.FirstOrDefault(rule =>
            rule.Filters == null || rule.Filters.All(filter =>
                names.Zip(values).Any(pair => filter.Name.Equals(pair.First, StringComparison.OrdinalIgnoreCase) &&
                    filter.Value.Equals(pair.Second, StringComparison.OrdinalIgnoreCase))));
    }

    /// <summary>
    /// If the matched set has IconImage x.png, it wins over the rule's own image, but Size always
    /// comes from the rule. A rule with no TargetNames yields null, since there would be nowhere to
    /// apply the icon.
    /// </summary>
    private static VisualRulesIconDTO getIcon(VisualRuleConfigDTO visualRule, VisualRuleSetConfigDTO ruleSet)
    {
        if (visualRule?.TargetNames == null || (ruleSet?.IconImage == null && visualRule.IconImage == null))
            return null;

        return new VisualRulesIconDTO
        {
            Url = ruleSet?.IconImage ?? visualRule.IconImage,
            Size = visualRule.IconSize
        };
    }

    /// <summary>
    /// Same merge as getIcon: the image can come from the rule set, while Size and Anchor always
    /// come from the rule.
    /// </summary>
    private static VisualRulesMarkerDTO getMarker(VisualRuleConfigDTO visualRule, VisualRuleSetConfigDTO ruleSet)
    {
        if (visualRule?.TargetNames == null || (ruleSet?.MarkerImage == null && visualRule.MarkerImage == null))
            return null;

        return new VisualRulesMarkerDTO
        {
            Url = ruleSet?.MarkerImage ?? visualRule.MarkerImage,
            Size = visualRule.MarkerSize,
            Anchor = visualRule.MarkerAnchor
        };
    }

    private static string getColor(VisualRuleConfigDTO visualRule, VisualRuleSetConfigDTO ruleSet)
    {
        // A colour set on the matched rule set overrides the rule-level colour. As in getIcon and
        // getMarker, a rule without targets yields null.
        if (visualRule?.TargetNames == null)
            return null;

        // When neither the set nor the rule has a colour, null is returned, and the caller then
        // skips colour for this rule.
        return ruleSet?.Color ?? visualRule.Color;
    }

    /// <summary>
    /// Turns stored values into the strings used both for filter matching and as token data.
    /// Wrappers are unwrapped recursively; true becomes "true", and the double 3.5 becomes "3.50",
    /// since "F" in the invariant culture uses two decimals. Null gives null.
    /// </summary>
    private static string getComparable(object value)
    {
        switch (value)
        {
            case SummaryAttributeValueVisualRulesDTO visualRulesDto:
                return getComparable(visualRulesDto.Value);
            case LookupValue lkValue:
                // A lookup compares on its K part when that is present and falls back to T
                // otherwise.
                return getComparable(lkValue.K ?? lkValue.T);
            case Dictionary<string, string> keyValues:
                // A dictionary carrying neither K nor T throws KeyNotFoundException from the
                // indexer.
                return getComparable(keyValues.TryGetValue("K", out var key) ? key : keyValues["T"]);
            case bool boolValue:
                return boolValue.ToString().ToLowerInvariant();
            case double dblValue:
                return dblValue.ToString("F", System.Globalization.CultureInfo.InvariantCulture);
            case string strValue:
                return strValue;
            default:
                return value?.ToString();
        }
    }

    /// <summary>
    /// Compares two values through getComparable without regard to case, so true and "TRUE" are
    /// equal; when A converts to null the result is false, even if B is null too.
    /// </summary>
    public static bool CompareIgnoreCase(object A, object B)
    {
        return getComparable(A)?.Equals(getComparable(B), StringComparison.OrdinalIgnoreCase) ?? false;
    }

    /// <summary>
    /// Creates the Extra dictionary when it is missing; the result is true whenever field and value
    /// are non-null, whether or not the key was new.
    /// </summary>
    private static bool addExtra(IFieldDefinitionWithExtras field, string key, object value)
    {
        if (field == null || value == null)
            return false;

        field.Extra ??= new Dictionary<string, object>();
        // The first rule that sets a key on a form field keeps it; later rules leave it as is.
        field.Extra.TryAdd(key, value);

        return true;
    }

    /// <summary>
    /// Gives name and value pairs value equality, which the Union in the form overload relies on to
    /// merge identical field and attribute entries.
    /// </summary>
    private class TokenizerData : IEquatable<TokenizerData>
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public bool Equals(TokenizerData other)
        {
            return other != null && Name == other.Name && Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TokenizerData);
        }

        /// <summary>
        /// The hash is built from the same two members as Equals, so equal items fall into the same
        /// bucket when Union removes duplicates.
        /// </summary>
        public override int GetHashCode()
        {
            return (Name, Value).GetHashCode();
        }
    }
}
