using cyroRel.Configuration;

namespace cyroRel.Configuration.Tests;

public class SettingsTests
{
    public enum Dock { Left, Right }

    // A settings class as the clients write them: properties registered with defaults.
    private sealed class TestSettings : ApplicationSettings
    {
        public int Width { get; set; }
        public Dock DockPosition { get; set; }
        public double? Top { get; set; }
        public string Custom { get; set; }

        public TestSettings(string key) : base(key, null)
        {
            Settings.Add(new PropertySetting(nameof(Width), this, nameof(Width), 500));
            Settings.Add(new PropertySetting(nameof(DockPosition), this, nameof(DockPosition), Dock.Right));
            Settings.Add(new PropertySetting(nameof(Top), this, nameof(Top), null));
            Settings.Add(new PropertySetting(nameof(Custom), this, nameof(Custom), ""));
        }
    }

    [Fact]
    public void Load_without_stored_values_applies_the_defaults()
    {
        var settings = new TestSettings("defaults-" + Guid.NewGuid().ToString("N"));
        settings.Load();
        Assert.Equal(500, settings.Width);
        Assert.Equal(Dock.Right, settings.DockPosition);
        Assert.Null(settings.Top);
    }

    [Fact]
    public void Saved_values_are_read_back_by_a_new_instance_of_the_same_key()
    {
        ApplicationSettings.CheckConfig();
        var key = "roundtrip-" + Guid.NewGuid().ToString("N");
        var first = new TestSettings(key) { Width = 321, DockPosition = Dock.Left, Top = 12.5, Custom = "a=1;b=2" };
        first.Save();

        var second = new TestSettings(key);
        second.Load();
        Assert.Equal(321, second.Width);
        Assert.Equal(Dock.Left, second.DockPosition);
        Assert.Equal(12.5, second.Top);
        Assert.Equal("a=1;b=2", second.Custom);
    }

    [Fact]
    public void Custom_setting_packs_and_extracts_pairs_dropping_invalid_ones()
    {
        var packed = new Dictionary<string, string?> { ["width"] = "10", ["bad;key"] = "x", ["empty"] = null, ["bad"] = "a=b" }.PackCustomSetting();
        Assert.Equal("width=10;empty=", packed);

        var extracted = "a=1;garbage;b=2;a=3".ExtractCustomSetting();
        Assert.Equal(new Dictionary<string, string> { ["a"] = "3", ["b"] = "2" }, extracted);
    }
}
