using System ;
using System.Collections.Generic ;
using System.Linq ;
using Infragistics.Documents.Core.DORMELIA;
using Infragistics.Documents.Core.DORMELIA.Cascading;
using Infragistics.Documents.Core.DORMELIA.Pagination;
using Infragistics.Documents.Core.DORMELIA.Properties;

namespace Infragistics.Documents.Core.DORMELIA.Values
{
	internal class DORMELIAContent
	{
		/// <summary>
		/// None and Normal are shared keyword instances: Type is set and Components is empty, while
		/// every component-list instance leaves Type null.
		/// </summary>
		public static readonly DORMELIAContent None = new DORMELIAContent(DORMELIAContentType.None);
		public static readonly DORMELIAContent Normal = new DORMELIAContent(DORMELIAContentType.Normal);

		public readonly DORMELIAContentType? Type;
		public readonly DORMELIAContentComponent [] Components;

		private DORMELIAContent(DORMELIAContentType type)
		{
			this.Type = type;
			this.Components = new DORMELIAContentComponent [0];
		}

		public DORMELIAContent(params DORMELIAContentComponent [] components)
		{
			this.Components = components;
		}

		public override bool Equals(object obj)
		{
			DORMELIAContent content = obj as DORMELIAContent;

			if (content == null)
				return false;

			// When this instance is a keyword, only Type is compared, so no component list with a
			// null Type can equal it.
			if (this.Type.HasValue)
				return this.Type == content.Type;

			if (this.Components.Length != content.Components.Length)
				return false;

			// Components are compared pairwise in order, so the same components in a different
			// order are not equal.
			for (int i = 0; i < this.Components.Length; i++)
			{
				if (!this.Components[i].Equals(content.Components[i]))
					return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			if (this.Type.HasValue)
				return this.Type.Value.GetHashCode();

			int result = 0;

			for (int i = 0; i < this.Components.Length; i++)
				result = result ^ this.Components[i].GetHashCode() << (i % 16);

			return result;
		}

		public override string ToString()
		{
			if (this.Type.HasValue)
				return DORMELIAUtilities.ToDORMELIAText(this.Type.Value);

			return String.Join(" ", this.Components.Select(c => c.ToString()));
		}

		public static DORMELIAContent GetComputedValue(DORMELIACascader cascader, SinglePropertyDefinition<DORMELIAContent> property, DORMELIAContent specifiedValue)
		{
			// Both keywords compute to None, so a computed "normal" cannot be told apart from
			// "none"; component lists have a null Type and match neither case.
			switch (specifiedValue.Type)
			{
				case DORMELIAContentType.None:
				case DORMELIAContentType.Normal:
					return DORMELIAContent.None;
			}

			DORMELIAContentComponent [] computedComponents = new DORMELIAContentComponent [specifiedValue.Components.Length];

			// Components are computed in list order, which keeps open and close quotes matched
			// against the cascader's running quote level.
			for (int i = 0; i < specifiedValue.Components.Length; i++)
				computedComponents[i] = specifiedValue.Components[i].GetComputedValue(cascader);

			return new DORMELIAContent(computedComponents);
		}

		public object ToDORMELIAValue()
		{
			if (this.Type.HasValue)
				return DORMELIAUtilities.ToDORMELIAText(this.Type.Value);

			// A single component is returned unwrapped and longer lists become an array, the two
			// shapes TryParse accepts.
			if (this.Components.Length == 1)
				return this.Components[0].ToDORMELIAValue();

			return this.Components.Select(c => c.ToDORMELIAValue()).ToArray();
		}

		public static bool TryParse(object value, out DORMELIAContent content)
		{
			content = null;
			DORMELIAContentComponent component;

			if (value is object [] values)
			{
				var components = new List<DORMELIAContentComponent>(values.Length);

				// Parsing stops at the first element that is not a component but still succeeds
				// with what came before; for [a, X, b] where X fails, the content holds only a.
				for (int i = 0; i < values.Length; i++)
				{
					if (!DORMELIAContentComponent.TryParse(values[i], out component))
						break;

					components.Add(component);
				}

				content = new DORMELIAContent(components.ToArray());
				return true;
			}
			else if (DORMELIAContentComponent.TryParse(value, out component))
			{
				content = new DORMELIAContent(component);
				return true;
			}

			// Keywords are tried only after component parsing fails, and only Normal and None are
			// accepted; any other parsed content type returns false.
			if (DORMELIAUtilities.TryParseContentType(value, out var contentType))
			{
				switch (contentType)
				{
					case DORMELIAContentType.Normal:
						content = Normal;
						return true;

					case DORMELIAContentType.None:
						content = None;
						return true;
				}
			}

			return false;
		}
	}

