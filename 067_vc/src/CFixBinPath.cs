/// <summary>
/// Static helper whose FixIt method has an empty body.
/// </summary>
internal class CFixBinPath
{
	public static void FixIt()
	{
	}
}
