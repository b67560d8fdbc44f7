/*
 * Declares services exposing an extra-attributes scope and a repository id.
 */
namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    public interface IBaseServices
    {
        IExtraAttributesScope Scope { get; }
    }

    public interface IRepositoryIdConfiguration
    {
        int RepositoryId { get; }
    }
}
