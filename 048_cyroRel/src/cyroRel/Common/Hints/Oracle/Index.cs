/*
 * Represents an Oracle table hint naming one index, serialized as required "IN". Its text is the
 * table alias and index name in parentheses after the inherited hint. Every write to IndexName
 * passes through ValidateDBObjectName. Equality and hashing combine IndexName and TableType.
 */
using cyroRel.Utils;
using System;
using Nornenia.Unify.Common;

namespace cyroRel.Common.Hints.Oracle
{
    public class Index : OracleTableHint, IEquatable<Index>
    {
        private string indexName;

        /// <summary>
        /// The value is stored through the validating setter, so an invalid name fails
        /// construction.
        /// </summary>
        public Index(QueryTableType tableType, string indexName) : base(tableType)
        {
            this.indexName = indexName;

            this.IndexName = indexName;
        }

        protected Index(Index other) : base(other)
        {
            indexName = other.IndexName;

            this.IndexName = other.IndexName;
        }

        [Newtonsoft.Json.JsonProperty(propertyName: "IN", Required = Newtonsoft.Json.Required.Always)]
        public string IndexName
        {
            get { return indexName; }
            private set
            {
                ValidateDBObjectName(nameof(IndexName), value);
                indexName = value;
            }
        }

        public void SetIndexName(string indexName)
        {
            ValidateDBObjectName(nameof(indexName), indexName);

            this.IndexName = indexName;
        }

        public override bool CheckCompatibility(HintsCollection hints)
        {
            return true;
        }

        /// <summary>
        /// With alias "t1" and index "IX_A", yields the base text followed by "(t1 IX_A)". A
        /// missing alias throws ArgumentNullException.
        /// </summary>
        public override string Hint()
        {
            return $"{base.Hint()}({this.TableAlias ?? throw new ArgumentNullException(nameof(TableAlias))} {IndexName})";
        }

        #region IEquatable
        public override bool Equals(object obj) => Equals(obj as Index);

        public override int GetHashCode()
        {
            return this.IndexName.SafeGetHashCode().ROL(0) ^ this.TableType.SafeGetHashCode().ROL(1);
        }

        /// <summary>
        /// Equal only when both the index name (ordinal string equality) and the table type match.
        /// </summary>
        public bool Equals(Index? other)
        {
            if (other == null) return false;

            return this.IndexName == other.IndexName && this.TableType == other.TableType;
        }
        #endregion

        public override HintBase Clone()
        {
            return new Index(this);
        }
    }
}
