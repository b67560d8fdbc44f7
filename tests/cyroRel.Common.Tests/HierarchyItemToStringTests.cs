/*
 * Checks that HierarchyItem.ToString writes each member as Name='value', with '<null>' for a null
 * value and a list as its items in brackets, separated by commas.
 */
using Nornenia.Unify.Common;

namespace cyroRel.Common.Tests;

public class HierarchyItemToStringTests
{
    [Fact]
    public void ToString_prints_null_members_and_lists_through_ToStringEx()
    {
        var item = new HierarchyItem { WebDavName = "Contract.pdf", ImportName = null, CustomStatus = new List<string> { "red", "urgent" } };

        var text = item.ToString();

        Assert.Contains("WebDavName='Contract.pdf'", text);
        Assert.Contains("ImportName='<null>'", text);
        Assert.Contains("CustomStatus='[red, urgent]'", text);
    }
}
