// Stand-in for Infragistics WPF core controls and filter conditions (InfragisticsWPF, Infragistics.Windows.Controls), not served by any registry.
namespace Infragistics.Windows.Controls
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;

    public class XamTabControl : TabControl
    {
    }

    public class TabItemEx : TabItem
    {
    }

    public enum ToolWindowStartupLocation { Manual, CenterOwnerScreen, CenterOwnerWindow, CenterScreen, RelativeToParent }

    /// <summary>A floating tool window (the data presenter's field chooser opens in one).</summary>
    public class ToolWindow : ContentControl
    {
        private Window window;

        public event EventHandler Closed;

        public ToolWindowStartupLocation WindowStartupLocation { get; set; }

        public string Title { get; set; }

        public void Show(FrameworkElement owner)
        {
            if (this.window != null)
                return;
            this.window = new Window { Content = this, Title = this.Title, SizeToContent = SizeToContent.WidthAndHeight, Owner = owner == null ? null : Window.GetWindow(owner) };
            // CenterOwnerScreen, CenterOwnerWindow and RelativeToParent all become WPF CenterOwner
            // in this stub, so those three open centred on the owner alike. The Infragistics
            // ToolWindow treats them as distinct placements.
            this.window.WindowStartupLocation = this.WindowStartupLocation == ToolWindowStartupLocation.Manual ? System.Windows.WindowStartupLocation.Manual
                : this.WindowStartupLocation == ToolWindowStartupLocation.CenterScreen ? System.Windows.WindowStartupLocation.CenterScreen
                : System.Windows.WindowStartupLocation.CenterOwner;
            this.window.Closed += (s, e) =>
            {
                this.window.Content = null;
                this.window = null;
                this.Closed?.Invoke(this, EventArgs.Empty);
            };
            this.window.Show();
        }

        public void Close()
        {
            this.window?.Close();
        }
    }

    public enum ComparisonOperator
    {
        Equals, NotEquals, GreaterThan, GreaterThanOrEqualTo, LessThan, LessThanOrEqualTo, Like, NotLike, Match, DoesNotMatch,
        StartsWith, DoesNotStartWith, EndsWith, DoesNotEndWith, Contains, DoesNotContain, Top, Bottom, TopPercentile, BottomPercentile,
    }

    [Flags]
    public enum ComparisonOperatorFlags
    {
        None = 0, Equals = 1, NotEquals = 2, GreaterThan = 4, GreaterThanOrEquals = 8, LessThan = 16, LessThanOrEquals = 32,
        Like = 64, NotLike = 128, Match = 256, DoesNotMatch = 512, StartsWith = 1024, NotStartsWith = 2048, EndsWith = 4096,
        NotEndsWith = 8192, Contains = 16384, NotContains = 32768, Is = 65536, IsNot = 131072, In = 262144, NotIn = 524288,
        GreaterThanOrEqualTo = GreaterThanOrEquals, LessThanOrEqualTo = LessThanOrEquals,
    }

    public enum LogicalOperator { And, Or }

    public interface ICondition
    {
        bool IsMatch(object value, ConditionEvaluationContext context);
    }

    public class ConditionEvaluationContext
    {
    }

    /// <summary>A comparison of a value against <see cref="Value"/>.</summary>
    public class ComparisonCondition : ICondition
    {
        public ComparisonCondition() { }

        public ComparisonCondition(ComparisonOperator comparisonOperator, object compareValue)
        {
            this.Operator = comparisonOperator;
            this.Value = compareValue;
        }

        public ComparisonOperator Operator { get; set; }
        public object Value { get; set; }

        public bool IsMatch(object value, ConditionEvaluationContext context)
        {
            string a = Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture) ?? string.Empty;
            string b = Convert.ToString(this.Value, System.Globalization.CultureInfo.CurrentCulture) ?? string.Empty;
            int cmp = value is IComparable c && this.Value != null && value.GetType() == this.Value.GetType()
                ? c.CompareTo(this.Value)
                : string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
            switch (this.Operator)
            {
                case ComparisonOperator.Equals: return cmp == 0;
                case ComparisonOperator.NotEquals: return cmp != 0;
                case ComparisonOperator.GreaterThan: return cmp > 0;
                case ComparisonOperator.GreaterThanOrEqualTo: return cmp >= 0;
                case ComparisonOperator.LessThan: return cmp < 0;
                case ComparisonOperator.LessThanOrEqualTo: return cmp <= 0;
                case ComparisonOperator.StartsWith: return a.StartsWith(b, StringComparison.CurrentCultureIgnoreCase);
                case ComparisonOperator.DoesNotStartWith: return !a.StartsWith(b, StringComparison.CurrentCultureIgnoreCase);
                case ComparisonOperator.EndsWith: return a.EndsWith(b, StringComparison.CurrentCultureIgnoreCase);
                case ComparisonOperator.DoesNotEndWith: return !a.EndsWith(b, StringComparison.CurrentCultureIgnoreCase);
                case ComparisonOperator.Contains: return a.IndexOf(b, StringComparison.CurrentCultureIgnoreCase) >= 0;
                case ComparisonOperator.DoesNotContain: return a.IndexOf(b, StringComparison.CurrentCultureIgnoreCase) < 0;
                // Like, NotLike, Match, DoesNotMatch, Top, Bottom, TopPercentile and
                // BottomPercentile reach this default in the stub and never match any value. The
                // Infragistics condition evaluates the wildcard and regular-expression operators
                // instead of rejecting everything.
                default: return false;
            }
        }
    }

    /// <summary>Conditions joined by <see cref="LogicalOperator"/>.</summary>
    public class ConditionGroup : ObservableCollection<ICondition>, ICondition
    {
        public LogicalOperator LogicalOperator { get; set; }

        public bool IsMatch(object value, ConditionEvaluationContext context)
        {
            if (this.Count == 0)
                return true;
            foreach (var c in this)
            {
                bool m = c.IsMatch(value, context);
                if (this.LogicalOperator == LogicalOperator.Or && m)
                    return true;
                if (this.LogicalOperator == LogicalOperator.And && !m)
                    return false;
            }

            return this.LogicalOperator == LogicalOperator.And;
        }
    }

    public abstract class SpecialFilterOperandBase
    {
        public abstract string Name { get; }
    }

    public static class SpecialFilterOperandFactory
    {
        public sealed class RelativeDateOperand : SpecialFilterOperandBase
        {
            public override string Name => "RelativeDate";
        }

        public sealed class MonthOperand : SpecialFilterOperandBase
        {
            public override string Name => "Month";
        }

        public sealed class QuarterOperand : SpecialFilterOperandBase
        {
            public override string Name => "Quarter";
        }
    }
}

