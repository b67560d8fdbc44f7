/*
 * Argument names of a cyroRel URI, numbered from zero starting with environmentname.
 */
namespace cyroRel.Forms.IPC;

public enum CyroRelUriArguments
{
    environmentname=0,
    uri,
    uris,
    sp,
    url,
    name,
    option,
    param
}
