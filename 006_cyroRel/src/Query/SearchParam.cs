using System.Globalization;
using System.Runtime.Serialization;

namespace cyroRel.DORMELIA.CMIS.Query;

/// <summary>
/// Represents search condition that is used in "WHERE" clause of search query.
/// </summary>
[DataContract]
[KnownType(typeof(int[]))]
[KnownType(typeof(string[]))]
[KnownType(typeof(DateTime[]))]
[KnownType(typeof(object[]))]
[KnownType(typeof(List<int>))]
[KnownType(typeof(List<string>))]
[KnownType(typeof(List<DateTime>))]
[KnownType(typeof(List<object>))]
public record SearchParam
{
    /// <summary>
    /// property name to query (e.g. "date_created" etc.)
    /// </summary>
    [DataMember]
    public string Name { get; set; }

    /// <summary>
    /// <see langword="true"/> if operator is negated, i.e. "NOT LIKE", "NOT BETWEEN"
    /// </summary>
    [DataMember]
    public bool Not { get; set; }

    /// <summary>
    /// define how condition must be used with other query conditions (i.e. "AND", "AND/OR", "OR").
    /// </summary>
    [DataMember]
    public SearchConditionsOperator Condition { get; set; }

    /// <summary>
    /// search operation type.
    /// <seealso cref="SearchOperator"/> for details.
    /// </summary>
    [DataMember]
    public SearchOperator SearchOp { get; set; }

    /// <summary>
    /// property value to query.
    /// </summary>
    [DataMember]
    public object Value { get; set; }

    /// <summary>
    /// Constructs <see cref="SearchParam"/>.
    /// </summary>
    /// <param name="name">The searched property name to query.</param>
    /// <param name="not"><see langword="true"/> if operator is negated, i.e. "NOT LIKE", "NOT BETWEEN"</param>
    /// <param name="op">The operator to search. See <see cref="SearchOperator"/> for details</param>
    /// <param name="value">Property value to query.
    /// <para>
    /// Value type must be one of: 
    /// - <see cref="string"/>
    /// - (or) <see cref="DateTime"/>
    /// - (or) <see cref="long"/>
    /// - (or) <see cref="bool"/>
    /// - (or) <see cref="List{T}"/> or <see cref="Array"/> where T: one of previous types.
    /// </para>
    /// </param>
    /// <param name="searchConditionsOperator">Specify how condition must be used with other query conditions (i.e. "AND", "AND/OR", "OR"). By default, "AND" is used.</param>
    public SearchParam(string name, bool not, SearchOperator op, object value, SearchConditionsOperator searchConditionsOperator = SearchConditionsOperator.And)
    {
        Name = name;
        Not = not;
        SearchOp = op;
        Value = value;
        Condition = searchConditionsOperator;
    }

    /// <summary>
    /// Constructs "IS NULL" search parameter.
    /// </summary>
    /// <param name="name">The property name to search.</param>
    /// <param name="not"><see langword="true"/> to produce "IS NOT NULL"</param>
    /// <returns></returns>
    public static SearchParam CreateIsNull(string name, bool not)
    {
        return new SearchParam(name, not, SearchOperator.IsNull, null);
    }

    /// <summary>
    /// Checks <paramref name="values"/> param for type (string or enumeration-of-single-type) and creates <see cref="SearchParam"/> instance.
    /// </summary>
    /// <param name="name">property name for "WHERE" condition</param>
    /// <param name="not"><see langword="true"/> when search condition is negated, e.g. "NOT LIKE" etc.</param>
    /// <param name="op">search operator "=", "LIKE", etc.</param>
    /// <param name="values">one single-valued search item (string or number) or enumerator of those items (like List`string, List<int>, etc.)</param>
    /// <returns></returns>
    public static SearchParam Create(string name, bool not, SearchOperator op, object values)
    {
        object parameterValues;
        if (values is string)
        {
            parameterValues = values;
        }
        else
        {
            IEnumerable<object> valuesAsCollection = values as IEnumerable<object>;
            if (valuesAsCollection != null)
            {
                var count = valuesAsCollection.Count();
                if (count == 0)
                    parameterValues = null;
                else if (count == 1)
                    parameterValues = valuesAsCollection.First();
                else
                {
                    var firstValueType = valuesAsCollection.First().GetType();
                    Array theList = Array.CreateInstance(firstValueType, count);
                    var k = 0;
                    foreach (var item in valuesAsCollection)
                    {
                        theList.SetValue(Convert.ChangeType(item, firstValueType, CultureInfo.InvariantCulture), k);
                        k++;
                    }
                    parameterValues = theList;
                }
            }
            else
                parameterValues = values;
        }

        return new SearchParam(name, not, op, parameterValues);
    }

