namespace cyroRel.Common
{
    /// <summary>
    /// Factory that builds IItemValidations
    /// </summary>
    public interface IItemValidationsFactory
    {
        /// <summary>
        /// Build IItemValidations
        /// </summary>
        (IItemValidations imvObj, IItemValidationUtils imvUObj) Build(object payload);
    }
}
