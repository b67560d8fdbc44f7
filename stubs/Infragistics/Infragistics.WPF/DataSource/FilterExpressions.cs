// Stand-in for the Infragistics filter expression tree (Infragistics.Controls.DataSource), not served by any registry.
// Only the members the product (003 DocList worker) and fragment 058 use.
namespace Infragistics.Controls.DataSource
{
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Text;

    public enum FilterExpressionOperatorType
    {
        None, And, Or, Not, Equals, DoesNotEqual, Greater, GreaterEqual, Less, LessEqual,
    }

    public enum FilterExpressionFunctionType
    {
        None, StringContains, StringStartsWith, StringEndsWith, StringDay, StringMonth, StringYear, ToLower, ToUpper,
    }

    /// <summary>A node of a filter tree.</summary>
    public abstract class FilterExpression
    {
        public virtual bool IsOperation => false;
        public virtual bool IsFunction => false;
        public virtual bool IsLiteral => false;
        public virtual bool IsPropertyReference => false;
        public abstract void Accept(FilterExpressionVisitor visitor);

        public override string ToString()
        {
            var v = new ODataDataSourceFilterExpressionVisitor();
            this.Accept(v);
            return v.ToString();
        }
    }

    public class FilterExpressionCollection : ObservableCollection<FilterExpression> { }

    /// <summary>A binary operation (comparison or logical) or a function call.</summary>
    public class OperationFilterExpression : FilterExpression
    {
        public FilterExpression Left { get; set; }
        public FilterExpression Right { get; set; }
        public FilterExpressionOperatorType Operator { get; set; }
        public FilterExpressionFunctionType FunctionType { get; set; }
        public Collection<FilterExpression> FunctionArguments { get; } = new Collection<FilterExpression>();
        public string PropertyName { get; set; }
        public object Value { get; set; }
        public override bool IsOperation => this.FunctionType == FilterExpressionFunctionType.None;
        public override bool IsFunction => this.FunctionType != FilterExpressionFunctionType.None;
        public bool HasOperator => this.Operator != FilterExpressionOperatorType.None;
        public bool HasValue => this.Value != null;
        public bool HasFunctionArguments => this.FunctionArguments.Count > 0;

        public override void Accept(FilterExpressionVisitor visitor) => visitor.VisitOperationExpression(this);
    }

    public class FunctionFilterExpression : OperationFilterExpression
    {
    }

    public class LiteralFilterExpression : FilterExpression
    {
        public LiteralFilterExpression() { }

        public LiteralFilterExpression(object value) { this.LiteralValue = value; }

        public object LiteralValue { get; set; }
        public override bool IsLiteral => true;
        public override void Accept(FilterExpressionVisitor visitor) => visitor.VisitLiteralExpression(this);
    }

    public class PropertyReferenceFilterExpression : FilterExpression
    {
        public PropertyReferenceFilterExpression() { }

        public PropertyReferenceFilterExpression(string propertyReference) { this.PropertyReference = propertyReference; }

        public string PropertyReference { get; set; }
        public override bool IsPropertyReference => true;
        public override void Accept(FilterExpressionVisitor visitor) => visitor.VisitPropertyReferenceExpression(this);
    }

    public abstract class FilterExpressionVisitor
    {
        public abstract void VisitOperationExpression(OperationFilterExpression expression);
        public abstract void VisitLiteralExpression(LiteralFilterExpression expression);
        public abstract void VisitPropertyReferenceExpression(PropertyReferenceFilterExpression expression);
    }

    /// <summary>Writes a filter tree as an OData $filter string; <see cref="ToString"/> returns what was visited.</summary>
    public class ODataDataSourceFilterExpressionVisitor : FilterExpressionVisitor
    {
        private readonly StringBuilder sb = new StringBuilder();

        public override void VisitPropertyReferenceExpression(PropertyReferenceFilterExpression expression)
        {
            this.sb.Append(expression?.PropertyReference);
        }

        public override void VisitLiteralExpression(LiteralFilterExpression expression)
        {
            object v = expression.LiteralValue;
            if (v is string s)
                this.sb.Append('\'').Append(s.Replace("'", "''")).Append('\'');
            else if (v == null)
                this.sb.Append("null");
            else if (v is bool b)
                this.sb.Append(b ? "true" : "false");
            else
                this.sb.Append(System.Convert.ToString(v, CultureInfo.InvariantCulture));
        }

        public override void VisitOperationExpression(OperationFilterExpression expression)
        {
            if (expression.IsFunction)
            {
                this.sb.Append(FunctionName(expression.FunctionType)).Append('(');
                for (int i = 0; i < expression.FunctionArguments.Count; i++)
                {
                    if (i > 0) this.sb.Append(',');
                    expression.FunctionArguments[i].Accept(this);
                }
                this.sb.Append(')');
                return;
            }

            if (expression.Left == null && expression.PropertyName != null)
                this.sb.Append(expression.PropertyName);
            else if (expression.Left != null)
            {
                this.sb.Append('(');
                expression.Left.Accept(this);
                this.sb.Append(')');
            }

            this.sb.Append(' ').Append(OperatorName(expression.Operator)).Append(' ');
            if (expression.Right != null)
            {
                this.sb.Append('(');
                expression.Right.Accept(this);
                this.sb.Append(')');
            }
            else
                new LiteralFilterExpression(expression.Value).Accept(this);
        }

        public override string ToString() => this.sb.ToString();

        private static string OperatorName(FilterExpressionOperatorType op)
        {
            switch (op)
            {
                case FilterExpressionOperatorType.And: return "and";
                case FilterExpressionOperatorType.Or: return "or";
                case FilterExpressionOperatorType.Not: return "not";
                case FilterExpressionOperatorType.Equals: return "eq";
                case FilterExpressionOperatorType.DoesNotEqual: return "ne";
                case FilterExpressionOperatorType.Greater: return "gt";
                case FilterExpressionOperatorType.GreaterEqual: return "ge";
                case FilterExpressionOperatorType.Less: return "lt";
                case FilterExpressionOperatorType.LessEqual: return "le";
                default: return string.Empty;
            }
        }

        private static string FunctionName(FilterExpressionFunctionType f)
        {
            switch (f)
            {
                case FilterExpressionFunctionType.StringContains: return "substringof";
                case FilterExpressionFunctionType.StringStartsWith: return "startswith";
                case FilterExpressionFunctionType.StringEndsWith: return "endswith";
                case FilterExpressionFunctionType.StringDay: return "day";
                case FilterExpressionFunctionType.StringMonth: return "month";
                case FilterExpressionFunctionType.StringYear: return "year";
                case FilterExpressionFunctionType.ToLower: return "tolower";
                case FilterExpressionFunctionType.ToUpper: return "toupper";
                default: return string.Empty;
            }
        }
    }
}
