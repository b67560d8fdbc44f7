using System.Text;
using System;
using System.Security.Cryptography;
using System.IO;

namespace cyroRel.API.Hierarchy
{
	/// <summary>
	/// Md5Hasher is a wrapper around MD5 to calc it from a series of data packets.
	/// </summary>
	public class Md5Hasher : IDisposable
	{
		/// <summary>
		/// Becomes null after FinalValue or Dispose.
		/// </summary>
		private MD5 md5 = MD5.Create();
		/// <summary>
		/// Allocated on first stream read and reused, 4096 bytes per read.
		/// </summary>
		private byte[] buf;
		/// <summary>
		/// Non-null once finalized. Any later HashPart throws.
		/// </summary>
		private byte[] md5Final;

		#region Static methods...
		/// <summary>
		/// Create Hash from given stream
		/// </summary>
		/// <param name="data"></param>
		/// <returns>Hash as string representation to use for comparision</returns>
		public static string CreateHash(Stream data)
		{
			using (var hash = new Md5Hasher())
			{
				hash.HashPart(data);
				return hash.FinalString();
			}
		}

		/// <summary>
		/// Create Hash from given stream
		///  - keeping stream position if desired
		/// </summary>
		/// <param name="data"></param>
		/// <param name="resetToStart">Init with 0</param>
		/// <returns>Hash as string representation to use for comparision</returns>
		public static string CreateHashKeepPosition(Stream data, bool resetToStart)
		{
			// With resetToStart the whole stream is hashed and the position left at 0. Otherwise
			// the stream is hashed from the current position to the end, and that position is
			// restored. The stream must be seekable.
			var savedPosition = 0L;
			if (resetToStart)
			{
				data.Position = 0;
			}
			else
			{
				savedPosition = data.Position;
			}

			using (var hash = new Md5Hasher())
			{
				hash.HashPart(data);
				// If HashPart throws, the position is not restored.
				data.Position = savedPosition;
				return hash.FinalString();
			}
		}

		/// <summary>
		/// Create Hash from given bytes
		/// </summary>
		/// <param name="data"></param>
		/// <returns>Hash as string representation to use for comparision</returns>
		public static string CreateHash(byte[] data)
		{
			using (var hash = new Md5Hasher())
			{
				hash.HashPart(data);
				return hash.FinalString();
			}
		}
		#endregion Static methods...

		private void EnsureBuffer()
		{
			if (buf == null)
			{
				buf = new byte[4096];
			}
		}

		/// <summary>
		/// HashPart
		/// </summary>
		/// <param name="data"></param>
		public void HashPart(Stream data)
		{
			EnsureBuffer();
			if (md5Final != null)
			{
				throw new InvalidOperationException("The MD5 is already final!");
			}

			// Reads until Read returns 0, so short reads are handled.
			var byteCount = data.Read(buf, 0, buf.Length);
			while (byteCount > 0)
			{
				md5.TransformBlock(buf, 0, byteCount, buf, 0);
				byteCount = data.Read(buf, 0, buf.Length);
			}
		}

		/// <summary>
		/// HashPart
		/// </summary>
		/// <param name="data"></param>
		public void HashPart(byte[] data)
		{
			if (md5Final != null)
			{
				throw new InvalidOperationException("The MD5 is already final!");
			}

			md5.TransformBlock(data, 0, data.Length, data, 0);
		}

		/// <summary>
		/// HashPart
		/// </summary>
		/// <param name="data"></param>
		public void HashPart(byte[] data, int length)
		{
			if (md5Final != null)
			{
				throw new InvalidOperationException("The MD5 is already final!");
			}

			// Hashes data[0..length), so length must not exceed data.Length.
			md5.TransformBlock(data, 0, length, data, 0);
		}

		/// <summary>
		/// Message digest of all hashing parts
		/// </summary>
		/// <returns>An array of byte representing the hash of the hashed objects</returns>
		public byte[] FinalValue()
		{
			if (md5Final == null)
			{
				// A zero-length final block only closes the hash. buf is used just as a non-null
				// array.
				md5.TransformFinalBlock(buf ?? new byte[0], 0, 0);
				md5Final = md5.Hash;
				// After this, FinalValue and FinalString keep returning the cached result. Calling
				// FinalValue after Dispose on an unfinalized hasher fails because md5 is null.
				md5.Dispose();
				md5 = null;
			}
			// The same array is returned on every call, so changing it changes the cached hash.
			return md5Final;
		}

		/// <summary>
		/// Message digest of all hashing parts
		/// </summary>
		/// <returns>A string of HEX-Formatted values (e.g. 70E9, 01A9) of the hash of the hashed objects</returns>
		public string FinalString()
		{

			return ToHex(FinalValue());
		}

		/// <summary>
		/// Two uppercase hex digits per byte, e.g. bytes 0x70, 0xE9 give "70E9". A 16-byte MD5
		/// gives 32 characters.
		/// </summary>
		private static String ToHex(byte[] data)
		{
			if (data == null)
			{
				return null;
			}

			var builder = new StringBuilder(data.Length * 2);

			foreach (var character in data)
			{
				builder.Append(character.ToString("X2"));
			}

			return builder.ToString();
		}

		/// <summary>
		/// Text representation of the one-way calculated hash
		/// </summary>
		/// <returns>A HEX-Formatted string representation of the calculated hash</returns>
		public override string ToString()
		{
			// Does not finalize, unlike FinalString.
			if (md5Final == null)
			{
				return "Md5Hasher: <not final>";
			}

			return $"Md5Hasher: {ToHex(md5Final)}";
		}

		/// <summary>
		/// Testing equality against the calculated hash
		/// </summary>
		/// <param name="hash"></param>
		/// <returns>a boolean value indicating if this object and the specified object are equal</returns>
		public bool IsEqual(string hash) => string.Equals(FinalString(), hash, StringComparison.OrdinalIgnoreCase);

		/// <summary>
		/// Testing inequality against the calculated hash
		/// </summary>
		/// <param name="hash"></param>
		/// <returns>a boolean value indicating if this object and the specified object are different</returns>
		public bool IsDifferent(string hash) => !string.Equals(FinalString(), hash, StringComparison.OrdinalIgnoreCase);

		/// <summary>
		/// IDisposable
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly", Justification = "There is no Dispose")]
		public void Dispose()
		{
			if (md5 != null)
			{
				md5.Dispose();
				md5 = null;
			}
		}
	}
}
