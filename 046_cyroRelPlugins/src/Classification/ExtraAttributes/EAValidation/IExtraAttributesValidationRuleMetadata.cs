// The MEF metadata view that ValidationRulesLoader imports the validation rules with
// (ExportFactory<IExtraAttributesValidationRule, IExtraAttributesValidationRuleMetadata>). Its members are the
// ExportMetadata keys the rules carry ("Name", "Description").
namespace cyroRel.Plugins.Classification.ExtraAttributes.EAValidation
{
    public interface IExtraAttributesValidationRuleMetadata
    {
        string Name { get; }
        string Description { get; }
    }
}
