using System.Globalization;
using cyroRel.Utils;
using cyroRel.Utils.CommandLine;

namespace cyroRel.Utils.Tests;

public class UtilsTests
{
    [Fact]
    public void ArgumentParser_FindsValuesSwitchesAndMissingArguments()
    {
        var parser = new ArgumentParser(
            new[] { "/User:alice", "/verbose", "/count:3" },
            new ArgumentSpec("user"), new ArgumentSpec("verbose"), new ArgumentSpec("count"), new ArgumentSpec("missing"));

        Assert.Equal("alice", parser.Locate<string>("user"));   // name compared ignoring case by default
        Assert.True(parser.Locate<bool>("verbose"));             // a switch without value
        Assert.Equal(3, parser.Locate<int>("count"));
        Assert.Null(parser.Locate<string>("missing"));
    }

    [Fact]
    public void ArgumentParser_NumericSwitchAsLastArgumentGivesOne()
    {
        var parser = new ArgumentParser(new[] { "/verbose", "/count" }, new ArgumentSpec("verbose"), new ArgumentSpec("count"));

        Assert.Equal(1, parser.Locate<int>("count"));
    }

    [Fact]
    public void FormattedLogValues_LiteralClosingBraceBeforePlaceholder()
    {
        var values = new FluentLoggerExtensions.FormattedLogValues("a } b {x}", 5);

        Assert.Equal("a } b 5", values.ToString());
    }

    [Fact]
    public async Task Step_TwoWaitersTimeOutOnUnreachedStep()
    {
        var step = new Step();
        var waits = Task.WhenAll(new[] { 0, 1 }.Select(_ => Task.Run(() => step.Wait(1, TimeSpan.FromMilliseconds(200)))));

        Assert.Same(waits, await Task.WhenAny(waits, Task.Delay(TimeSpan.FromSeconds(10))));
        Assert.All(await waits, Assert.False);
    }

    [Fact]
    public void HashUtil_ComputesKnownDigests()
    {
        var util = new HashUtil();
        Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", util.ComputeHashHex(HashName.SHA256, "abc"));
        using var md5 = util.Create("md5");
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", util.ComputeHash(md5, "abc").ToHexString());
    }

    [Fact]
    public void Retry_SucceedsAfterFailures_AndRethrowsTheSameFailureOnce()
    {
        var calls = 0;
        var result = CommonHelper.Retry(() => ++calls < 3 ? throw new InvalidOperationException("busy") : "done", 3, (TimeSpan?)null);
        Assert.Equal("done", result);
        Assert.Equal(3, calls);

        calls = 0;
        Func<string> failing = () => { calls++; throw new InvalidOperationException("down"); };
        var ex = Assert.Throws<InvalidOperationException>(() => CommonHelper.Retry(failing, 2, (TimeSpan?)null));
        Assert.Equal("down", ex.Message);
        Assert.Equal(2, calls);
    }

    [Fact]
    public void FormatDuration_UsesResourceTextsWhenLocalized()
    {
        var old = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        try
        {
            var d = new TimeSpan(1, 2, 1, 4);
            Assert.Equal("1 day 2 hours 1 minute 4 seconds", d.FormatDuration(includeDays: true, localize: true));
            Assert.Equal("26h 1m 4s", d.FormatDuration());
            Assert.Equal("<not set>", ((TimeSpan?)null).FormatDuration(localize: true));
        }
        finally { CultureInfo.CurrentUICulture = old; }
    }
}
