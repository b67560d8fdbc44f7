/*
 * Picks a form builder from the layout string: simple when empty, XML when it starts with
 * "<layout>" in any case, otherwise MakeCsvForm.
 */
using Curion.WPF.Controls.Form;

namespace cyroRel.Plugins.WPF.WpfHelpers;

public static class WpfForm
{
    public static IMakeForm FormMaker(string layout = null)
    {
        if (string.IsNullOrEmpty(layout)) return new MakeSimpleForm();
        return layout.StartsWith("<layout>", System.StringComparison.InvariantCultureIgnoreCase)
            ? new MakeXmlForm { LayoutXML = layout }
            : new MakeCsvForm { LayoutText = layout };
    }
}
