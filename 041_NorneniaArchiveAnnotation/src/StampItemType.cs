namespace Nornenia.Archive.Annotation {
	/// <summary>
	/// Enumeration of stamping types.
	/// </summary>
	public enum StampItemType {
		/// <summary>
		/// Old codes start at 100. The implicit members count on from it, so STAMPTEXT_OLD is 101
		/// and STAMPFIELD_OLD is 102.
		/// </summary>
		STAMPROOT_OLD = 100,
		STAMPTEXT_OLD,
		STAMPFIELD_OLD,
		STAMPCOMBOFIELD_OLD = 104,

		/// <summary>
		/// New codes are powers of two. STAMPTEXT is implicitly 2.
		/// </summary>
		STAMPROOT = 1,
		STAMPTEXT,
		STAMPFIELD = 4,
		STAMPSIGN = 8,
		/// <summary>
		/// Combo field made up of a dropdown box that has preset pairs of values.
		/// </summary>
		STAMPCOMBOFIELD = 16 
	}
}
