/*
 * Exposes the integer repository id that a configuration refers to.
 */
namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    public interface IRepositoryIdConfiguration
    {
        int RepositoryId { get; }
    }
}
