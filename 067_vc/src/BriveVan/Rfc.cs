/*
 * Holds SAP logon parameters for one of two logon styles, chosen by constructor: application
 * server and system number, or message server host, service, system ID and group. bAppl records
 * which constructor set the fields. Each constructor starts with a null connection handle. The
 * static constructor runs CFixBinPath.FixIt before any instance exists, and Dispose(true) calls
 * LogOff.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using std;

namespace BriveVan
{
	public partial class Rfc : IDisposable
	{
		private string sapServer;

		private string sapSysNr;

		/// <summary>
		/// True for the server and system number constructors, false for the message server
		/// constructor.
		/// </summary>
		private bool bAppl;

		private string sapMsHost;

		private string sapMsServ;

		private string sapSysId;

		private string sapGroup;

		private string sapClient;

		private string sapUser;

		private string sapPass;

		private string sapLang;

		private string sapRouter;

		private string sapTrace;

		private unsafe _RFC_CONNECTION_HANDLE* m_hSapConnection;

		private unsafe _RFC_FUNCTION_DESC_HANDLE* m_hFunctionDesc;

		private string m_FunctionName;

		/// <summary>
		/// The runtime runs this once, before the first instance or static member use.
		/// </summary>
		static Rfc()
		{
			CFixBinPath.FixIt();
		}

		/// <summary>
		/// With this constructor, sapServer and sapSysNr stay null.
		/// </summary>
		public unsafe Rfc(string sapMsHost, string sapMsServ, string sapSysId, string sapGroup, string sapClient, string sapUser, string sapPass, string sapLang, string sapRouter, string sapTrace)
		{
			m_hSapConnection = default(_RFC_CONNECTION_HANDLE*);
			this.sapMsHost = sapMsHost;
			this.sapMsServ = sapMsServ;
			this.sapSysId = sapSysId;
			this.sapGroup = sapGroup;
			this.sapClient = sapClient;
			this.sapUser = sapUser;
			this.sapPass = sapPass;
			this.sapLang = sapLang;
			this.sapRouter = sapRouter;
			this.sapTrace = sapTrace;
			bAppl = false;
		}

		/// <summary>
		/// With this constructor, the message server fields sapMsHost, sapMsServ, sapSysId and
		/// sapGroup stay null.
		/// </summary>
		public unsafe Rfc(string sapServer, string sapSysNr, string sapClient, string sapUser, string sapPass, string sapLang, string sapRouter, string sapTrace)
		{
			m_hSapConnection = default(_RFC_CONNECTION_HANDLE*);
			this.sapServer = sapServer;
			this.sapSysNr = sapSysNr;
			this.sapClient = sapClient;
			this.sapUser = sapUser;
			this.sapPass = sapPass;
			this.sapLang = sapLang;
			this.sapRouter = sapRouter;
			this.sapTrace = sapTrace;
			bAppl = true;
		}

		/// <summary>
		/// This constructor sets bAppl to true for an application-server login; router and trace
		/// stay null.
		/// </summary>
		public unsafe Rfc(string sapServer, string sapSysNr, string sapClient, string sapUser, string sapPass, string sapLang)
		{
			m_hSapConnection = default(_RFC_CONNECTION_HANDLE*);
			this.sapServer = sapServer;
			this.sapSysNr = sapSysNr;
			this.sapClient = sapClient;
			this.sapUser = sapUser;
			this.sapPass = sapPass;
			this.sapLang = sapLang;
			bAppl = true;
		}

		private void ReleaseConnection()
		{
			LogOff();
		}

		private unsafe void ThrowIfError(_RFC_ERROR_INFO* errorInfo, string functionName)
		{
			// Reads the first int of the error info as an _RFC_RC return code, then passes it on
			// with the same pointer.
			ThrowIfError((_RFC_RC)(*(int*)errorInfo), errorInfo, functionName);
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Dispose(false) releases nothing here.
			if (disposing)
			{
				LogOff();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			// KeepAlive keeps the object reachable until Dispose has finished.
			GC.KeepAlive(this);
		}
	}
}
