/*
 * Base for Oracle hints that refer to several tables, kept as an ordered list of table types that
 * are turned into aliases before rendering. SetTableAliases maps each type to its alias. Hint()
 * then writes the base text followed by the space-separated aliases in parentheses, for example
 * "(a b)".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Common.Hints.Oracle
{
    public abstract class OracleMultiTablesHint : OracleHintBase, IEquatable<OracleMultiTablesHint>
    {
        public OracleMultiTablesHint(List<QueryTableType> tableTypes)
        {
            // The constructor requires at least one table type and starts with an empty alias
            // list.
            this.TableTypes = tableTypes ?? throw new ArgumentNullException(nameof(tableTypes));
            if (this.TableTypes.Count == 0)
                throw new ArgumentException($"Empty  {nameof(tableTypes)}.");

            this.TableAliases = new List<string>();
        }

        protected OracleMultiTablesHint(OracleMultiTablesHint other)
        {
            // Copies TableTypes from the source and leaves TableAliases null until SetTableAliases
            // is called.
            this.TableTypes = other.TableTypes?.ToList();
        }

        [Newtonsoft.Json.JsonProperty(propertyName: "T")]
        public List<QueryTableType> TableTypes { get; private set; }

        public void SetTableTypes(List<QueryTableType> tableTypes)
        {
            // The list is stored as given, without the null and empty checks the constructor
            // makes.
            this.TableTypes = tableTypes;
        }

        public virtual void AddTableType(QueryTableType tableType)
        {
            // Duplicate table types are rejected.
            if (TableTypes.Contains(tableType))
                throw new ArgumentException($"Table type: '{ tableType }' already used for the {nameof(Leading)} hint.");

            TableTypes.Add(tableType);
        }

        [Newtonsoft.Json.JsonIgnore]
        internal List<string> TableAliases { get; private set; }

        internal virtual void SetTableAliases(Dictionary<QueryTableType, string> queryTableTypes)
        {
            if(queryTableTypes == null)
                return;

            // Aliases follow the order of TableTypes. A type missing from the dictionary or mapped
            // to an empty alias is dropped, so the alias list can be shorter than TableTypes. A
            // null dictionary leaves the current aliases unchanged.
            this.TableAliases = (from a in this.TableTypes select queryTableTypes.ContainsKey(a) ? queryTableTypes[a] : string.Empty).Where(a => !string.IsNullOrEmpty(a)).ToList();
        }

        public override string Hint()
        {
            // A null alias list renders as "()" rather than throwing.
            if(this.TableAliases?.Any(a => a == null) ?? false)
                throw new NotSupportedException($"Table aliases for {this.GetType()} were not set completely.");

            var hint = string.Join(" ", this.TableAliases ?? new List<string>());
            return base.Hint() + "(" + hint + ")";
        }

        public bool Equals(OracleMultiTablesHint? other)
        {
            if (other == null) return false;

            // Compares table types in order; aliases are not part of equality.
            return (this.TableTypes).SequenceEqual(other.TableTypes);
        }
    }
}
