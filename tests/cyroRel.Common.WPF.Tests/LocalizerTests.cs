using cyroRel.Common.WPF.Services.ContextMenuManager;
using L = cyroRel.Resources.Localization;

namespace cyroRel.Common.WPF.Tests;

public class LocalizerTests
{
    [Fact]
    public void TryLocalizeByType_ResolvesDollarKeysFromTheCallersAssembly()
    {
        var localizer = new Localizer();

        var found = new LocalizerResult();
        localizer.TryLocalizeByType("$ActivateDocument_Locked", typeof(L), "menu ", found);
        Assert.Equal(L.ActivateDocument_Locked, found.Result);

        // text without '$' passes through unchanged, even without a type
        var plain = new LocalizerResult();
        localizer.TryLocalizeByType("Save", null, "menu ", plain);
        Assert.Equal("Save", plain.Result);

        var missing = new LocalizerResult();
        localizer.TryLocalizeByType("$NoSuchKey", typeof(L), "menu ", missing);
        Assert.False(missing.HasResult);
        Assert.NotEmpty(missing.Log);
    }
}
