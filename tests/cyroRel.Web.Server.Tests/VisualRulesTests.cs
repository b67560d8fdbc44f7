using cyroRel.API;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.EnterpriseServices;

namespace cyroRel.Web.Server.Tests;

public class VisualRulesTests
{
    [Fact]
    public void Two_colour_rules_on_one_form_field_keep_the_first_colour()
    {
        var form = new FormResultDTO { Fields = [new FormFieldDTO { Name = "Status", Value = "open" }] };
        var defaults = new DefaultsDTO
        {
            VisualRules =
            [
                new VisualRuleConfigDTO { TargetNames = ["Status"], Color = "red" },
                new VisualRuleConfigDTO { TargetNames = ["Status"], Color = "blue" }
            ]
        };

        form.ApplyVisualRules(new TokenizerEx(null), defaults);

        Assert.Equal("red", form.Fields[0].Extra["color"]);
    }
}
