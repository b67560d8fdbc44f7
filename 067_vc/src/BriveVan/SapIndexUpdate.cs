/*
 * Collects index values for one document id: a flat info list and a positions map from key to
 * value lists, both created empty by the constructor. ToString writes the docid, then the info
 * list, then every position key with its list in brackets. AppendInfos prints a count followed by
 * each item's own ToString, and writes a null marker in place of a null list. One info entry and
 * one key "1" with one entry gives "docid: D SapIndexInfo(count=1) a|b|c positions(count=1):
 * key=1: (SapIndexInfo(count=1) x|y|z) ".
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BriveVan
{
	public class SapIndexUpdate
	{
		public string docid;

		public List<SapIndexInfo> info;

		public Dictionary<string, List<SapIndexInfo>> positions;

		public SapIndexUpdate(string docid)
		{
			this.docid = docid;
			info = new List<SapIndexInfo>();
			positions = new Dictionary<string, List<SapIndexInfo>>();
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("docid: {0} ", docid);
			AppendInfos(stringBuilder, info);
			Dictionary<string, List<SapIndexInfo>> dictionary = positions;
			// positions is a public field that can be set to null after construction, so both
			// cases are printed.
			if (dictionary != null)
			{
				stringBuilder.AppendFormat(" positions(count={0}):", dictionary.Count);
				using Dictionary<string, List<SapIndexInfo>>.Enumerator enumerator = positions.GetEnumerator();
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, List<SapIndexInfo>> current = enumerator.Current;
					stringBuilder.AppendFormat(" key={0}: (", current.Key);
					AppendInfos(stringBuilder, current.Value);
					stringBuilder.Append(")");
				}
				stringBuilder.Append(" ");
			}
			else
			{
				stringBuilder.Append(" positions=null ");
			}
			string result = stringBuilder.ToString();
			GC.KeepAlive(this);
			return result;
		}

		private static void AppendInfos(StringBuilder sb, List<SapIndexInfo> indexInfo)
		{
			if (indexInfo != null)
			{
				sb.AppendFormat("SapIndexInfo(count={0})", indexInfo.Count);
				using (List<SapIndexInfo>.Enumerator enumerator = indexInfo.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						SapIndexInfo current = enumerator.Current;
						sb.AppendFormat(" {0}", current);
					}
					// Returns here so that the null marker below is written only for a null list.
					return;
				}
			}
			sb.Append("SapIndexInfo=null");
		}
	}
}
