/*
 * Base for Oracle hints aimed at one table. The TableType is set at construction and serialized as
 * "T", while the alias is held only in memory and supplied later.
 */
using System;

namespace cyroRel.Common.Hints.Oracle
{
    public abstract class OracleTableHint : OracleHintBase
    {
        protected OracleTableHint(QueryTableType tableType)
        {
            if(tableType == QueryTableType.NotSet)
                throw new ArgumentException($"The {nameof(tableType)} argument is not set.");

            this.TableType = tableType;
        }

        /// <summary>
        /// Copies only TableType, so a clone has no alias until SetTableAlias is called on it.
        /// </summary>
        protected OracleTableHint(OracleTableHint other) 
        {
            this.TableType = other.TableType;
        }

        [Newtonsoft.Json.JsonProperty(propertyName: "T")]
        public QueryTableType TableType { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        internal string TableAlias { get; private set; }

        /// <summary>
        /// Null is rejected, which is what lets subclasses rely on a non-null alias once this has
        /// run.
        /// </summary>
        internal void SetTableAlias(string tableAlias) 
        {
            this.TableAlias = tableAlias ?? throw new ArgumentNullException(nameof(tableAlias)); 
        }
    }
}
