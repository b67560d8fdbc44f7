namespace cyroRel.Archive.API
{
	/// <summary>Comparison names of the archive API generation the ILM code was written against (= SearchOperator).</summary>
	public static class CompareOperator
	{
		public const Nornenia.Archive.SearchOperator Equal = Nornenia.Archive.SearchOperator.Equal;
	}
}
