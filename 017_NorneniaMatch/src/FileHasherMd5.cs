/*
 * Computes a plain MD5 content hash, returned as uppercase hex in UniqueHash, and leaves the
 * version-independent hash empty.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Cryptography;

namespace Nornenia.Match;

public class FileHasherMd5 : IFileHasher
{
	/// <summary>
	/// Returned as-is for null or empty input instead of hashing.
	/// </summary>
	public const string EmptyFileHex = "D41D8CD98F00B204E9800998ECF8427E";
	private const int CheckFirstBytesCount = 2048;

	[SuppressMessage("Security", "CA5351:Do Not Use Broken Cryptographic Algorithms", Justification = "<Pending>")]
	public FileMatchInfo HashData(byte[] data, string fileName)
	{
		var fileinfo = new FileMatchInfo();
		if (data == null || data.Length == 0)
		{
			fileinfo.UniqueHash = EmptyFileHex;
			fileinfo.VersionIndependentHash = null;
			return fileinfo;
		}


		using (var md5 = MD5.Create())
		{
			fileinfo.UniqueHash = HashHelper.ConvertToHexString(md5.ComputeHash(data));
			fileinfo.VersionIndependentHash = null;
			return fileinfo;
		}
	}

	[SuppressMessage("Security", "CA5351:Do Not Use Broken Cryptographic Algorithms", Justification = "<Pending>")]
	public FileMatchInfo HashStream(Stream stream, string fileName)
	{
		var fileinfo = new FileMatchInfo();
		// Only null is short-circuited here; an empty stream is still hashed by ComputeHash.
		if (stream == null)
		{
			fileinfo.UniqueHash = EmptyFileHex;
			fileinfo.VersionIndependentHash = null;
			return fileinfo;
		}


		using (var md5 = MD5.Create())
		{
			// ComputeHash reads from the stream's current position to its end, so callers must
			// position the stream first.
			fileinfo.UniqueHash = HashHelper.ConvertToHexString(md5.ComputeHash(stream));
			fileinfo.VersionIndependentHash = null;
			return fileinfo;
		}
	}
}
