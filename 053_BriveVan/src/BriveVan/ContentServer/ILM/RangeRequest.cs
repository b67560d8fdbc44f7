/*
 * Parses an HTTP Range header value into inclusive byte ranges capped by a known total size.
 * TryCreate returns null for an empty or blank value; otherwise the constructor drops "bytes=",
 * splits the specs on commas and throws ArgumentException if any spec is malformed.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace BriveVan.ContentServer.ILM
{
	internal class RangeRequest
	{
		public const string HeaderKey = "Range";

		public static RangeRequest TryCreate(HttpRequest request, long totalSize)
		{
			string range = request.Headers[HeaderKey];
			if (string.IsNullOrWhiteSpace(range))
			{
				return null;
			}
			return new RangeRequest(range, totalSize);
		}

		public static RangeRequest TryCreate(string range, long totalSize)
		{
			if (string.IsNullOrWhiteSpace(range))
			{
				return null;
			}
			return new RangeRequest(range, totalSize);
		}

		public List<RangeValue> RequestRanges { get; private set; }

		public RangeRequest(string contentRange, long totalSize)
		{
			string[] requests = contentRange.Replace("bytes=", string.Empty).Split(',');
			RequestRanges = new List<RangeValue>(requests.Length);
			foreach (var strRequest in requests)
			{
				string[] rangeResult = strRequest.Split('-');
				// Each spec needs exactly one '-', so "5" or "1-2-3" rejects the whole header.
				if (rangeResult.Length != 2)
				{
					throw new System.ArgumentException("The value for RANGE is not valid: '" + contentRange + "'");
				}


				long end;
				long start;
				long temp;

				// Parse the range end
				if (long.TryParse(rangeResult[1], out temp))
				{
					end = temp;

					// The range end value shall not be larger than the file size
					if (end + 1 > totalSize)
					{
						end = totalSize - 1;
					}
				}
				else
				{
					// An open end, as in "500-", runs to the last byte.
					end = totalSize - 1;
				}

				if (long.TryParse(rangeResult[0], out temp))
				{
					start = temp;
				}
				else
				{
					// Suffix form "-N": with N=500 and size 1000 this gives 500..999, while an N
					// at or past the size gives 0..999.
					start = long.TryParse(rangeResult[1], out temp) && temp >= totalSize ? 0 : totalSize - end;
					end = totalSize - 1;
				}

				RequestRanges.Add(new RangeValue(start, end));
			}
		}

		public class RangeValue
		{
			public readonly long Start;
			public readonly long End;

			public RangeValue(long start, long end)
			{
				Start = start;
				End = end;
			}

			/// <summary>
			/// Both bounds are inclusive, so 500..999 gives 500.
			/// </summary>
			public long Length => End - Start + 1;
		}
	}
}
