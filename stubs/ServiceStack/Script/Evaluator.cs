// Stand-in for ServiceStack #Script (ServiceStack.Script) - not served by the registry. Evaluates
// parsed expressions: arguments, member/index access, method calls on the registered ScriptMethods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace ServiceStack.Script
{
    internal static class ScriptEvaluator
    {
        public static object Evaluate(Expr expr, ScriptScopeContext scope)
        {
            switch (expr)
            {
                case LiteralExpr literal:
                    return literal.Value;
                case IdentifierExpr identifier:
                    return ResolveIdentifier(identifier.Name, scope);
                case MemberExpr member:
                    return GetMember(Evaluate(member.Target, scope), Evaluate(member.Index, scope));
                case CallExpr call:
                    return Invoke(call.Name, call.Args.Select(a => Evaluate(a, scope)).ToArray(), scope);
                case UnaryExpr unary:
                    var operand = Evaluate(unary.Operand, scope);
                    return unary.Op == "!" ? (object)!IsTruthy(operand) : -Convert.ToDouble(operand, CultureInfo.InvariantCulture);
                case BinaryExpr binary:
                    return EvaluateBinary(binary, scope);
                case ObjectExpr obj:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var entry in obj.Entries)
                    {
                        dictionary[entry.Key] = Evaluate(entry.Value, scope);
                    }

                    return dictionary;
                case ArrayExpr array:
                    return array.Items.Select(i => Evaluate(i, scope)).ToList();
                default:
                    throw new NotSupportedException(expr?.GetType().Name);
            }
        }

        public static bool IsTruthy(object value)
        {
            switch (value)
            {
                case null: return false;
                case bool b: return b;
                case string s: return s.Length > 0;
                case int i: return i != 0;
                case long l: return l != 0;
                case double d: return d != 0 && !double.IsNaN(d);
                default: return true;
            }
        }

        private static object EvaluateBinary(BinaryExpr binary, ScriptScopeContext scope)
        {
            var left = Evaluate(binary.Left, scope);
            switch (binary.Op)
            {
                case "&&": return IsTruthy(left) ? Evaluate(binary.Right, scope) : left;
                case "||": return IsTruthy(left) ? left : Evaluate(binary.Right, scope);
            }

            var right = Evaluate(binary.Right, scope);
            switch (binary.Op)
            {
                case "==": return AreEqual(left, right);
                case "!=": return !AreEqual(left, right);
                case "+":
                    if (left is string || right is string)
                    {
                        return Convert.ToString(left, CultureInfo.InvariantCulture) + Convert.ToString(right, CultureInfo.InvariantCulture);
                    }

                    return ToNumber(Convert.ToDouble(left, CultureInfo.InvariantCulture) + Convert.ToDouble(right, CultureInfo.InvariantCulture));
                case "-":
                    return ToNumber(Convert.ToDouble(left, CultureInfo.InvariantCulture) - Convert.ToDouble(right, CultureInfo.InvariantCulture));
                default:
                    var comparison = Compare(left, right);
                    return binary.Op == "<" ? comparison < 0
                         : binary.Op == ">" ? comparison > 0
                         : binary.Op == "<=" ? comparison <= 0
                         : comparison >= 0;
            }
        }

        private static object ToNumber(double value)
            => value == Math.Floor(value) && Math.Abs(value) <= int.MaxValue ? (object)(int)value : value;

        private static bool IsNumber(object value) => value is int || value is long || value is double || value is decimal || value is float || value is short || value is byte;

        private static bool AreEqual(object left, object right)
        {
            if (IsNumber(left) && IsNumber(right))
            {
                return Convert.ToDouble(left, CultureInfo.InvariantCulture) == Convert.ToDouble(right, CultureInfo.InvariantCulture);
            }

            return Equals(left, right);
        }

        private static int Compare(object left, object right)
        {
            if (IsNumber(left) && IsNumber(right))
            {
                return Convert.ToDouble(left, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(right, CultureInfo.InvariantCulture));
            }

            return Comparer.Default.Compare(left, right);
        }

        /// <summary>An argument of that name, else a method callable without arguments, else null.</summary>
        private static object ResolveIdentifier(string name, ScriptScopeContext scope)
        {
            if (scope.TryGetArgument(name, out var value))
            {
                return value;
            }

            return FindMethods(scope.Context, name).Any(m => Bind(m.Method, Array.Empty<object>(), scope) != null)
                ? Invoke(name, Array.Empty<object>(), scope)
                : null;
        }

        private static object GetMember(object target, object key)
        {
            if (target == null || key == null)
            {
                return null;
            }

            if (target is IDictionary<string, object> objectDictionary)
            {
                var name = Convert.ToString(key, CultureInfo.InvariantCulture);
                return objectDictionary.TryGetValue(name, out var value) ? value : null;
            }

            if (target is IDictionary dictionary)
            {
                return dictionary.Contains(key) ? dictionary[key] : null;
            }

            if (IsNumber(key))
            {
                var i = Convert.ToInt32(key, CultureInfo.InvariantCulture);
                if (target is string s)
                {
                    return i >= 0 && i < s.Length ? s[i].ToString() : null;
                }

                if (target is IList list)
                {
                    return i >= 0 && i < list.Count ? list[i] : null;
                }

                if (target is IEnumerable enumerable)
                {
                    return enumerable.Cast<object>().Skip(i).FirstOrDefault();
                }
            }

            var memberName = Convert.ToString(key, CultureInfo.InvariantCulture);
            if (memberName == "length" && target is string str)
            {
                return str.Length;
            }

            if (memberName == "length" && target is ICollection collection)
            {
                return collection.Count;
            }

            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
            var property = target.GetType().GetProperty(memberName, flags);
            if (property != null && property.GetIndexParameters().Length == 0)
            {
                return property.GetValue(target);
            }

            return target.GetType().GetField(memberName, flags)?.GetValue(target);
        }

        private static IEnumerable<(ScriptMethods Instance, MethodInfo Method)> FindMethods(ScriptContext context, string name)
        {
            if (context == null)
            {
                yield break;
            }

            foreach (var methods in context.ScriptMethods)
            {
                foreach (var method in methods.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (method.Name == name && method.DeclaringType != typeof(object))
                    {
                        yield return (methods, method);
                    }
                }
            }
        }

        /// <summary>Calls the registered method <paramref name="name"/> that takes these arguments.</summary>
        private static object Invoke(string name, object[] args, ScriptScopeContext scope)
        {
            // Methods without a params array first, so call(scope, name) wins over call(scope, name, params).
            var candidates = FindMethods(scope.Context, name)
                .OrderBy(c => IsParams(c.Method.GetParameters().LastOrDefault()) ? 1 : 0)
                .ToList();
            if (candidates.Count == 0)
            {
                throw new NotSupportedException($"Method '{name}' is not registered.");
            }

            foreach (var candidate in candidates)
            {
                var bound = Bind(candidate.Method, args, scope);
                if (bound == null)
                {
                    continue;
                }

                object result;
                try
                {
                    result = candidate.Method.Invoke(candidate.Instance, bound);
                }
                catch (TargetInvocationException exception) when (exception.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                    throw;
                }

                if (result is Task task)
                {
                    task.GetAwaiter().GetResult();
                    result = task.GetType().IsGenericType ? task.GetType().GetProperty("Result")?.GetValue(task) : null;
                }

                return result;
            }

            throw new NotSupportedException($"Method '{name}' does not take {args.Length} argument(s).");
        }

        private static bool IsParams(ParameterInfo parameter) => parameter != null && parameter.IsDefined(typeof(ParamArrayAttribute), false);

        /// <summary>The call arguments for <paramref name="method"/>, or null when they do not fit.</summary>
        private static object[] Bind(MethodInfo method, object[] args, ScriptScopeContext scope)
        {
            var parameters = method.GetParameters();
            var offset = parameters.Length > 0 && parameters[0].ParameterType == typeof(ScriptScopeContext) ? 1 : 0;
            var count = parameters.Length - offset;
            var hasParams = IsParams(parameters.LastOrDefault()) && count > 0;
            if (hasParams ? args.Length < count - 1 : args.Length != count)
            {
                return null;
            }

            var bound = new object[parameters.Length];
            if (offset == 1)
            {
                bound[0] = scope;
            }

            for (var i = 0; i < count; i++)
            {
                var parameter = parameters[i + offset];
                if (hasParams && i == count - 1)
                {
                    var elementType = parameter.ParameterType.GetElementType();
                    var rest = Array.CreateInstance(elementType, args.Length - i);
                    for (var j = i; j < args.Length; j++)
                    {
                        if (!TryConvert(args[j], elementType, out var item))
                        {
                            return null;
                        }

                        rest.SetValue(item, j - i);
                    }

                    bound[i + offset] = rest;
                    break;
                }

                if (!TryConvert(args[i], parameter.ParameterType, out var converted))
                {
                    return null;
                }

                bound[i + offset] = converted;
            }

            return bound;
        }

        private static bool TryConvert(object value, Type type, out object converted)
        {
            converted = value;
            if (value == null)
            {
                converted = type.IsValueType ? Activator.CreateInstance(type) : null;
                return true;
            }

            if (type.IsInstanceOfType(value))
            {
                return true;
            }

            if (type == typeof(string))
            {
                converted = Convert.ToString(value, CultureInfo.InvariantCulture);
                return value is IConvertible;
            }

            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
            {
                try
                {
                    converted = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return false;
        }
    }
}
