/*
 * Reads a protected resource stream and returns its plain bytes. Decode holds a static lock while
 * it calls DecodeCore. DecodeCore skips a three-byte header and reads a flag byte stored in
 * complemented form. Depending on the flags, it DES-decrypts the rest into one shared static
 * buffer, inflates it with Deflate into a second shared buffer, or does both. Both buffers are
 * reused across calls and are rewound and truncated at the start of each stage, so the result is
 * copied out with ToArray. If neither flag is set, the remaining input bytes are returned
 * unchanged.
 */
using Google.Protobuf;
using HybridStore.API.GRPC;
using System;
using System.ServiceModel.Channels;

using ResourceProtection;

namespace ResourceProtection {
	class ResourceDecoder {
		static private readonly object SyncRoot;

		/// <summary>
		/// Creates both buffers empty and sets the capacity sentinels: Int32.MaxValue for
		/// decryption and Int32.MinValue for inflation are the values DecodeCore tests to size a
		/// buffer from its input.
		/// </summary>
		static ResourceDecoder() {
			DecryptBuffer = null;
			InflateBuffer = null;
			DecryptBufferCapacity = Int32.MaxValue;
			InflateBufferCapacity = Int32.MinValue;
			DecryptBuffer = new System.IO.MemoryStream(0);
			InflateBuffer = new System.IO.MemoryStream(0);
			SyncRoot = new object();
		}

		/// <summary>
		/// Returns the text before the first comma of the assembly's full name, or the whole name
		/// if there is no comma.
		/// </summary>
		static string GetAssemblyShortName(System.Reflection.Assembly assembly) {
			string name = assembly.FullName;
			int index = name.IndexOf(','); 
				if(index >= 0) {
					name = name.Substring(0,index);
				}
			return name;
		}

		/// <summary>
		/// Turns the 16 hex digits after "PublicKeyToken=" (either casing) into 8 bytes. It returns
		/// null when the token is absent, reads "null", or fails to parse.
		/// </summary>
		static byte[] GetPublicKeyToken(System.Reflection.Assembly assembly) {
			try {
				string name = assembly.FullName;
				int index = name.IndexOf("PublicKeyToken=");
					if(index < 0) {
						index = name.IndexOf("publickeytoken=");
					}
					if(index < 0) {
						return null;
					}

				// 15 is the length of "PublicKeyToken=", so index moves to the first character of
				// the value.
				index += 15;
					if(name[index] == 'n') {
						return null;
					}

				if(name[index] == 'N') {
					return null;
				}

				string tokenText = name.Substring(index,16);
					long tokenValue = long.Parse(tokenText, System.Globalization.NumberStyles.HexNumber);

				byte[] tokenBytes = System.BitConverter.GetBytes(tokenValue);

				// On a little-endian host, BitConverter gives the low byte first; reversing
				// restores text order, so "0011223344556677" yields the bytes 00 11 22 33 44 55 66
				// 77.
				System.Array.Reverse(tokenBytes);

				return tokenBytes;
			}catch {}

			return null;
		}
		static internal byte[] Decode(System.IO.Stream input) {
			byte[] result;

			// The lock is needed because DecodeCore writes to the shared static buffers.
			lock(SyncRoot) {
				result = DecodeCore(97, input);
			}
			return result;
		}

		static internal byte[] DecodeSafe(long seed,System.IO.Stream input) {
			try {
				return Decode(input);
			}catch {
				return DecodeCore(97,input);
			}
		}

