/*
 * Calls two extra-attribute validation rules directly with a form dictionary, a rule argument and
 * a value, then reads IsValid and ErrorContent from the result.
 */
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Tests;

public class ValidationRuleTests
{
    [Fact]
    public void RegularExpression_rule_accepts_a_match_and_rejects_other_text_with_a_message()
    {
        var rule = new RegularExpressionValidationRule();
        var form = new ObservableDictionary<string, object>();

        // The pattern is anchored, so only exactly five digits pass; "1234a" fails on its last
        // character.
        Assert.True(rule.Validate(form, "^[0-9]{5}$", "12345").IsValid);

        var failed = rule.Validate(form, "^[0-9]{5}$", "1234a");
        Assert.False(failed.IsValid);
        Assert.False(string.IsNullOrEmpty(failed.ErrorContent as string));
    }

    [Fact]
    public void DateHigherThan_rule_compares_with_the_named_field_strictly()
    {
        var rule = new DateHigherThanValidationRule();
        // The rule argument names a form field, and that field's value is the date the checked
        // value must exceed.
        var form = new ObservableDictionary<string, object> { ["StartDate"] = new DateTime(2024, 5, 1) };

        Assert.True(rule.Validate(form, "StartDate", new DateTime(2024, 5, 2)).IsValid);
        // Equal dates fail, so the comparison is strict: 2 May passes against 1 May, but 1 May
        // does not.
        Assert.False(rule.Validate(form, "StartDate", new DateTime(2024, 5, 1)).IsValid);
        // the compared field is not in the form: the rule fails
        Assert.False(rule.Validate(form, "EndDate", new DateTime(2024, 5, 2)).IsValid);
    }
}
