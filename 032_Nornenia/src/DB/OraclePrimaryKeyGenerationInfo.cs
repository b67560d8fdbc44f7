/*
 * Holds a sequence name and a trigger name as a read-only pair.
 */
using System;

namespace Nornenia.DB
{
	public class OraclePrimaryKeyGenerationInfo
	{
		private readonly string _sequenceName;
		private readonly string _triggerName;

		/// <summary>
		/// Only null is rejected for either name; empty strings are stored as given.
		/// </summary>
		public OraclePrimaryKeyGenerationInfo(string sequenceName, string triggerName)
		{
			_sequenceName = sequenceName ?? throw new ArgumentNullException("sequenceName");
			_triggerName = triggerName ?? throw new ArgumentNullException("triggerName");
		}

		public string SequenceName { get { return _sequenceName; } }
		public string TriggerName { get { return _triggerName; } }
	}
}