	/// <summary>
	/// Base for one item of a content list; each subclass defines its own equality, its resolution
	/// against the cascader and its conversion back to a parsed value.
	/// </summary>
	internal abstract class DORMELIAContentComponent
	{
		public sealed override string ToString( )
		{
			return ToDORMELIAValue( ).ToString( );
		}

		/// <summary>
		/// Tries, in order: StringLiteral, UrlValue, the functions attr, counter and counters
		/// (names matched case-insensitively), and finally a quote keyword.
		/// </summary>
		public static bool TryParse(object value, out DORMELIAContentComponent component)
		{
			StringLiteral stringLiteral = value as StringLiteral;

			if (stringLiteral != null)
			{
				component = new DORMELIAContentStringComponent( stringLiteral.Value );
				return true;
			}

			UrlValue urlValue = value as UrlValue;

			if ( urlValue != null )
			{
				component = new DORMELIAContentUrlComponent( urlValue );
				return true;
			}

			DORMELIAFunction function = value as DORMELIAFunction;

			if (function != null)
			{
				if (String.Equals(function.Name, "attr", StringUtilities.StringComparisonInvariantCultureIgnoreCase))
				{
					// attr is accepted only with a plain string argument; any other argument falls
					// through to the quote-keyword check below.
					string attrName = function.Argument as string;

					if (attrName != null)
					{
						component = new DORMELIAContentAttributeComponent(attrName);
						return true;
					}
				}
				else if (String.Equals(function.Name, "counter", StringUtilities.StringComparisonInvariantCultureIgnoreCase))
				{
					// The counter parsers return null on failure, which sets component to null and
					// reports false without trying the quote keyword.
					component = DORMELIAContentCounterComponent.TryParse(function);
					return component != null;
				}
				else if (String.Equals(function.Name, "counters", StringUtilities.StringComparisonInvariantCultureIgnoreCase))
				{
					component = DORMELIAContentCountersComponent.TryParse(function);
					return component != null;
				}
			}

			DORMELIAContentQuoteType quoteType;

			if (DORMELIAUtilities.TryParseContentQuoteType(value, out quoteType))
			{
				component = new DORMELIAContentQuoteComponent(quoteType);
				return true;
			}

			component = null;
			return false;
		}

		public abstract override bool Equals(object obj);
		public abstract override int GetHashCode();
		public abstract DORMELIAContentComponent GetComputedValue(DORMELIACascader cascader);
		public abstract object ToDORMELIAValue();
	}

	internal sealed class DORMELIAContentStringComponent : DORMELIAContentComponent
	{
		public readonly string Text;

		public DORMELIAContentStringComponent(string text)
		{
			this.Text = text;
		}

		public override bool Equals(object obj)
		{
			DORMELIAContentStringComponent value = obj as DORMELIAContentStringComponent;
			return value != null && this.Text == value.Text;
		}

		public override int GetHashCode()
		{
			return this.Text.GetHashCode();
		}

		/// <summary>
		/// Text is already final, so the same instance is returned.
		/// </summary>
		public override DORMELIAContentComponent GetComputedValue(DORMELIACascader cascader)
		{
			return this;
		}

		public override object ToDORMELIAValue()
		{
			return new StringLiteral(this.Text);
		}
	}

	internal sealed class DORMELIAContentUrlComponent : DORMELIAContentComponent
	{
		public readonly UrlValue Url;

		public DORMELIAContentUrlComponent( UrlValue Url )
		{
			this.Url = Url;
		}

		public override bool Equals( object obj )
		{
			DORMELIAContentUrlComponent value = obj as DORMELIAContentUrlComponent;
			return (value != null) && this.Url.Equals( value.Url );
		}

		public override int GetHashCode( )
		{
			return this.Url.GetHashCode( );
		}

		public override DORMELIAContentComponent GetComputedValue( DORMELIACascader cascader )
		{
			// Only the URL is resolved through UrlValue.GetComputedValue, and a new component
			// wraps the result.
			return new DORMELIAContentUrlComponent( UrlValue.GetComputedValue( cascader, this.Url ) );
		}