		static internal byte[] DecodeCore(long seed, object source) {
			System.IO.Stream stream;
			stream = (source as System.IO.Stream);
			System.IO.Stream inputStream = stream;
			System.IO.MemoryStream result = null;
			// Runs three times, which discards the first three header bytes.
			for(int i = 1; i < 4; i++) {
				int lz = stream.ReadByte();
			}

			ushort flags = (ushort)stream.ReadByte();
			// The flag byte is stored complemented; after the inversion, bit value 2 turns on
			// decryption and bit value 8 turns on inflation.
			flags = (ushort)~flags;

			if((flags&2) != 0) {
				System.Security.Cryptography.DESCryptoServiceProvider provider = new System.Security.Cryptography.DESCryptoServiceProvider();

				// The next 8 bytes are the IV, followed by 8 bytes of key.
				byte[] iv = new byte[8];
				int ivRead = stream.Read(iv, 0, 8);
				provider.IV = iv;

				byte[] key = new byte[8];
				int keyRead = stream.Read(key, 0, 8);
				bool keyIsEmpty = true;
				foreach(byte keyByte in key) {
					if(keyByte != 0) {
						keyIsEmpty = false;
						break;
					}
				}

				// When every stored key byte is zero, the key comes from the executing assembly's
				// public key token instead.
				if(keyIsEmpty == true) {
					key = GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly());
				}

				provider.Key = key;

				if(ResourceDecoder.DecryptBuffer == null) {
					if(ResourceDecoder.DecryptBufferCapacity == Int32.MaxValue) {
						ResourceDecoder.DecryptBuffer.Capacity = (int)stream.Length;
					}else {
						ResourceDecoder.DecryptBuffer.Capacity = ResourceDecoder.DecryptBufferCapacity;
					}
				}

				// Rewinds and truncates the shared buffer so that no data from an earlier call
				// remains.
				ResourceDecoder.DecryptBuffer.Position = 0;
				ResourceDecoder.DecryptBuffer.SetLength(0);

				int outputBlockSize;
				int numData;
				{
					System.Security.Cryptography.ICryptoTransform transform = provider.CreateDecryptor();
					{
						int inputBlockSize = transform.InputBlockSize;
						outputBlockSize = transform.OutputBlockSize;
						{
							byte[] outData = new byte[transform.OutputBlockSize];
							{
								byte[] inData = new byte[transform.InputBlockSize];
								{
									int position = (int)stream.Position;
									{
										int wnd;
										// Whole blocks are decrypted only while more than one
										// block remains, so the last block, with its padding,
										// always goes to TransformFinalBlock. With 24 bytes left
										// and 8-byte blocks, the loop handles 16 bytes and the
										// final call gets 8.
										while(position + inputBlockSize < stream.Length) {
											stream.Read(inData, 0, inputBlockSize);
											wnd = transform.TransformBlock(inData, 0, inputBlockSize, outData, 0);
											ResourceDecoder.DecryptBuffer.Write(outData,0, wnd);
											position += inputBlockSize;
										}

										numData = stream.Read(inData, 0, (int)(stream.Length-position));
										{
											byte[] finalBlock = transform.TransformFinalBlock(inData,0,(int)(stream.Length-position));
											ResourceDecoder.DecryptBuffer.Write(finalBlock, 0, finalBlock.Length);
											// The decrypted data becomes the input for the inflate
											// stage, and it is the result if inflation is off.
											inputStream = ResourceDecoder.DecryptBuffer;
											inputStream.Position = 0;
											result = DecryptBuffer;
										}
                    }
                  }
                }
              }
            }
          }
        }

      {
        {
		        if((flags & 8) != 0)
		        {
			        if(InflateBuffer == null)
			        {
				        if(InflateBufferCapacity == int.MinValue)
				        {
					        InflateBuffer.Capacity = (int)inputStream.Length * 2;
				        }
				        else
				        {
					        InflateBuffer.Capacity = InflateBufferCapacity;
				        }
			        }
			        InflateBuffer.Position = 0;
			        InflateBuffer.SetLength(0);
			        // inputStream is the decrypt buffer, or the original stream when decryption
			        // was skipped.
			        System.IO.Compression.DeflateStream zip = new System.IO.Compression.DeflateStream(inputStream, System.IO.Compression.CompressionMode.Decompress);
			        int blockSize = 1000;
			        byte[] temp = new byte[blockSize];
			        int len;
			        // Reads in 1000-byte chunks; the loop ends on the first read that returns
			        // fewer than 1000 bytes.
			        do
			        {
				        len = zip.Read(temp, 0, blockSize);
				        if (len > 0)
				        {
					        InflateBuffer.Write(temp, 0, len);
				        }
			        }
			        while (len >= blockSize);
			        result = InflateBuffer;
		        }

                if (result != null)
                {
                    // Copying out of the shared buffer keeps the caller's array untouched by later
                    // calls.
                    return result.ToArray();
                }

                // When neither stage ran, the bytes after the flag byte are returned as they
                // stand.
                byte[] bytes = new byte[stream.Length - stream.Position];

                stream.Read(bytes, 0, bytes.Length);

                return bytes;
	        }
        }
      }

		private static readonly System.IO.MemoryStream DecryptBuffer;
		private static readonly System.IO.MemoryStream InflateBuffer;
		/// <summary>
		/// These sentinel capacities are compared against Int32.MaxValue and Int32.MinValue in
		/// DecodeCore.
		/// </summary>
		private static readonly int  DecryptBufferCapacity;
	private static readonly int  InflateBufferCapacity;
	private static readonly byte Reserved;
}



}
