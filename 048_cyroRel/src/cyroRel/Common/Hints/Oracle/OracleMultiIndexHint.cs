/*
 * Base for Oracle hints that name one table alias and a list of index names. It renders the base
 * hint text followed by "(alias index1 index2 ...)". Index names are validated on every assignment
 * and serialized as "IN", and equality depends on the table type and the index list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornenia.Unify.Common;

namespace cyroRel.Common.Hints.Oracle
{
    public abstract class OracleMultiIndexHint : OracleTableHint, IEquatable<OracleMultiIndexHint>
    {
        private List<string> indexNames;

        public OracleMultiIndexHint(QueryTableType tableType, List<string> indexNames) : base(tableType)
        {
            IndexNames = indexNames;
        }

        protected OracleMultiIndexHint(OracleMultiIndexHint other) : base(other)
        {
            // Copies the list from the source, so adding an index to the clone leaves the original
            // unchanged.
            IndexNames = other.IndexNames?.ToList();
        }

        [Newtonsoft.Json.JsonProperty(propertyName: "IN", Required = Newtonsoft.Json.Required.Always)]
        public List<string> IndexNames
        {
            get { return indexNames; }
            private set
            {
                // A null list is accepted and stored as is; Hint and Equals treat it as empty.
                value?.ForEach(a => ValidateDBObjectName(nameof(IndexNames), a));
                indexNames = value;
            }
        }

        public void SetIndexNames(List<string> indexNames)
        {
            IndexNames = indexNames;
        }

        public void AddColumnName(string indexName)
        {
            ValidateDBObjectName(nameof(indexName), indexName);

            // Duplicates are rejected. When no list exists yet, a new one is created through the
            // validating setter.
            if (indexNames?.Contains(indexName) ?? false)
                throw new ArgumentException($"Index name: '{ indexName }' already used for the {nameof(OracleMultiIndexHint)} hint.");

            if (this.IndexNames == null)
            {
                this.IndexNames = new List<string>() { indexName };
                return;
            }

            this.IndexNames.Add(indexName);
        }

        public override bool CheckCompatibility(HintsCollection hints)
        {
            return true;
        }

        public override string Hint()
        {
            var hint = string.Join(" ", this.IndexNames ?? new List<string>());

            // For alias "t" and indexes ["ix1","ix2"] this yields the base text plus "(t ix1
            // ix2)". With no alias set it throws ArgumentNullException.
            return $"{base.Hint()}({this.TableAlias ?? throw new ArgumentNullException(nameof(TableAlias))} {hint})";
        }

        public virtual bool Equals(OracleMultiIndexHint? other)
        {
            if (other == null) return false;

            if(this.TableType == other.TableType)
            {
                // Order matters, and a null index list compares equal to an empty one.
                return (this.IndexNames ?? new List<string>())
                    .SequenceEqual(other.IndexNames ?? new List<string>());
            }

            return false;
        }
    }
}
