using System.Linq.Expressions;

namespace cyroRel.Forms
{
    /// <summary>
    /// Expression helpers for property-change subscriptions written as OnPropertyChanged(() =&gt; Prop, callback).
    /// </summary>
    public static class ExpressionExtensions
    {
        /// <summary>Evaluates the expression now (the current value of the property it names).</summary>
        public static object GetValue(this Expression<Func<object>> expression) => expression?.Compile().Invoke();

        /// <summary>The name of the last member the expression reads (() => a.B.C gives "C"); a boxing conversion is looked through.</summary>
        public static string GetLastName(this LambdaExpression expression)
        {
            Expression body = expression?.Body;
            if (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                body = unary.Operand;
            return body switch
            {
                MemberExpression member => member.Member.Name,
                MethodCallExpression call => call.Method.Name,
                _ => throw new ArgumentException("The expression does not name a member: " + expression, nameof(expression)),
            };
        }
    }
}
