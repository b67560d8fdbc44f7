/*
 * Turns a parser's parsed pieces back into one SELECT text: the columns or "*", the tables or the
 * literal TABLE, a WHERE clause built from the search conditions, and an ORDER BY clause from the
 * sort order. A parsing error does not stop the output; it is written on its own "ERROR:" line
 * ahead of the query. Each condition writes its own leading conjunction in its ToString, so this
 * builder removes that conjunction where none may appear.
 */
using Query;

namespace cyroRel.DORMELIA.CMIS.Query;

/// <summary>
/// Defines extension method to <see cref="IQueryParser"/> interface.
/// </summary>
public static class QueryParserExtension
{
    /// <summary>
    /// Converts given <paramref name="queryParser"/> to query.
    /// </summary>
    public static string ToQuery(this IQueryParser queryParser)
    {
        if (queryParser == null)
            return string.Empty;

        var query = new System.Text.StringBuilder();
        if (!string.IsNullOrEmpty(queryParser.ParsingErrorInfo))
        {
            query.AppendLine("ERROR: " + queryParser.ParsingErrorInfo);
        }

        query.Append("SELECT ");
        if (queryParser.SelectColumns != null)
            query.Append(string.Join(",", queryParser.SelectColumns));
        else
            query.Append('*');

        query.Append(" FROM ");
        if(queryParser.Tables != null)
            query.Append(string.Join(",", queryParser.Tables ));
        else
            query.Append("TABLE");

        if (queryParser.SearchConditions?.Count > 0)
        {
            var searchConditions = queryParser.SearchConditions;

            query.Append(" WHERE ");

            // The first condition's text starts with its conjunction padded to three characters
            // and then a space, as in "And  ..." or " Or  ...". Dropping four characters leaves
            // the bare condition right after WHERE.
            var format = searchConditions[0].ToString();
            query.Append(format.Substring(4));

            for (var i = 1; i < searchConditions.Count; i++)
            {
                var previous = searchConditions[i - 1];
                var current = searchConditions[i].ToString();

                if (previous.SearchOp == SearchOperator.GroupBegin)
                {
                    // remove extra operator at group begin
                    current = current.Substring(4);
                }

                query.Append(' ');
                query.Append(current);
            }
        }

        if (queryParser.SortOrder?.Count > 0)
        {
            query.Append(" ORDER BY ");
            query.Append(string.Join(",", queryParser.SortOrder));
        }

        return query.ToString();
    }
}
