/*
 * Picks which field view settings buttons apply: element, document or plugin.
 */
namespace cyroRel.Forms.Controls.FieldSelection;

public enum FieldViewSettingsButtonsMode
{
    Element,
    Document,
    Plugin
}
