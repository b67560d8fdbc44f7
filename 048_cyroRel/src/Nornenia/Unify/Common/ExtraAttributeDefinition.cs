namespace Nornenia.Unify.Common
{
    /// <summary>One attribute (field) of a classification form of the extra-attributes plug-in.</summary>
    [Serializable]
    public class ExtraAttributeDefinition
    {
        public string Name { get; set; }
        public string CommonName { get; set; }
        public string Header { get; set; }
        public string Format { get; set; }
        public string FormatParam { get; set; }
        public string DataSourceName { get; set; }
        public string DataProviderName { get; set; }
        public string SourceName { get; set; }
        public ExtraAttributeConfigBase Config { get; set; }
        public bool IsRequired { get; set; }
        public bool IsReadonly { get; set; }
        public ExtraAttributeDefinitionBooleanExpression IsRequiredExpression { get; set; }
        public ExtraAttributeDefinitionBooleanExpression IsReadonlyExpression { get; set; }
        public bool IsInConfigMode { get; set; }
        public string DefaultValue { get; set; }
        public int MaxLength { get; set; }
        public double Height { get; set; }
        public string ValidationRule { get; set; }
        public string ValidationRuleParam { get; set; }
        /// <summary>Header per culture name (046 ConfigWindow: TryGetValue/indexer, grid binding Localizations[culture]).</summary>
        public LocalizationDictionary Localizations { get; set; } = new LocalizationDictionary();

        /// <summary>The current value of the attribute in the form (not part of the definition's configuration).</summary>
        [field: NonSerialized]
        public object Value { get; set; }

        public override string ToString() => $"ExtraAttributeDefinition: Name='{Name.ToStringEx()}', Format='{Format.ToStringEx()}', DataSourceName='{DataSourceName.ToStringEx()}'";
    }
}
