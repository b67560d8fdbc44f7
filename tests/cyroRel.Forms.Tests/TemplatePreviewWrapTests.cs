using System.Reflection;
using cyroRel.Forms.Controls.Admin.Templates;

namespace cyroRel.Forms.Tests;

// TemplatesViewModel: the header and footer fragments of the global mail template are completed to one MJML document
// for the preview.
public class TemplatePreviewWrapTests
{
    [Fact]
    public void The_mail_footer_fragment_gets_the_opening_tags()
    {
        var wrap = typeof(TemplatesViewModel).GetMethod("WrapGlobalMailTemplateForPreview", BindingFlags.NonPublic | BindingFlags.Static)!;
        var footer = "<mj-section><mj-column><mj-text>Footer</mj-text></mj-column></mj-section></mj-wrapper></mj-body></mjml>";

        Assert.Equal("<mjml><mj-body><mj-wrapper>" + footer, wrap.Invoke(null, new object[] { "hs.cyrorel.mail.footer", footer }));
    }
}
