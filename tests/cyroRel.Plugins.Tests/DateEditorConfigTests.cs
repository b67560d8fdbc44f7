/*
 * Checks how DateEditorControl.GetConfig chooses between an attribute's stored config and one
 * built from its older FormatParam string.
 */
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.DateEditorControl;

namespace cyroRel.Plugins.Tests;

public class DateEditorConfigTests
{
    [Fact]
    public void GetConfig_keeps_a_stored_config_and_migrates_an_old_format_parameter()
    {
        var editor = new DateEditorControl();
        var stored = new DateEditorControlConfig { DateTimeFormat = DateTimeFormatValues.Time };
        // A stored config comes back as the very same instance.
        Assert.Same(stored, editor.GetConfig(new ExtraAttributeDefinition { Config = stored }));

        // With no Config set, the FormatParam "{date} {longtime}" becomes DateLongTime.
        var migrated = (DateEditorControlConfig)editor.GetConfig(new ExtraAttributeDefinition { FormatParam = "{date} {longtime}" });
        Assert.Equal(DateTimeFormatValues.DateLongTime, migrated.DateTimeFormat);
        // letters inside {...} do not count: "{time}" alone is a time without date
        Assert.Equal(DateTimeFormatValues.Time, ((DateEditorControlConfig)editor.GetConfig(new ExtraAttributeDefinition { FormatParam = "{time}" })).DateTimeFormat);
    }
}
