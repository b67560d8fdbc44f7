/*
 * Base for Oracle hints bound to a query block, serialized as "QB".
 */
using System;

namespace cyroRel.Common.Hints.Oracle
{
    public abstract class OracleStatementHint : OracleHintBase
    {
        protected OracleStatementHint(QueryBlockName queryBlockName)
        {
            if(queryBlockName == QueryBlockName.NotSet)
                throw new ArgumentException($"The queryBlockName was not specified.");

            this.QueryBlockName = queryBlockName;
        }

        /// <summary>
        /// Copies the block name without the NotSet check, so Clone never fails here.
        /// </summary>
        protected OracleStatementHint(OracleStatementHint other)
        {
            this.QueryBlockName = other.QueryBlockName;
        }

        [Newtonsoft.Json.JsonProperty(propertyName: "QB")]
        public QueryBlockName QueryBlockName { get; set; }
    }
}
