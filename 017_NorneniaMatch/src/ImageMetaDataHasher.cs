using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Nornenia.Match;

/// <summary>
///   Hasher for images (.tif, .jpg, .png, .bmp): UniqueHash is the MD5 of the file content; the version independent
///   hash is built from the EXIF tags that name the shot (camera, time taken, image id), so an edited or re-saved copy
///   of the same picture keeps it. Uses GDI+ (System.Drawing), hence FileHasher registers it on Windows only.
/// </summary>
internal class ImageMetaDataHasher : IFileHasher
{
	// Make, Model, DateTimeOriginal, SubSecTimeOriginal, ImageUniqueID, BodySerialNumber
	private static readonly int[] ShotPropertyIds = { 0x010F, 0x0110, 0x9003, 0x9291, 0xA420, 0xA431 };

	public FileMatchInfo HashData(byte[] data, string fileName)
	{
		using (var stream = new MemoryStream(data))
		{
			return HashStream(stream, fileName);
		}
	}

	public FileMatchInfo HashStream(Stream stream, string fileName)
	{
		var memStream = HashHelper.DownloadStream(stream);
		var result = new FileHasherMd5().HashData(memStream.ToArray(), fileName);

		memStream.Position = 0;
		using (var image = Image.FromStream(memStream, false, false))
		{
			var items = image.PropertyItems.Where(p => ShotPropertyIds.Contains(p.Id)).OrderBy(p => p.Id).ToList();
			// Without any of these tags there is no shot identity, as for a mail without a conversation index.
			if (items.Count == 0)
			{
				result.VersionIndependentHash = null;
				return result;
			}

			using (var md5 = MD5.Create())
			{
				foreach (var item in items)
				{
					md5.TransformString(item.Id.ToString("X4"));
					if (item.Value != null)
					{
						md5.TransformBlock(item.Value, 0, item.Value.Length, item.Value, 0);
					}
				}

				result.VersionIndependentHash = md5.TransformFinalToHexString();
			}
		}

		return result;
	}
}
