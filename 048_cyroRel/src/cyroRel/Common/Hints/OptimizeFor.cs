/*
 * Builds the SQL Server OPTIMIZE FOR query hint text from an ordered list of column names. Each
 * column must be bound to a variable name and value before the text is rendered. Column names are
 * validated and kept unique when added one at a time, and are serialized as "CN". The variable
 * bindings are filled in separately through the internal setters and are left out of JSON,
 * equality and hashing. Hint() walks the column list, looks up each binding and writes the bound
 * variables inside parentheses, or writes UNKNOWN when no columns are given.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Common.Hints
{
    public class OptimizeFor : MSSQLQueryHint, IEquatable<OptimizeFor>
    {
        private const string UNKNOWN = "UNKNOWN";

        private List<string> columnNames;

        public OptimizeFor()
        {
            // Both collections start empty, so AddColumnName and SetVariable can be called right
            // after construction without null checks.
            this.columnNames = new List<string>();
            this.Variables = new Dictionary<string, NameValue>();
        }

        public OptimizeFor(List<string> variableNames) : this()
        {
            // A null list gives a hint with no columns. Each name goes through AddColumnName, so
            // an invalid or repeated name throws here.
            if (variableNames != null)
                variableNames.ForEach(a => this.AddColumnName(a));
        }

        protected OptimizeFor(OptimizeFor other)
        {
            // Assigning through the property setter runs name validation on the new list. A null
            // source list or dictionary becomes an empty one, and each variable entry is passed
            // through its Clone.
            this.ColumnNames =
            this.columnNames = other.ColumnNames?.CloneList(a => a) ?? new List<string>();
            this.Variables = other.Variables?.ToDictionary(x => x.Key, x => x.Value?.Clone()) ?? new Dictionary<string, NameValue>();
        }

        public override bool CheckCompatibility(HintsCollection hints)
        {
            return true;
        }

        [Newtonsoft.Json.JsonProperty(propertyName: "CN", Required = Newtonsoft.Json.Required.Always)]
        public List<string> ColumnNames
        {
            get { return columnNames; }
            private set
            {
                // Every name is validated before the list is stored, so one bad name leaves the
                // previous list in place.
                value.ForEach(a => ValidateDBObjectName(nameof(ColumnNames), a));
                columnNames = value;
            }
        }

        public void SetColumnNames(List<string> columnNames)
        {
            this.ColumnNames = columnNames;
        }

        public void AddColumnName(string columnName)
        {
            ValidateDBObjectName(nameof(ColumnNames), columnName);

            // Contains uses the default string comparison, which is ordinal and case-sensitive, so
            // names that differ only in case are both accepted.
            if (ColumnNames.Contains(columnName))
                throw new ArgumentException($"Column name: '{ columnName }' already used for the {nameof(OptimizeFor)} hint.");

            ColumnNames.Add(columnName);
        }

        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<string, NameValue> Variables { get; private set; }

        internal void SetVariable(string columnName, string variableName, object variableValue)
        {
            // Bindings are keyed by column name, so setting the same column again replaces its
            // earlier binding.
            this.Variables[columnName] = new NameValue(variableName, variableValue);
        }

        internal void SetVariables(Dictionary<string, NameValue> variables)
        {
            // A null dictionary leaves existing bindings untouched. Otherwise the entries are
            // merged in, overwriting bindings for the same columns.
            if (variables == null)
                return;

            variables.Keys.ToList().ForEach(a => this.SetVariable(a, variables[a].Name, variables[a].Value));
        }

        public override string Hint()
        {
            StringBuilder str = new StringBuilder();
            str.Append($"OPTIMIZE FOR ");

            // With no columns the result is "OPTIMIZE FOR UNKNOWN".
            if (ColumnNames.Count == 0)
            {
                str.Append($"{UNKNOWN}");
            }
            else
            {
                int argCnt = 0;
                for (int i = 0; i < ColumnNames.Count; i++)
                {
                    string columnName = ColumnNames[i];
                    NameValue variable;
                    // Every column must have a binding, and the first unbound column aborts
                    // rendering with a FormatException, so bindings must be set before Hint() is
                    // called. Example: columns ["a","b"] bound to (@p, 5) and (@q, null) give
                    // "OPTIMIZE FOR (@p = 5, @q UNKNOWN)".
                    if (Variables.TryGetValue(columnName, out variable))
                    {
                        argCnt++;
                        // The first bound variable opens the parenthesis, and each later one is
                        // preceded by a comma separator.
                        if (argCnt == 1)
                        {
                            str.Append($"(");
                        }
                        else
                        {
                            str.Append($", ");
                        }

                        str.Append(variable?.Name);

                        if (variable?.Value == null)
                        {
                            str.Append(" ");
                            str.Append($"{UNKNOWN}");
                        }
                        else
                        {
                            str.Append(" = ");

                            // Numbers go out unquoted in invariant format; everything else is
                            // quoted, with inner single quotes doubled.
                            if (IsNumber(variable.Value))
                            {
                                // The invariant culture keeps the decimal separator a period, so
                                // 1.5 is written as 1.5 whatever the current culture.
                                str.Append(Convert.ToString(variable.Value, CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                str.Append($"'");
                                // For example, the value O'Neil is written as 'O''Neil'.
                                str.Append($"{variable.Value.ToString()?.Replace("'", "''")}");
                                str.Append($"'");
                            }
                        }
                    }
                    else
                    {
                        throw new System.FormatException($"Can not bind column name: '{ columnName }' to a variable.");
                    }
                }

                if(argCnt > 0)
                    str.Append($")");

            }

            return str.ToString();
        }

        private static bool IsNumber(object value)
        {
            // Only the built-in integral and floating-point types and decimal count as numbers.
            // Char, bool and every other type are quoted through ToString.
            return value is sbyte || 
                   value is byte || 
                   value is short || 
                   value is ushort || 
                   value is int || 
                   value is uint || 
                   value is long || 
                   value is ulong || 
                   value is float || 
                   value is double || 
                   value is decimal;
        }
        #region IEquatable
        public override bool Equals(object obj) => Equals(obj as OptimizeFor);

        public override int GetHashCode()
        {
            // XOR of the name hashes does not depend on order, so lists that SequenceEqual treats
            // as equal always hash the same.
            int hashCode = 0;
            if (ColumnNames != null)
            {
                foreach (var item in ColumnNames)
                {
                    hashCode = hashCode ^ (EqualityComparer<string>.Default.GetHashCode(item));
                }
            }

           
            return hashCode;
        }

        public bool Equals(OptimizeFor other)
        {
            if (other == null) return false;
            // Only the column names are compared, in order; variable bindings do not affect
            // equality.
            return ColumnNames.SequenceEqual(other.ColumnNames);
        }

        #endregion

        public override HintBase Clone()
        {
            return new OptimizeFor(this);
        }
    }
}
