/*
 * Generic contract for a Clone method that returns a copy typed as T.
 */
namespace cyroRel.Web.Domain
{
    public interface ICloneable<T>
    {
        T Clone();
    }
}
