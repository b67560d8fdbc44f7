/*
 * How conditions combine: And is zero, the default, and Or is one.
 */
namespace cyroRel.Web.Domain.Extensions;

public enum LogicalOperator
{
    And,
    Or
}