    /// <summary>
    /// Converts search parameter to "WHERE" clause of transact-SQL statement.
    /// </summary>
    public override string ToString()
    {
        string query;
        if (SearchOp == SearchOperator.IN_FOLDER || SearchOp == SearchOperator.IN_TREE)
        {
            query = string.Format(
                "{0,3}  {1}{2}({3}) ",
                Condition,
                Not ? " NOT " : " ",
                SearchOp,                                                           // operator keyword
                string.IsNullOrEmpty(Name) ? "'" + ValueAsString + "'" : Name + ",'" + ValueAsString + "'");
        }
        else if (SearchOp == SearchOperator.Any)
        {
            query = string.Format(
                "{0,3}  ANY {1} {2}{3} {4} ",
                Condition,
                Name,                                                           // property name
                Not ? " NOT " : " ",
                "IN",                                                           // operator keyword
                ValueAsString);                                                 // comma-separated values
        }
        else if (SearchOp == SearchOperator.GroupBegin)
        {
            query = string.Format("{0,3} (", Condition);
        }
        else if (SearchOp == SearchOperator.GroupEnd)
        {
            query = ")";
        }
        else if (SearchOp == SearchOperator.IsNull)
        {
            query = string.Format(
                "{0,3}  {1}{2} {3} ",
                Condition,
                Not ? " NOT " : " ",
                Name,                                                           // property name
                QueryOperator(SearchOp));                                       // operator keyword
        }
        else
        {
            query = string.Format(
                "{0,3}  {1}{2} {3} {4} ",
                Condition,
                Not ? " NOT " : " ",
                Name,                                                           // property name
                QueryOperator(SearchOp),                                        // operator keyword
                SearchOp == SearchOperator.In ? "(" + QuotedValues(",") + ")"
                    : SearchOp == SearchOperator.Between ? QuotedValues(" AND ")
                    : QuoteValue(ValueAsString));                               // comma-separated values
        }

        return query;
    }

    private static string QuoteValue(object value) =>
        "'" + Convert.ToString(value).Replace("'", "''") + "'";

    private string QuotedValues(string separator) =>
        string.Join(separator, (Value is string || Value is not System.Collections.IEnumerable items ? ValueAsList : items.Cast<object>()).Select(QuoteValue));

    /// <summary>
    /// <see cref="Value"/> is kept as <see langword="object"/> to store items of different types (string, int, DateTime, etc.).
    /// </summary>
    public List<object> ValueAsList
    {
        get
        {
            if (Value == null)
            {
                return [];
            }

            if (Value is List<object> listValue)
            {
                return listValue;
            }

            if (Value is IEnumerable<object> listObject)
            {
                return listObject.ToList();
            }

            if (Value is Array arrayValue)
            {
                var list = new List<object>();
                foreach (var item in arrayValue)
                {
                    list.Add(item);
                }
                return list;
            }

            return [Value];
        }
    }

    public string ValueAsString
    {
        get
        {
            if (Value == null)
            {
                return "<null>";
            }

            string valueAsString = Value as string;
            if (valueAsString != null)
            {
                return valueAsString;
            }

            IEnumerable<object> valuesAsList = (Value as System.Collections.IEnumerable)?.Cast<object>();
            if (valuesAsList != null)
            {
                return "(" + string.Join(',', valuesAsList) + ")";
            }

            return Value.ToString();
        }
    }

    public static SearchParam CreateGroupBegin(SearchConditionsOperator searchConditionsOperator = SearchConditionsOperator.And)
    {
        return new SearchParam("(", false, SearchOperator.GroupBegin, null, searchConditionsOperator);
    }

    public static SearchParam CreateGroupEnd()
    {
        return new SearchParam(")", false, SearchOperator.GroupEnd, null);
    }

    /// <summary>
    /// Converts <see cref="SearchOperator"/> to a string keyword that represents the operator in SQL statement.
    /// </summary>
    public static string QueryOperator(SearchOperator op) => op switch
    {
        SearchOperator.Equal => "=",
        SearchOperator.Greater => ">",
        SearchOperator.GreaterOrEqual => ">=",
        SearchOperator.Less => "<",
        SearchOperator.LessOrEqual => "<=",
        SearchOperator.Like => "LIKE",
        SearchOperator.In => "IN",
        SearchOperator.Between => "BETWEEN",
        SearchOperator.IsNull => "IS NULL",
        SearchOperator.NotEqual => "!=",
        SearchOperator.IN_FOLDER => "IN_FOLDER",
        SearchOperator.IN_TREE => "IN_TREE",
        SearchOperator.GroupBegin => "(",
        SearchOperator.GroupEnd => ")",
        SearchOperator.Any => "ANY",
        _ => "=",
    };

    /// <summary>
    /// Converts SQL keyword string to corresponding <see cref="SearchOperator"/> enum value.
    /// </summary>
    public static SearchOperator QueryOperatorFromString(string op)
    {
        switch (op?.ToUpperInvariant())
        {
            case "=": return SearchOperator.Equal;
            case ">": return SearchOperator.Greater;
            case ">=": return SearchOperator.GreaterOrEqual;
            case "<": return SearchOperator.Less;
            case "<=": return SearchOperator.LessOrEqual;
            case "LIKE": return SearchOperator.Like;
            case "IN": return SearchOperator.In;
            case "BETWEEN": return SearchOperator.Between;
            case "IS NULL": return SearchOperator.IsNull;
            case "!=": return SearchOperator.NotEqual;
            case "<>": return SearchOperator.NotEqual;
            case "IN_FOLDER": return SearchOperator.IN_FOLDER;
            case "IN_TREE": return SearchOperator.IN_TREE;
            case "(": return SearchOperator.GroupBegin;
            case ")": return SearchOperator.GroupEnd;
            case "ANY": return SearchOperator.Any;
            default: return SearchOperator.Undefined;
        }
    }
}
