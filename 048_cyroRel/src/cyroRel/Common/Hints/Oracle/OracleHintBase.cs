namespace cyroRel.Common.Hints.Oracle
{
    public abstract class OracleHintBase : HintBase
    {
        public static string BuildHint(QueryBlockName queryBlockName, string hints)
        {
            if (string.IsNullOrWhiteSpace(hints))
            {
                // The query block name always comes first, so other hints in the comment can refer
                // to it.
                return $" /*+ QB_NAME({ queryBlockName }) */ ";
            }
            else
            {
                return $" /*+ QB_NAME({ queryBlockName }) {hints} */ ";
            }
        }
    }
}
