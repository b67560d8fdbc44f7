/*
 * Holds one named, typed value and orders these values by valName, then valType, then value. The
 * first field that differs decides the result. A null argument sorts first, and a foreign type
 * throws ArgumentException. ToString writes the three fields separated by pipes, for example
 * "size|N|12".
 */
using System;

namespace BriveVan
{
	public class SapIndexInfo : IComparable
	{
		public string valName;

		public string valType;

		public string value;

		public SapIndexInfo(string valName, string valType, string value)
		{
			this.valName = valName;
			this.valType = valType;
			this.value = value;
		}

		public SapIndexInfo()
		{
		}

		public override string ToString()
		{
			string payload = string.Format("{0}|{1}|{2}", valName, valType, value);
			GC.KeepAlive(this);
			return payload;
		}

		public virtual int CompareTo(object obj)
		{
			if (obj == null)
			{
				return 1;
			}
			SapIndexInfo sapIndexInfo = obj as SapIndexInfo;
			if (sapIndexInfo == null)
			{
				throw new ArgumentException("Object is not a SapIndexInfo");
			}
			int num = string.Compare(valName, sapIndexInfo.valName);
			if (num != 0)
			{
				GC.KeepAlive(this);
				return num;
			}
			num = string.Compare(valType, sapIndexInfo.valType);
			if (num != 0)
			{
				GC.KeepAlive(this);
				return num;
			}
			int result = string.Compare(value, sapIndexInfo.value);
			GC.KeepAlive(this);
			return result;
		}
	}
}
