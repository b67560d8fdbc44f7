namespace cyroRel.Common.Hints
{
    /// <summary>The hints of one query type; Clone copies every hint.</summary>
    public class HintsCollection : List<HintBase>
    {
        public HintsCollection() { }
        public HintsCollection(IEnumerable<HintBase> hints) : base(hints) { }

        public HintsCollection Clone() => new HintsCollection(this.Select(h => h?.Clone()));

        /// <summary>The hint of this collection equal to the given one, else null.</summary>
        public HintBase this[HintBase hint] => hint == null ? null : this.FirstOrDefault(h => hint.Equals(h));

        /// <summary>
        /// The hint texts of the hints of type T joined with ", " (for table hints only those of the
        /// given table type), e.g. "FORCESEEK, INDEX (IX_1)"; empty when there are none.
        /// </summary>
        public string GenerateString<T>(QueryTableType? tableType = null) where T : HintBase
        {
            var hints = this.OfType<T>();
            if (tableType != null)
                hints = hints.Where(h => h is not MSSQLTableHint table || table.TableType == tableType.Value);
            return string.Join(", ", hints.Select(h => h.Hint()));
        }

        /// <summary>
        /// The Oracle hint texts for one query block, joined with " ": statement hints of that block,
        /// and table hints whose table type has an alias in tableAliases (the alias is set first).
        /// </summary>
        public string GenerateStringOracle(QueryBlockName queryBlockName, Dictionary<QueryTableType, string> tableAliases)
        {
            var texts = new List<string>();
            foreach (var hint in this)
            {
                switch (hint)
                {
                    case Oracle.OracleStatementHint statement when statement.QueryBlockName == queryBlockName:
                        texts.Add(statement.Hint());
                        break;
                    case Oracle.OracleTableHint table when tableAliases != null && tableAliases.TryGetValue(table.TableType, out var alias):
                        table.SetTableAlias(alias);
                        texts.Add(table.Hint());
                        break;
                }
            }
            return string.Join(" ", texts);
        }

        /// <summary>True when every hint accepts the others of this collection.</summary>
        public bool CheckCompatibility() => this.All(h => h == null || h.CheckCompatibility(this));
    }
}
