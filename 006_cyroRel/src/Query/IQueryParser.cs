/*
 * Declares the query operators and the parser contract: Parse takes the query text and returns a
 * bool, and the parsed conditions, tables, columns and sort order are read back as lists.
 */
using System.Runtime.Serialization;

namespace cyroRel.DORMELIA.CMIS.Query
{
    public enum SearchConditionsOperator
    {
        [EnumMember]
        And,
        [EnumMember]
        Or
    }

    public enum SearchOperator 
    {
        Undefined,
        Equal,
        Like,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual,
        In,
        Between,
        IsNull,
        NotEqual,
        /// <summary>
        /// Values count up from Undefined at 0 to NotEqual at 10, then jump to 20, and the group
        /// markers sit apart at 100 and 101.
        /// </summary>
        IN_FOLDER = 20,
        IN_TREE = 21,
        Any = 22,
        GroupBegin = 100,
        GroupEnd = 101
    }

    public interface IQueryParser
    {
        bool Parse(string sqlQuery);
        System.Collections.Generic.IList<SearchParam> SearchConditions { get; }
        System.Collections.Generic.IList<TableName> Tables { get; }
        System.Collections.Generic.IList<AliasName> SelectColumns { get; }
        System.Collections.Generic.IList<SearchOrder> SortOrder { get; }
        string ParsingErrorInfo { get; }
        string SqlQuery { get; }
        string DumpParseResult();


    }


}
