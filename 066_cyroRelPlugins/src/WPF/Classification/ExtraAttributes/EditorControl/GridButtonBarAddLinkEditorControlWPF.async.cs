/*
 * Handles a selection change in the link combo by looking up the chosen SEQID in the records that
 * GetFactoryControl loaded into _lookupData. Every column of the matching record is then copied
 * into the combo's data context dictionary.
 */
using System.ComponentModel.Composition;
using System.Linq;

using Curion.WPF.Controls.Form;

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;

using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    public partial class GridButtonBarAddLinkEditorControlWPF
    {
        protected void selectionChanged(object sender)
        {
            if (sender is Infragistics.Controls.Editors.XamComboEditor combo)
            {
                string seqid = combo.SelectedValue as string;
                if (!string.IsNullOrEmpty(seqid))
                {
                    var context = (combo.DataContext as ObservableDictionary<string, object>);
                    // Only the first record whose SEQID equals the selected value is used; with no
                    // match the context is left unchanged.
                    var val = _lookupData.FirstOrDefault(l => l["SEQID"] == seqid);
                    if (val != null)
                    {
                        foreach (var key in val.Keys)
                        {
                            context[key] = val[key];
                        }
                    }
                }
            }
        }

    }
}