		public override object ToDORMELIAValue( )
		{
			return this.Url;
		}
	}

	internal sealed class DORMELIAContentCounterComponent : DORMELIAContentComponent
	{
		public readonly string CounterName;
		public readonly DORMELIAListStyleType ListStyleType;

		public DORMELIAContentCounterComponent(string counterName, DORMELIAListStyleType listStyleType = DORMELIAListStyleType.Decimal)
		{
			this.CounterName = counterName;
			this.ListStyleType = listStyleType;
		}

		public override bool Equals(object obj)
		{
			DORMELIAContentCounterComponent value = obj as DORMELIAContentCounterComponent;
			return value != null && this.CounterName == value.CounterName && this.ListStyleType == value.ListStyleType;
		}

		public override int GetHashCode()
		{
			// The list style's byte value is added to the name hash, so the same name with two
			// styles hashes differently.
			return this.CounterName.GetHashCode() + (byte)this.ListStyleType;
		}

		public override DORMELIAContentComponent GetComputedValue(DORMELIACascader cascader)
		{
			// Reads the counter's current value from the cascader and formats it in the list
			// style, leaving a plain text component.
			return new DORMELIAContentStringComponent(DORMELIAUtilities.FormatListNumber(cascader.GetCounterValue(this.CounterName), this.ListStyleType));
		}

		public override object ToDORMELIAValue()
		{
			// Decimal is written as the one-argument form counter(name), which TryParse reads back
			// through its string-argument path.
			if (this.ListStyleType == DORMELIAListStyleType.Decimal)
				return new DORMELIAFunction("counter", this.CounterName);

			return new DORMELIAFunction("counter", new DORMELIABinaryExpression(this.CounterName, DORMELIAOperator.ArgumentSeparator, DORMELIAUtilities.ToDORMELIAText(this.ListStyleType)));
		}

		#region TryParse

		public static DORMELIAContentCounterComponent TryParse(DORMELIAFunction function)
		{
			// A bare string argument means the counter name with the decimal style.
			if (function.Argument is string argumentAsString)
				return new DORMELIAContentCounterComponent(argumentAsString);

			object [] arguments = function.GetAllArguments();

			// Otherwise exactly two arguments are required: a string name and a list style that
			// TryParseListStyleType accepts.
			if (arguments.Length != 2)
				return null;

			if (!(arguments[0] is string counterName))
				return null;

			if (DORMELIAUtilities.TryParseListStyleType(arguments[1], out var listStyleType))
				return new DORMELIAContentCounterComponent(counterName, listStyleType);

			return null;
		}

		#endregion //TryParse
	}

	internal sealed class DORMELIAContentCountersComponent : DORMELIAContentComponent
	{
		public readonly string CounterName;
		public readonly DORMELIAListStyleType ListStyleType;
		public readonly string Separator;

		public DORMELIAContentCountersComponent(string counterName, string separator, DORMELIAListStyleType listStyleType = DORMELIAListStyleType.Decimal)
		{
			this.CounterName = counterName;
			this.ListStyleType = listStyleType;
			this.Separator = separator;
		}

		public override bool Equals(object obj)
		{
			DORMELIAContentCountersComponent value = obj as DORMELIAContentCountersComponent;
			return value != null && this.CounterName == value.CounterName && this.Separator == value.Separator && this.ListStyleType == value.ListStyleType;
		}

		public override int GetHashCode()
		{
			return (this.CounterName.GetHashCode() ^ (this.Separator.GetHashCode() << 4)) + (byte)this.ListStyleType;
		}

		public override DORMELIAContentComponent GetComputedValue(DORMELIACascader cascader)
		{
			// Formats every value the cascader returns for the counter and joins them with the
			// separator; if each formats as its digits, values 1, 2 and 3 with separator "." give
			// "1.2.3".
			return new DORMELIAContentStringComponent(string.Join(this.Separator, cascader.GetCounterValues(this.CounterName).Select(c => DORMELIAUtilities.FormatListNumber(c, this.ListStyleType))));
		}

		public override object ToDORMELIAValue()
		{
			// The decimal style is omitted from the output, matching the two-argument form
			// TryParse accepts.
			if (this.ListStyleType == DORMELIAListStyleType.Decimal)
				return new DORMELIAFunction("counters", new DORMELIABinaryExpression(this.CounterName, DORMELIAOperator.ArgumentSeparator, new StringLiteral(this.Separator)));

			return new DORMELIAFunction("counters", DORMELIABinaryExpression.CreateMultiple(DORMELIAOperator.ArgumentSeparator, this.CounterName, new StringLiteral(this.Separator), DORMELIAUtilities.ToDORMELIAText(this.ListStyleType)));
		}

