// Stand-in for the native SAP NetWeaver RFC SDK (sapnwrfc.dll) and the SAP SSF library (sapcrypto),
// which 067's C++/CLI bridge linked natively. Neither is to be had: every entry point reports that the
// library is not available (RFC_NOT_FOUND / SSF code 1), the way a missing native library answers.
using System;
using System.Runtime.InteropServices;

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

	/// <summary>SSF return code "could not find the security product library".</summary>
	public const int SSF_API_NOLIB = 1;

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

	/// <summary>SsfVerify of the SSF API: without the library the answer is SSF_API_NOLIB.</summary>
	public static int SsfVerify(sbyte* certStore, byte[] signedData, byte[] data)
	{
		return SSF_API_NOLIB;
	}

	/// <summary>std::exception_ptr destructor of the CRT; no native exception objects exist here.</summary>
	public static void __ExceptionPtrDestroy(void* pointer)
	{
	}
}
