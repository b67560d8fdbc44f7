using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVan.ContentServer.ILM
{
	/// <summary>Legal hold cases, stored in one column separated by ';'.</summary>
	public static class SapLegalHold
	{
		public const char Separator = ';';

		public static List<string> FromDB(string value)
		{
			return string.IsNullOrEmpty(value)
				? new List<string>()
				: value.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries).ToList();
		}

		public static string ToDB(List<string> cases)
		{
			return cases == null || cases.Count == 0 ? null : string.Join(Separator.ToString(), cases);
		}
	}
}
