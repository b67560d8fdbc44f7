namespace cyroRel.Plugins.Classification.ExtraAttributes.EAValidation
{
    /// <summary>
    /// The MEF metadata view ValidationRulesLoader imports the validation rules with
    /// (ExportFactory&lt;IExtraAttributesValidationRule, IExtraAttributesValidationRuleMetadata&gt;). Its members are
    /// the ExportMetadata keys the rules carry ("Name", "Description").
    /// </summary>
    public interface IExtraAttributesValidationRuleMetadata
    {
        string Name { get; }
        string Description { get; }
    }
}
