namespace cyroRel.Registry
{
	/// <summary>
	/// The 32/64-bit registry views, with the numbers of Microsoft.Win32.RegistryView.
	/// </summary>
	public enum RegistryView
	{
		Default = 0,
		Registry64 = 0x0100,
		Registry32 = 0x0200,
	}
}
