using System.Linq.Expressions;
using Nornenia.Unify.CommonItemURI;

namespace Nornenia.Unify.Common
{
    public static class ExpressionHelper
    {
        /// <summary>
        /// The name of the member the expression reads (a property, field or local) and its current
        /// value; any other expression is named by its text.
        /// </summary>
        public static NameValue GetNameValue(Expression<Func<object>> expression)
        {
            if (expression == null) throw new ArgumentNullException(nameof(expression));
            Expression body = expression.Body;
            if (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                body = unary.Operand;
            string name = body is MemberExpression member ? member.Member.Name : body.ToString();
            return new NameValue(name, expression.Compile().Invoke());
        }
    }
}
