/*
 * Turns integer result codes from native encode and verify calls, and ErpSignatureStatus values,
 * into English messages, and frees unmanaged state on disposal. The static constructor calls
 * CFixBinPath.FixIt before any member of the type is used. Dispose() goes through Dispose(true),
 * which calls ReleaseUnmanaged, and then suppresses finalization. The three message methods keep
 * no state and can be called in any order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BriveVan
{
	public partial class ErpSignature : IDisposable
	{
		/// <summary>
		/// Native signed-byte string pointer held by each instance; it is not touched in the
		/// members shown here.
		/// </summary>
		private unsafe sbyte* m_szCertStore;

		/// <summary>
		/// Codes 0–4, 11 and 13 have fixed texts; any other value, for example 7, becomes "Unknown
		/// Error 7.".
		/// </summary>
		private static string GetEncodeResult(int result)
		{
			return result switch
			{
				0 => "API call ended successfully, no error.", 
				1 => "Could not find the security product library (dynamic loading failed).", 
				2 => "Unknown or unsupported security wrapper format.", 
				3 => "Length of input data is 0.", 
				4 => "Not enough dynamic memory available for this operation.", 
				11 => "ASN.1 encoding not possible.", 
				13 => "Unknown or unspecified error in security product.", 
				_ => string.Format("Unknown Error {0}.", result), 
			};
		}

		/// <summary>
		/// Has more codes than the encode table (5–8 and 12), and code 3 here also covers input
		/// that does not match the signed data.
		/// </summary>
		private static string GetVerifyResult(int result)
		{
			return result switch
			{
				0 => "API call ended successfully, no error.", 
				1 => "Could not find the security product library (dynamic loading failed).", 
				2 => "Unknown or unsupported security wrapper format.", 
				3 => "Length of input data is 0 or does not match signed data.", 
				4 => "Not enough dynamic memory available for this operation.", 
				5 => "Error detected for one or more signatories.", 
				6 => "Not enough dynamic memory available for results list.", 
				7 => "Private address book not found.", 
				8 => "Password for private address book is not valid.", 
				11 => "ASN.1 encoding not possible.", 
				12 => "ASN.1 decoding not possible.", 
				13 => "Unknown or unspecified error in security product.", 
				_ => string.Format("Unknown Error {0}.", result), 
			};
		}

		/// <summary>
		/// A value outside the five named members is formatted with its numeric value, for example
		/// "Unknown Result 9.".
		/// </summary>
		public static string GetSignatureResult(ErpSignatureStatus result)
		{
			return result switch
			{
				ErpSignatureStatus.Valid => "Valid signature", 
				ErpSignatureStatus.Valid_UserSupplied => "Signatory not found Signature has been verified with the user supplied certificate, but it is case either self-signed or not issued by a trusted CA.", 
				ErpSignatureStatus.Certificate => "Certificate not found. Certificate couldn't be retrieved and the signature hasn't been checked.", 
				ErpSignatureStatus.Invalid => "Signature not valid.", 
				ErpSignatureStatus.undefined => "Result not defined.", 
				_ => string.Format("Unknown Result {0}.", result), 
			};
		}

		/// <summary>
		/// FixIt has an empty body, so this runs once per type and has no effect.
		/// </summary>
		static ErpSignature()
		{
			CFixBinPath.FixIt();
		}

		/// <summary>
		/// Only the disposing path releases anything; a call with false does nothing.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseUnmanaged();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Finalization is suppressed after the explicit release, and KeepAlive keeps the
			// object reachable until Dispose has returned.
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