namespace Infragistics
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>The filter condition interface of the Infragistics.Controls family (combo editor item filters).</summary>
    public interface IFilterCondition
    {
        bool? CaseSensitive { get; set; }
    }

    public enum ComparisonOperator
    {
        Equals, NotEquals, GreaterThan, GreaterThanOrEqual, LessThan, LessThanOrEqual, StartsWith, DoesNotStartWith,
        EndsWith, DoesNotEndWith, Contains, DoesNotContain,
    }

    public class ComparisonCondition : IFilterCondition
    {
        public bool? CaseSensitive { get; set; }
        public ComparisonOperator Operator { get; set; }
        public object FilterValue { get; set; }

        /// <summary>True when <paramref name="value"/> passes the comparison with <see cref="FilterValue"/>.</summary>
        public bool IsMatch(object value)
        {
            var cmpType = this.CaseSensitive == true ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            string a = Convert.ToString(value) ?? string.Empty;
            string b = Convert.ToString(this.FilterValue) ?? string.Empty;
            switch (this.Operator)
            {
                case ComparisonOperator.Equals: return string.Equals(a, b, cmpType);
                case ComparisonOperator.NotEquals: return !string.Equals(a, b, cmpType);
                case ComparisonOperator.GreaterThan: return string.Compare(a, b, cmpType) > 0;
                case ComparisonOperator.GreaterThanOrEqual: return string.Compare(a, b, cmpType) >= 0;
                case ComparisonOperator.LessThan: return string.Compare(a, b, cmpType) < 0;
                case ComparisonOperator.LessThanOrEqual: return string.Compare(a, b, cmpType) <= 0;
                case ComparisonOperator.StartsWith: return a.StartsWith(b, cmpType);
                case ComparisonOperator.DoesNotStartWith: return !a.StartsWith(b, cmpType);
                case ComparisonOperator.EndsWith: return a.EndsWith(b, cmpType);
                case ComparisonOperator.DoesNotEndWith: return !a.EndsWith(b, cmpType);
                case ComparisonOperator.Contains: return a.IndexOf(b, cmpType) >= 0;
                case ComparisonOperator.DoesNotContain: return a.IndexOf(b, cmpType) < 0;
                default: return false;
            }
        }
    }

    public class ConditionCollection : ObservableCollection<IFilterCondition> { }
}
