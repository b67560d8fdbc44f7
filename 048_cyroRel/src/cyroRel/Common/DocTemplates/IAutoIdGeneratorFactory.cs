/*
 * Creates IAutoIdGenerator instances, which are then set up through their Initialize methods.
 */
namespace cyroRel.Common.DocTemplates
{
    public interface IAutoIdGeneratorFactory
    {
        IAutoIdGenerator Create();
    }
}
