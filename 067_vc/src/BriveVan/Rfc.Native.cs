using System;
using System.Collections.Generic;

namespace BriveVan
{
	/// <summary>
	/// The NW RFC SDK calls of Rfc: they call the entry points of the sapnwrfc stand-in, which report that the SAP
	/// library is not available.
	/// </summary>
	public partial class Rfc
	{
		/// <summary>Message of the function-module calls that pass tables: they have no table marshalling to the SAP RFC library.</summary>
		private const string RfcBridgeNotAvailable = "The native SAP RFC bridge is not available.";

		private unsafe void Connect()
		{
			if (m_hSapConnection != null)
			{
				return;
			}
			var names = new List<string>();
			var values = new List<string>();
			void Add(string n, string v) { if (!string.IsNullOrEmpty(v)) { names.Add(n); values.Add(v); } }
			if (bAppl || sapMsHost == null)
			{
				Add("ASHOST", sapServer);
				Add("SYSNR", sapSysNr);
			}
			else
			{
				Add("MSHOST", sapMsHost);
				Add("MSSERV", sapMsServ);
				Add("SYSID", sapSysId);
				Add("GROUP", sapGroup);
			}
			Add("CLIENT", sapClient);
			Add("USER", sapUser);
			Add("PASSWD", sapPass);
			Add("LANG", sapLang);
			Add("SAPROUTER", sapRouter);
			Add("TRACE", sapTrace);
			_RFC_ERROR_INFO errorInfo = default(_RFC_ERROR_INFO);
			m_hSapConnection = Module1.RfcOpenConnection(names.ToArray(), values.ToArray(), &errorInfo);
			if (m_hSapConnection == null)
			{
				ThrowIfError(&errorInfo, "RfcOpenConnection");
			}
		}

		private unsafe void PrepareFunction(string functionName)
		{
			Connect();
			_RFC_ERROR_INFO errorInfo = default(_RFC_ERROR_INFO);
			m_hFunctionDesc = Module1.RfcGetFunctionDesc(m_hSapConnection, functionName, &errorInfo);
			m_FunctionName = functionName;
			if (m_hFunctionDesc == null)
			{
				ThrowIfError(&errorInfo, functionName);
			}
		}

		private unsafe void ThrowIfError(_RFC_RC rc, _RFC_ERROR_INFO* errorInfo, string functionName)
		{
			if (rc != _RFC_RC.RFC_OK)
			{
				string message = errorInfo == null ? null : errorInfo->message;
				throw new RfcException(rc, string.Format("{0}: {1} {2}", functionName, rc, message));
			}
		}

		/// <summary>Calls the index function module for the documents of contRep; result keyed by document id.</summary>
		public IDictionary<string, SapIndexUpdate> GetIndexUpdate(string functionName, string contRep, List<string> docIds)
		{
			PrepareFunction(functionName);
			throw new NotSupportedException(RfcBridgeNotAvailable);
		}

		/// <summary>Sends document values to the function module; returns the rows SAP refused.</summary>
		public IList<SapInfoError> SendUpdates(string functionName, List<SapUpdateInfo> infos)
		{
			PrepareFunction(functionName);
			throw new NotSupportedException(RfcBridgeNotAvailable);
		}

		/// <summary>Sends barcodes to the function module; returns the rows SAP refused.</summary>
		public IList<SapBarcodeInfoError> SendBarcodes(string functionName, List<SapBarcodeInfo> infos)
		{
			PrepareFunction(functionName);
			throw new NotSupportedException(RfcBridgeNotAvailable);
		}

		public unsafe void LogOff()
		{
			if (m_hSapConnection != null)
			{
				_RFC_ERROR_INFO errorInfo = default(_RFC_ERROR_INFO);
				_RFC_RC rc = Module1.RfcCloseConnection(m_hSapConnection, &errorInfo);
				m_hSapConnection = null;
				m_hFunctionDesc = null;
				ThrowIfError(rc, &errorInfo, "RfcCloseConnection");
			}
		}
	}
}
