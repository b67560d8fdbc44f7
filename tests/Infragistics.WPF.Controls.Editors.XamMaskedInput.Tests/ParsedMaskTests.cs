using System.Globalization;
using Infragistics.Controls.Editors;

namespace Infragistics.WPF.Controls.Editors.XamMaskedInput.Tests;

// The web server (065) unmasks currency values with the mask "€ {double:-15.2:c}" (Raw) and shows them with IncludeLiterals.
public class ParsedMaskTests
{
    private static readonly CultureInfo EnUs = CultureInfo.GetCultureInfo("en-US");

    [Fact]
    public void Raw_StripsLiteralsAndGroupSeparators_SoTheResultParses()
    {
        var raw = new ParsedMask("€ {double:-15.2:c}", EnUs).ApplyMask("€ 1,234.50", InputMaskMode.Raw);

        Assert.Equal("1234.50", raw);
        Assert.Equal(1234.50m, decimal.Parse(raw, EnUs));
    }

    [Fact]
    public void IncludeLiterals_GroupsAndPadsTheFraction()
    {
        Assert.Equal("€ 1,234.50", new ParsedMask("€ {double:-15.2:c}", EnUs).ApplyMask("1234.5", InputMaskMode.IncludeLiterals));
    }

    [Fact]
    public void Raw_UsesTheCulturesDecimalSeparator()
    {
        var cs = CultureInfo.GetCultureInfo("cs-CZ");

        Assert.Equal("-1234,5", new ParsedMask("{double:-15.2:c}", cs).ApplyMask("-1234,5", InputMaskMode.Raw));
    }

    [Fact]
    public void NumberLongerThanTheSection_IsRejected()
    {
        Assert.Equal(string.Empty, new ParsedMask("{double:3.2}", EnUs).ApplyMask("12345.1", InputMaskMode.Raw));
    }

    [Fact]
    public void DigitPlaceholders_KeepLiteralsOnlyWhenAsked()
    {
        var mask = new ParsedMask("###-###", EnUs);

        Assert.Equal("123-456", mask.ApplyMask("123456", InputMaskMode.IncludeLiterals));
        Assert.Equal("123456", mask.ApplyMask("123-456", InputMaskMode.Raw));
    }
}
