/*
 * Base for SQL Server table hints, each of which carries a table type that must be set, and
 * builder of the ' WITH (...)' clause around their rendered text.
 */
using System;
using Newtonsoft.Json;

namespace cyroRel.Common.Hints
{
    public abstract class MSSQLTableHint : HintBase
    {
        #region Ctor

        /// <param name="tableType">Table type</param>
        /// <exception cref="ArgumentException">Type argument are not set.</exception>
        protected MSSQLTableHint(QueryTableType tableType)
        {
            if (tableType == QueryTableType.NotSet)
                throw new ArgumentException($"The {nameof(tableType)} argument is not set.");

            TableType = tableType;
        }

        #endregion Ctor

        #region Copy-ctor

        /// <summary>
        /// Copies TableType without the NotSet check the main constructor applies.
        /// </summary>
        protected MSSQLTableHint(MSSQLTableHint other)
        {
            TableType = other.TableType;
        }

        #endregion Copy-ctor

        #region Properties

        [JsonProperty("T")]
        public QueryTableType TableType { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Hides HintBase.BuildHint. For hints 'A, B' it returns ' WITH (A, B)', with a leading
        /// space so it can be appended directly, and whitespace-only input gives an empty string.
        /// </summary>
        public new static string BuildHint(string hints)
        {
            if (string.IsNullOrWhiteSpace(hints))
                return string.Empty;

            return $" WITH ({hints})";
        }

        #endregion Methods
    }
}
