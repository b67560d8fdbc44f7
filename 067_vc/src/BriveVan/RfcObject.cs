/*
 * Plain data holders for function calls: name/value pairs, rows made of pairs, named tables of
 * rows, objects made of pairs, and a function definition that groups input values, output values
 * and input tables. None of the lists is created here, so each one starts null.
 */
using System.Collections.Generic;

namespace BriveVan
{
	public class RfcNameValue
	{
		public string Name;

		public object Value;
	}
	public class RfcTableRow
	{
		public List<RfcNameValue> Elements;
	}

	public class RfcTable
	{
		public string Name;

		public List<RfcTableRow> Data;
	}

	public class RfcObject
	{
		public List<RfcNameValue> Properties;
	}

	public class RfcFunctionDef
	{
		public string Name;

		public List<RfcNameValue> ParameterIn;

		public List<RfcNameValue> ParameterOut;

		public List<RfcTable> ParameterTableIn;
	}
}
