/*
 * Picks a hashing strategy by file extension and turns file bytes or a stream into a
 * FileMatchInfo. FileHasher keeps a map from lowercase extension to hasher, plus a default hasher.
 * The map is filled either with built-in choices or from FileHasherType entries, where
 * CreateInstance turns a type name into an instance. FindHasher resolves a file name to a hasher,
 * and HashData and HashStream call it, retrying once with the default hasher if the chosen one
 * throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Nornenia.Match;

/// <summary>
/// One configured mapping from a file extension to a hasher type name; the constants are the short
/// names CreateInstance recognises.
/// </summary>
public class FileHasherType
{
	public const string ImageMetaDataHasher = "ImageMetaDataHasher";
	public const string MsgFileHasher = "MsgFileHasher";
	public const string FileHasherMd5 = "FileHasherMd5";
	public const string FileHasherEml = "FileHasherEml";
	public const string None = "None";
	[XmlAttribute("fileExt")] public string FileExtension { get; set; }

	[XmlAttribute("fullTypeName")] public string FullTypeName { get; set; }
}

public class FileHasher : IFileHasher
{
	private Dictionary<string, IFileHasher> fileHasher;
	private IFileHasher defaultHasher = new FileHasherMd5();

	/// <summary>
	/// Image extensions get ImageMetaDataHasher only on Windows; elsewhere they miss the map and
	/// are hashed by the MD5 default.
	/// </summary>
	public FileHasher()
	{
		fileHasher = new Dictionary<string, IFileHasher>();
		if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
		{
			var imgHasher = new ImageMetaDataHasher();
			fileHasher.Add(".tif", imgHasher);
			fileHasher.Add(".tiff", imgHasher);
			fileHasher.Add(".jpg", imgHasher);
			fileHasher.Add(".jpeg", imgHasher);
			fileHasher.Add(".bmp", imgHasher);
			fileHasher.Add(".png", imgHasher);
		}

		fileHasher.Add(".msg", new MsgFileHasher());
		fileHasher.Add(".eml", new FileHasherEml());
		fileHasher.Add(".*", defaultHasher);
	}

	public FileHasher(IEnumerable<FileHasherType> types)
	{
		fileHasher = new Dictionary<string, IFileHasher>();
		var hashers = new Dictionary<string, IFileHasher>();
		foreach (var item in types)
		{
			IFileHasher hasher = null;
			if (!hashers.TryGetValue(item.FullTypeName, out hasher))
			{
				hasher = CreateInstance(item.FullTypeName);
			}

			// A later entry for the same extension overwrites an earlier one; a None type stores
			// null, so FindHasher returns null and hashing yields an empty FileMatchInfo.
			fileHasher[item.FileExtension.ToLower()] = hasher;

			// Only a ".*" entry replaces the default; without one it stays FileHasherMd5.
			if (item.FileExtension == ".*")
			{
				defaultHasher = hasher;
			}
		}
	}

	private IFileHasher CreateInstance(string typeName)
	{
		if (string.IsNullOrEmpty(typeName))
		{
			return null;
		}

		if (string.Equals(typeName, FileHasherType.None, StringComparison.InvariantCultureIgnoreCase))
		{
			return null;
		}

		if (string.Equals(typeName, FileHasherType.FileHasherMd5, StringComparison.InvariantCultureIgnoreCase))
		{
			return new FileHasherMd5();
		}

		if (string.Equals(typeName, FileHasherType.ImageMetaDataHasher, StringComparison.InvariantCultureIgnoreCase))
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				return new ImageMetaDataHasher();
			}

			throw new NotSupportedException(typeName + " is only supported on windows.!");
		}

		if (string.Equals(typeName, FileHasherType.MsgFileHasher, StringComparison.InvariantCultureIgnoreCase))
		{
			return new MsgFileHasher();
		}

		if (string.Equals(typeName, FileHasherType.FileHasherEml, StringComparison.InvariantCultureIgnoreCase))
		{
			return new FileHasherEml();
		}


		// Any other name is resolved with Type.GetType and built through its parameterless
		// constructor.
		return (IFileHasher)Activator.CreateInstance(Type.GetType(typeName));
	}

	public IFileHasher FindHasher(string fileName)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			return defaultHasher;
		}

		IFileHasher hasher = null;
		// Case is folded, so "Photo.JPG" looks up ".jpg"; a name without an extension gives "" and
		// gets the default.
		var fileext = Path.GetExtension(fileName).ToLower();
		if (!fileHasher.TryGetValue(fileext, out hasher))
		{
			hasher = defaultHasher;
		}

		return hasher;
	}

	public FileMatchInfo HashData(byte[] data, string fileName)
	{
		if (data == null || data.Length == 0)
		{
			// Null or empty data skips the hasher lookup and gets the fixed empty-file hash.
			return new FileMatchInfo { UniqueHash = FileHasherMd5.EmptyFileHex };
		}

		var filehasher = FindHasher(fileName);
		if (filehasher == null)
		{
			return new FileMatchInfo();
		}

		try
		{
			return filehasher.HashData(data, fileName);
		}
		catch (Exception)
		{
			// Retries once with the default; if the default itself failed, the exception
			// propagates.
			if (filehasher != defaultHasher)
			{
				return defaultHasher.HashData(data, fileName);
			}

			throw;
		}
	}

	public FileMatchInfo HashStream(Stream stream, string fileName)
	{
		var filehasher = FindHasher(fileName);
		if (filehasher == null)
		{
			return new FileMatchInfo();
		}

		// A non-seekable stream records 0 here but is never rewound.
		var startPosition = stream.CanSeek ? stream.Position : 0;
		try
		{
			return filehasher.HashStream(stream, fileName);
		}
		catch (Exception)
		{
			// The retry rewinds a seekable stream to where the failed hasher started reading.
			if (filehasher != defaultHasher)
			{
				if (stream.CanSeek)
				{
					stream.Position = startPosition;
				}

				return defaultHasher.HashStream(stream, fileName);
			}

			throw;
		}
	}
}
