/*
 * Declares an empty internal class with only a parameterless constructor.
 */
namespace cyroRel.Utils.WPF.zz.AdornerControl;

internal class FileName
{
    public FileName()
    {
    }
}
