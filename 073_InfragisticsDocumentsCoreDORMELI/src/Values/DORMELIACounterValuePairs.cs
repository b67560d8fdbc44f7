using System ;
using System.Collections.Generic ;
using System.Linq ;
using Infragistics.Documents.Core.DORMELIA.Cascading;
using Infragistics.Documents.Core.DORMELIA.Properties;

namespace Infragistics.Documents.Core.DORMELIA.Values
{
	internal class DORMELIACounterValuePairs
	{
		/// <summary>
		/// Has no pairs, so computing it changes no counter.
		/// </summary>
		public static readonly DORMELIACounterValuePairs None = new DORMELIACounterValuePairs( new DORMELIACounterValuePair[ 0 ] );

		private readonly DORMELIACounterValuePair [] _pairs;

		/// <summary>
		/// ThreadStatic gives each thread its own scratch list, reused across TryParse calls and
		/// cleared before each array parse.
		/// </summary>
		[ThreadStatic]
		private static List<DORMELIACounterValuePair> _parsedPairs;



		public DORMELIACounterValuePairs(params DORMELIACounterValuePair [] pairs)
		{
			this._pairs = pairs;
		}

		public override bool Equals(object obj)
		{
			DORMELIACounterValuePairs pairs = obj as DORMELIACounterValuePairs;

			if (pairs == null)
				return false;

			if (this._pairs.Length != pairs._pairs.Length)
				return false;

			for (int i = 0; i < this._pairs.Length; i++)
			{
				if (!this._pairs[i].Equals(pairs._pairs[i]))
					return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			int result = 0;

			for (int i = 0; i < this._pairs.Length; i++)
				result = result ^ this._pairs[i].GetHashCode() << (i % 16);

			return result;
		}

		public override string ToString()
		{
			return String.Join(" ", this._pairs);
		}

		public static DORMELIACounterValuePairs GetComputedValue(DORMELIACascader cascader, SinglePropertyDefinition<DORMELIACounterValuePairs> property, DORMELIACounterValuePairs specifiedValue)
		{
			if (specifiedValue._pairs.Length != 0)
			{
				// The property is matched by reference against the table entries; any other
				// property leaves the counters untouched.
				if (property == DORMELIAPropertyTable.CounterIncrement)
				{
					foreach (DORMELIACounterValuePair pair in specifiedValue._pairs)
						cascader.IncrementCounter(pair.CounterName, pair.Value);
				}
				else if (property == DORMELIAPropertyTable.CounterReset)
				{
					foreach (DORMELIACounterValuePair pair in specifiedValue._pairs)
						cascader.ResetCounter(pair.CounterName, pair.Value);
				}
			}

			return specifiedValue;
		}

		public object ToDORMELIAValue()
		{
			List<object> dormeliaValues = new List<object>(this._pairs.Length);

			for (int i = 0; i < this._pairs.Length; i++)
				this._pairs[i].AddDORMELIAValues(dormeliaValues);

			// A lone name without a value is returned as a bare string, the same shape TryParse
			// accepts for a single counter.
			if (dormeliaValues.Count == 1)
				return dormeliaValues[0];

			return dormeliaValues.ToArray();
		}

		public static bool TryParse(object value, out DORMELIACounterValuePairs pairs)
		{
			if ( StringUtilities.StringComparerInvariantCultureIgnoreCase.Equals( value as string, "none" ) )
			{
				pairs = None;
				return true;
			}

			string counterName = value as string;

			if ( counterName != null )
			{
				pairs = new DORMELIACounterValuePairs( new DORMELIACounterValuePair( counterName, value: null ) );
				return true;
			}


			pairs = null;


			object[] valuesToParse = value as object[];

			if ( valuesToParse != null )
			{
				if ( _parsedPairs == null )
					_parsedPairs = new List<DORMELIACounterValuePair>();
				else
					_parsedPairs.Clear();


				for ( int i = 0; i < valuesToParse.Length; i++ )
				{
					// Any non-string in a name position fails the whole parse; for ["a", 1, 2],
					// "a" takes 1, then 2 sits in a name position and false is returned.
					if ( ( counterName = valuesToParse[i] as string ) == null)
						return false;

					// "none" anywhere in the list makes the whole result None, discarding pairs
					// parsed before it.
					if ( StringUtilities.StringComparerInvariantCultureIgnoreCase.Equals( counterName, "none" ) )
					{
						pairs = None;
						return true;
					}

					int? optionalValue = null;

					// An int directly after a name is consumed as that name's value; ["a", 2, "b"]
					// gives a with 2 and b with no value.
					if ( i + 1 < valuesToParse.Length && valuesToParse[i + 1] is int )
					{
						i++;
						optionalValue = (int)valuesToParse[i];
					}

					_parsedPairs.Add( new DORMELIACounterValuePair( counterName, optionalValue ) );
				}


				// ToArray copies the entries before the scratch list is cleared for the next call.
				pairs = new DORMELIACounterValuePairs( _parsedPairs.ToArray() );
				_parsedPairs.Clear( );
				return true;
			}

			return false;
		}

	}

	internal struct DORMELIACounterValuePair
	{
		public readonly string CounterName;
		public readonly int? Value;

		public DORMELIACounterValuePair(string counterName, int? value = null)
		{
			this.CounterName = counterName;
			this.Value = value;
		}

		public override bool Equals(object obj)
		{
			DORMELIACounterValuePair? pair = obj as DORMELIACounterValuePair?;
			return pair != null && this.CounterName == pair.Value.CounterName && this.Value == pair.Value.Value;
		}

		public override int GetHashCode()
		{
			// A missing value hashes as 1, so a pair with no value and the same name with value 1
			// hash alike.
			return this.CounterName.GetHashCode() ^ ((this.Value ?? 1) << 4);
		}

		public override string ToString()
		{
			if (this.Value == null)
				return this.CounterName;

			return String.Format("{0} {1}", this.CounterName, this.Value.Value);
		}

		public void AddDORMELIAValues(List<object> dormeliaValues)
		{
			dormeliaValues.Add(this.CounterName);

			if (this.Value != null)
				dormeliaValues.Add(this.Value.Value);
		}
	}
}
