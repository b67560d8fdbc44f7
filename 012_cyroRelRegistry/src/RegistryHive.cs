namespace cyroRel.Registry
{
	/// <summary>
	/// The registry hives, with the numbers of Microsoft.Win32.RegistryHive, so that code using
	/// this assembly needs no Win32 types.
	/// </summary>
	public enum RegistryHive
	{
		ClassesRoot = unchecked((int)0x80000000),
		CurrentUser = unchecked((int)0x80000001),
		LocalMachine = unchecked((int)0x80000002),
		Users = unchecked((int)0x80000003),
		PerformanceData = unchecked((int)0x80000004),
		CurrentConfig = unchecked((int)0x80000005),
	}
}
