/*
 * Declares two placement values, Inside and Outside, for adorner controls.
 */
namespace cyroRel.Utils.WPF.AdornerControl
{
    public enum AdornerPlacement
    {
        Inside,
        Outside
    }
}
