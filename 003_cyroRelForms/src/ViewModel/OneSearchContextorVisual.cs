/*
 * Declares a class with no members beyond a parameterless constructor.
 */
namespace cyroRel.Forms.ViewModel
{
    public class OneSearchContextorVisual
    {
        public OneSearchContextorVisual() { }
    }
}