		#region TryParse

		public static DORMELIAContentCountersComponent TryParse(DORMELIAFunction function)
		{
			object [] arguments = function.GetAllArguments();

			// Accepts a name and a StringLiteral separator, plus an optional third list-style
			// argument; any other count fails.
			if (arguments.Length < 2 || arguments.Length > 3)
				return null;

			string counterName = arguments [ 0 ] as string;
			StringLiteral separator = arguments [ 1 ] as StringLiteral;


			if (counterName == null || separator == null)
				return null;

			DORMELIAListStyleType listStyleType = DORMELIAListStyleType.Decimal;

			if (arguments.Length == 3 && !DORMELIAUtilities.TryParseListStyleType(arguments[2], out listStyleType))
				return null;

			return new DORMELIAContentCountersComponent(counterName, separator.Value, listStyleType);
		}

		#endregion //TryParse
	}

	internal sealed class DORMELIAContentAttributeComponent : DORMELIAContentComponent
	{
		public readonly string AttributeName;

		public DORMELIAContentAttributeComponent(string attributeName)
		{
			this.AttributeName = attributeName;
		}

		public override bool Equals(object obj)
		{
			DORMELIAContentAttributeComponent value = obj as DORMELIAContentAttributeComponent;
			return value != null && this.AttributeName == value.AttributeName;
		}

		public override int GetHashCode()
		{
			return this.AttributeName.GetHashCode();
		}

		public override DORMELIAContentComponent GetComputedValue(DORMELIACascader cascader)
		{
			// Reads the attribute from the element being finalized, passing String.Empty as the
			// fallback value.
			return new DORMELIAContentStringComponent(cascader.FinalizingElement.GetAttributeValue(this.AttributeName, String.Empty));
		}

		public override object ToDORMELIAValue()
		{
			return new DORMELIAFunction("attr", this.AttributeName);
		}
	}

	internal sealed class DORMELIAContentQuoteComponent : DORMELIAContentComponent
	{
		public readonly DORMELIAContentQuoteType Type;

		public DORMELIAContentQuoteComponent(DORMELIAContentQuoteType type)
		{
			this.Type = type;
		}

		public override bool Equals(object obj)
		{
			DORMELIAContentQuoteComponent value = obj as DORMELIAContentQuoteComponent;
			return value != null && this.Type == value.Type;
		}

		public override int GetHashCode()
		{
			return this.Type.GetHashCode();
		}

		public override DORMELIAContentComponent GetComputedValue(DORMELIACascader cascader)
		{
			// OpenQuote reads the quote for the current level and then increments it, while
			// CloseQuote decrements first and then reads, so a matched pair uses the same level;
			// starting at level 0, open reads level 0 and moves to 1, then close moves back to 0
			// and reads level 0.
			switch (this.Type)
			{
				case DORMELIAContentQuoteType.OpenQuote:
					{
						string value = cascader.FinalizingComputedStyle.GetValue(DORMELIAPropertyTable.Quotes).GetOpenQuote(cascader.CurrentQuoteLevel);
						cascader.IncrementQuoteLevel();
						
						return new DORMELIAContentStringComponent(value);
					}

				case DORMELIAContentQuoteType.CloseQuote:
					{
						cascader.DecrementQuoteLevel();
						string value = cascader.FinalizingComputedStyle.GetValue(DORMELIAPropertyTable.Quotes).GetCloseQuote(cascader.CurrentQuoteLevel);

						return new DORMELIAContentStringComponent( value );
					}

				// NoOpenQuote and NoCloseQuote only move the level, so later quotes nest as if a
				// quote had been shown.
				case DORMELIAContentQuoteType.NoOpenQuote:
					cascader.IncrementQuoteLevel();
					break;

				case DORMELIAContentQuoteType.NoCloseQuote:
					cascader.DecrementQuoteLevel();
					break;
			}

			// Components that change the level without emitting text still compute to an empty
			// text component.
			return new DORMELIAContentStringComponent(String.Empty);
		}

		public override object ToDORMELIAValue()
		{
			return DORMELIAUtilities.ToDORMELIAText(this.Type);
		}
	}
}
