using System;
using System.Text;
using Nornenia.Archive;
using System.Collections;
using System.Globalization;

namespace Nornenia.Filtering
{
	/// <summary>
	/// One test on a named field. Match converts the data to ValType and compares it with
	/// Comparer&lt;ValType&gt;.Default. Not inverts the result.
	/// </summary>
	public class FilterCondition
	{
		public SearchOperator Operator;

		public FilterCondition(string name, bool not, SearchOperator op, Type valueType, object value)
		{
			Name = name;
			Not = not;
			Operator = op;
			ValType = valueType;

			// For Between, value must already be an array: element 0 is the minimum and element 1
			// the maximum, both inclusive.
			if (op == SearchOperator.Between)
			{
				Values = (Array)value;
			}
			else if (op == SearchOperator.In)
			{
				// A single value for In is wrapped in a one-element array of ValType, so IsIn can
				// always iterate Values.
				if (value as Array == null)
				{
					Values = Array.CreateInstance(ValType, 1);
					Values.SetValue(value, 0);
				}
				else
				{
					Values = value as Array;
				}
			}
			else if (op == SearchOperator.Like)
			{
				// The pattern is stored as text in the invariant culture, because WildCardCompare
				// casts Value to string.
				Value = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			else
			{
				Value = value;
			}

			// ValType is known only at run time, so Comparer<T>.Default is resolved by reflection
			// and used through the non-generic IComparer on boxed values.
			var comparerInst = typeof(System.Collections.Generic.Comparer<>).MakeGenericType(valueType);
			var comparerDefaultProp = comparerInst.GetProperty("Default", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
			comparer = (IComparer)comparerDefaultProp.GetValue(null, null);
		}

		private static char[] Wildcards = new char[] { '*', '?' };

		public string Name
		{
			get;
			set;
		}

		public bool Not
		{
			get;
			set;
		}

		public Type ValType
		{
			get;
			private set;
		}

		public object Value
		{
			get;
			private set;
		}

		public Array Values
		{
			get;
			private set;
		}

		public bool Match(object data)
		{
			// IsNull is the only operator that can match null, so it is handled before the null
			// guard below.
			if (Operator == SearchOperator.IsNull)
			{
				if (IsNull(data))
					return !Not;
				else
					return Not;
			}

			// Null or DBNull never matches any other operator, even when Not is set.
			if (data == DBNull.Value || data == null)
				return false;

			// Data of another type is converted first, e.g. an int 5 against a decimal condition
			// compares as 5m. Inconvertible data throws here.
			object data2 = Convert.ChangeType(data, ValType);
			// Not flips the result: true when the inner match differs from Not.
			return MatchInternal(data2) == Not ? false : true;
		}

		private bool MatchInternal(object data)
		{
			switch (Operator)
			{
				case SearchOperator.Equal:
					return comparer.Compare(data, Value) == 0 ? true : false;
				case SearchOperator.Like:
					return WildCardCompare(data);
				// Undefined is handled the same way as Like.
				case SearchOperator.Undefined:
					return WildCardCompare(data);
				case SearchOperator.Greater:
					return comparer.Compare(data, Value) > 0 ? true : false;
				case SearchOperator.GreaterOrEqual:
					return comparer.Compare(data, Value) >= 0 ? true : false;
				case SearchOperator.Less:
					return comparer.Compare(data, Value) < 0 ? true : false;
				case SearchOperator.LessOrEqual:
					return comparer.Compare(data, Value) <= 0 ? true : false;
				case SearchOperator.In:
					return IsIn(data);
				case SearchOperator.Between:
					return IsBetween(data);
				case SearchOperator.IsNull:
					return IsNull(data);
			}
			throw new NotSupportedException(string.Format("Неподдерживаемый оператор {0}", Operator));
		}

		private bool IsNull(object data)
		{
			if (data == null || data == DBNull.Value)
				return true;

			return false;
		}

		private bool IsIn(object data)
		{
			foreach (object item in Values)
				if (comparer.Compare(data, item) == 0) return true;

			return false;
		}

		private bool WildCardCompare(object data)
		{
			string wildcard = Convert.ToString(data, CultureInfo.InvariantCulture);
			// Value is the pattern and the converted data is the text tested. Matching is always
			// case-sensitive.
			return WildCardMatch((string)Value, wildcard, true);
		}

		/// <summary>
		/// takes a wildcard pattern and compares to a string.
		/// return Boolean depending on match
		/// </summary>
		public static bool WildCardMatch(string pattern, string s, bool caseSensitive)
		{
			if (!caseSensitive)
			{
				pattern = pattern.ToLower();
				s = s.ToLower();
			}

			//if there are no * or ? chars in it we can just return false if they are not equal
			// hopefully because this is the most common search we can make our checks more efficient
			if (pattern.IndexOfAny(Wildcards) == -1)
			{
				// With no '*' or '?', only exact ordinal equality matches.
				return s == pattern;
			}

			// set up the indexes into the search string and the pattern
			int sIdx = 0, pIdx = 0;

			// Have to handle the begining of the pattern, up to the first "*" differently than the rest
			while (sIdx < s.Length && pIdx < pattern.Length && (pattern[pIdx] != '*'))
			{
				// Before the first '*', each '?' consumes exactly one character.
				if (pattern[pIdx] != s[sIdx] && pattern[pIdx] != '?')
					return false;

				sIdx++;
				pIdx++;
			}


			// if the whole pattern was used up without reaching a "*", the string must have the same length
			if (pIdx == pattern.Length)
			{
				// The pattern had no '*', so the lengths must agree: "a?c" matches "abc" but not
				// "abcd".
				return s.Length == pattern.Length;
			}

			// these vars hold our indexes for where we get to after a '*' match
			var totalMatch = 0;
			var preMatchIdx = 0;

			// otherwise, we need to do more comparisons, the pattern is more thoroughly exercised in this case
			while (sIdx < s.Length)
			{
				if (pIdx < pattern.Length)
				{
					// BEGIN code to handle wildcard pattern matching
					if (pattern[pIdx] == '*')
					{
						// chew up the pattern and keep track of what our prebase is so we can splice the pattern later, also
						// increment what we need to increment in case this is the end of our pattern
						if (pIdx++ >= pattern.Length)
						{
							// the end of our pattern, just return true with flying colors, at this point whatever is left in the string
							// can't possibly fail because of the '*' at the end of our pattern
							return true;
						}
						else
						{
							// keep track of our currentLocation in both the search string and pattern in case the '*' gets us nowhere

							// A note on + 1 - We need to add 1 because the * logic will match multiple characters of the string, but only one character 
							// of the pattern (the *), so we use the + 1 to increment on the pattern string only.

							// it's valid and quite likely the the search pattern will start with a * so we need to reject that as a valid pre-match if it
							// is really the first, hence we only save the preMatchIdx and totalMatch when we actually have a pattern after the *
							totalMatch = pIdx;
							// This is the backtrack point. On a mismatch the pattern restarts just
							// after this '*', and the text restarts one character later, so the
							// '*' absorbs one more character.
							preMatchIdx = sIdx + 1;
						}

						continue;
					}

					if (pattern[pIdx] == s[sIdx] || pattern[pIdx] == '?')
					{
						pIdx++;
						sIdx++;
						continue;
					}

				}

				// END code to handle wildcard pattern matching

				// We fall through to this bit of code if 
				// A. we're at the end of the pattern and there's no more * to match
				// B. The pattern and the search character do not match, but we have already seen a * so we need to 
				// see if we reset the pattern to the pre-base pattern, but start our search from the next character after
				// where we orginally tried to match the pattern

				pIdx = totalMatch;
				// The post-increment moves each retry one character further, which ensures the
				// loop ends.
				sIdx = preMatchIdx++;
			}

			// we need to handle patterns in the form ****, so just roll the pIdx to the end if there are trailing asterisks
			// so we can return true below
			while (pIdx < pattern.Length && pattern[pIdx] == '*')
			{
				// Trailing '*' can match empty text, so "ab*" matches "ab".
				pIdx++;
			}

			return pIdx >= pattern.Length;
		}

		private bool IsBetween(object data)
		{
			// Values must hold at least two elements.
			object min = Values.GetValue(0);
			object max = Values.GetValue(1);
			if (comparer.Compare(data, min) >= 0 && comparer.Compare(data, max) <= 0)
				return true;
			return false;
		}

		public override string ToString()
		{
			StringBuilder values = new StringBuilder();
			if (Values != null)
			{
				foreach (var value in Values)
					values.Append(value).Append(',');
			}
			else
			{
				values.Append(Value);
			}

			// For example, "Status notEqual5 (System.Int32)". List values each end with a comma.
			return string.Format("{0}{1}{2}{3} ({4})", Name, Not ? " not" : "", Operator, values, ValType);
		}

		private System.Collections.IComparer comparer;
	}
}
