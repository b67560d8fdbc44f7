/*
 * Lets subclasses expose a comparison operator both as an enum value and as its name.
 */
namespace cyroRel.Web.Domain.DTO
{
    public abstract class ComparisonOperatorFlagBase
    {
        public ComparisonOperator ComparisonOperatorFlag { get; set; }

        public string Operator
        {
            get => ComparisonOperatorFlag.ToString();
            // Parsing ignores case; unparsable text, including null, becomes the enum's default
            // value instead of throwing.
            set => ComparisonOperatorFlag = System.Enum.TryParse(value, true, out ComparisonOperator op)
                ? op
                : default(ComparisonOperator);
        }
    }

}
