/*
 * Table hint that names a specific index for a table type. The name is passed to
 * ValidateDBObjectName on every assignment and is rendered in parentheses after the base hint
 * text.
 */
using System;
using Newtonsoft.Json;

namespace cyroRel.Common.Hints
{
    public class Index : MSSQLTableHint, IEquatable<Index>
    { 
        private string indexName;

        #region Properties

        /// <summary>
        /// Required.Always makes deserialisation fail when the IN value is missing. The
        /// JsonProperty attribute lets Json.NET use the private setter, so the name check also runs
        /// when JSON is read.
        /// </summary>
        [JsonProperty("IN", Required = Required.Always)]
        public string IndexName
        {
            get => indexName; private set
            {
                ValidateDBObjectName(nameof(IndexName), value);
                indexName = value;
            }
        }

        #endregion

        #region Ctor

        /// <param name="tableType">Table type with hint index</param>
        /// <param name="indexName">Index name</param>
        /// <exception cref="ArgumentException">Name argument is not set.</exception>
        public Index(QueryTableType tableType, string indexName)
             : base(tableType)
        {
            IndexName = indexName;
        }

        #endregion

        #region Copy Ctor

        protected Index(Index other) 
            : base(other)
        {
            IndexName = other.IndexName;
        }

        #endregion

        #region Methods

        /// <exception cref="ArgumentException">Name argument is not set.</exception>
        public void SetIndexName(string indexName)
        {
            ValidateDBObjectName(nameof(indexName), indexName);
            IndexName = indexName;
        }

        public override bool CheckCompatibility(HintsCollection hints) => true;

        /// <summary>
        /// For an index named IX_A, this returns the base hint text followed by ' (IX_A)'.
        /// </summary>
        public override string Hint() => base.Hint() + $" ({IndexName})";


        public override bool Equals(object obj) => Equals(obj as Index);

        public override int GetHashCode() => IndexName?.GetHashCode() ?? 0 ^ TableType.GetHashCode();

        /// <summary>
        /// IndexName is compared case-sensitively, so names that differ only in case make two hints
        /// unequal.
        /// </summary>
        public bool Equals(Index other) => other != null
                                            && IndexName == other.IndexName
                                            && TableType == other.TableType
        ;

        public override HintBase Clone() => new Index(this);

        #endregion
    }
}
