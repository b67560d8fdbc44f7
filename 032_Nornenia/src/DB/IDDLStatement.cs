/*
 * A DDL statement that reports its statement kind and existence-check mode and renders itself as
 * SQL text.
 */
namespace Nornenia.DB
{
    public interface IDDLStatement
    {
        DDLStatementType DDLStatementType { get; }

        ObjectCreationFlag ObjectCreationFlag { get; }

        string ToSqlDefinition();
    }
}
