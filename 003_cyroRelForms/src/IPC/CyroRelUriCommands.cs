/*
 * Commands a cyroRel URI can carry, such as browse, search and preview.
 */
namespace cyroRel.Forms.IPC;

public enum CyroRelUriCommands
{
    browse,
    search,
    archive,
    preview,
    properties,
    edit,
    browsewf,
    commandaction
}
