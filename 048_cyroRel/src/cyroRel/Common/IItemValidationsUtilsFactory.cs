namespace cyroRel.Common
{
    /// <summary>
    /// Factory that builds IItemValidationUtils
    /// </summary>
    public interface IItemValidationsUtilsFactory
    {
        /// <summary>
        /// Build IItemValidationUtils
        /// </summary>
        IItemValidationUtils Build(object payload);
    }
}
