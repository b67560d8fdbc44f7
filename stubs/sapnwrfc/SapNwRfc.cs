// Stand-in for the native SAP NetWeaver RFC SDK (sapnwrfc.dll) and the SAP SSF library (sapcrypto),
// which 067's C++/CLI bridge linked natively. Neither is to be had. The RFC entry points report that the
// library is not available (RFC_NOT_FOUND), the way a missing native library answers: an RFC call needs
// an SAP system. The SSF verify does its work with .NET's PKCS#7 support: a detached PKCS#7 signature is
// checked against the approved certificates.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;

/// <summary>RFC_RC return codes of the NW RFC SDK (sapnwrfc.h order).</summary>
public enum _RFC_RC
{
	RFC_OK = 0,
	RFC_COMMUNICATION_FAILURE = 1,
	RFC_LOGON_FAILURE = 2,
	RFC_ABAP_RUNTIME_FAILURE = 3,
	RFC_ABAP_MESSAGE = 4,
	RFC_ABAP_EXCEPTION = 5,
	RFC_CLOSED = 6,
	RFC_CANCELED = 7,
	RFC_TIMEOUT = 8,
	RFC_MEMORY_INSUFFICIENT = 9,
	RFC_VERSION_MISMATCH = 10,
	RFC_INVALID_PROTOCOL = 11,
	RFC_SERIALIZATION_FAILURE = 12,
	RFC_INVALID_HANDLE = 13,
	RFC_RETRY = 14,
	RFC_EXTERNAL_FAILURE = 15,
	RFC_EXECUTED = 16,
	RFC_NOT_FOUND = 17,
	RFC_NOT_SUPPORTED = 18,
	RFC_ILLEGAL_STATE = 19,
	RFC_INVALID_PARAMETER = 20,
}

/// <summary>Opaque connection handle.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct _RFC_CONNECTION_HANDLE
{
	private IntPtr handle;
}

/// <summary>Opaque function description handle.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct _RFC_FUNCTION_DESC_HANDLE
{
	private IntPtr handle;
}

/// <summary>RFC_ERROR_INFO: the return code is its first int (067 Rfc.ThrowIfError reads it so).</summary>
[StructLayout(LayoutKind.Sequential)]
public struct _RFC_ERROR_INFO
{
	public int code;
	public int group;
	public string key;
	public string message;
}

/// <summary>The native entry points the bridge calls.</summary>
public static unsafe class Module1
{
	public const string NotAvailable = "The SAP NetWeaver RFC library (sapnwrfc) is not available.";

	static void Fill(_RFC_ERROR_INFO* errorInfo)
	{
		if (errorInfo != null)
		{
			errorInfo->code = (int)_RFC_RC.RFC_NOT_FOUND;
			errorInfo->group = 0;
			errorInfo->key = "RFC_NOT_FOUND";
			errorInfo->message = NotAvailable;
		}
	}

	public static _RFC_CONNECTION_HANDLE* RfcOpenConnection(string[] names, string[] values, _RFC_ERROR_INFO* errorInfo)
	{
		Fill(errorInfo);
		return null;
	}

	public static _RFC_RC RfcCloseConnection(_RFC_CONNECTION_HANDLE* handle, _RFC_ERROR_INFO* errorInfo)
	{
		Fill(errorInfo);
		return _RFC_RC.RFC_NOT_FOUND;
	}

	public static _RFC_FUNCTION_DESC_HANDLE* RfcGetFunctionDesc(_RFC_CONNECTION_HANDLE* handle, string functionName, _RFC_ERROR_INFO* errorInfo)
	{
		Fill(errorInfo);
		return null;
	}

	/// <summary>SSF code "length of input data is 0 or does not match signed data".</summary>
	public const int SSF_API_NODATA = 3;

	/// <summary>SSF code "ASN.1 decoding not possible".</summary>
	public const int SSF_API_DECODING_ERROR = 12;

	/// <summary>Signer results of SsfVerify (the order of 067's ErpSignatureStatus).</summary>
	public const int SIGNER_OK = 0, SIGNER_OK_USER_SUPPLIED = 1, SIGNER_CERTIFICATE_NOT_FOUND = 2, SIGNER_INVALID = 3, SIGNER_UNDEFINED = 4;

	/// <summary>
	/// SsfVerify of the SSF API: checks the detached PKCS#7 signature of data against the approved certificates.
	/// The return value is the SSF code; with 0, signerResult tells whether the signer's certificate is approved and
	/// the signature matches (SIGNER_OK only when the certificate also chains to a trusted root).
	/// </summary>
	public static int SsfVerify(X509Certificate2Collection certificates, byte[] signedData, byte[] data, out int signerResult)
	{
		signerResult = SIGNER_UNDEFINED;
		if (signedData == null || signedData.Length == 0 || data == null || data.Length == 0)
		{
			return SSF_API_NODATA;
		}
		var cms = new SignedCms(new ContentInfo(data), true);
		try
		{
			cms.Decode(signedData);
		}
		catch (CryptographicException)
		{
			return SSF_API_DECODING_ERROR;
		}
		if (cms.SignerInfos.Count == 0)
		{
			return SSF_API_DECODING_ERROR;
		}

		SignerInfo signer = cms.SignerInfos[0];
		X509Certificate2 certificate = FindSigner(certificates, signer.SignerIdentifier);
		if (certificate == null)
		{
			signerResult = SIGNER_CERTIFICATE_NOT_FOUND;
			return 0;
		}
		try
		{
			signer.CheckSignature(new X509Certificate2Collection(certificate), true);
		}
		catch (CryptographicException)
		{
			signerResult = SIGNER_INVALID;
			return 0;
		}
		using (var chain = new X509Chain())
		{
			chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
			signerResult = chain.Build(certificate) ? SIGNER_OK : SIGNER_OK_USER_SUPPLIED;
		}
		return 0;
	}

	static X509Certificate2 FindSigner(X509Certificate2Collection store, SubjectIdentifier signerId)
	{
		foreach (X509Certificate2 certificate in store)
		{
			if (signerId.Value is X509IssuerSerial issuerSerial)
			{
				if (string.Equals(certificate.SerialNumber, issuerSerial.SerialNumber, StringComparison.OrdinalIgnoreCase)
					&& certificate.IssuerName.Name == issuerSerial.IssuerName)
				{
					return certificate;
				}
			}
			else if (signerId.Value is string keyId)
			{
				var ski = certificate.Extensions["2.5.29.14"] as X509SubjectKeyIdentifierExtension;
				if (ski != null && string.Equals(ski.SubjectKeyIdentifier, keyId, StringComparison.OrdinalIgnoreCase))
				{
					return certificate;
				}
			}
		}
		return null;
	}

	/// <summary>std::exception_ptr destructor of the CRT; no native exception objects exist here.</summary>
	public static void __ExceptionPtrDestroy(void* pointer)
	{
	}
}
