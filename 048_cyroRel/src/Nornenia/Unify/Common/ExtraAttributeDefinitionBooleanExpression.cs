namespace Nornenia.Unify.Common
{
    /// <summary>A boolean condition of an extra attribute ("true", "false" or an expression over the form).</summary>
    [Serializable]
    public class ExtraAttributeDefinitionBooleanExpression
    {
        public string Value { get; set; }

        public override string ToString() => Value ?? string.Empty;
    }
}
