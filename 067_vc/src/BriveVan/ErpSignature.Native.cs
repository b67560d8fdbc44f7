using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace BriveVan
{
	/// <summary>
	/// The SSF (Secure Store and Forward) calls of ErpSignature: they call the SSF entry point of the sapnwrfc
	/// stand-in, which verifies a signature against the users' certificates.
	/// </summary>
	public partial class ErpSignature
	{
		private readonly X509Certificate2Collection m_Certificates;

		/// <summary>certFile: the certificate store (PSE) of the content server; certs: the users' certificates.</summary>
		public unsafe ErpSignature(string certFile, IEnumerable<X509Certificate2> certs)
		{
			m_szCertStore = (sbyte*)Marshal.StringToHGlobalAnsi(certFile ?? string.Empty);
			m_Certificates = certs == null ? new X509Certificate2Collection() : new X509Certificate2Collection(new List<X509Certificate2>(certs).ToArray());
		}

		/// <summary>Verifies the detached signature of data and returns the signer's result; a failing SSF call throws with its result text.</summary>
		public unsafe ErpSignatureStatus Verify(byte[] signature, string data)
		{
			int rc = Module1.SsfVerify(m_Certificates, signature, Encoding.UTF8.GetBytes(data ?? string.Empty), out int signerResult);
			if (rc != 0)
			{
				throw new InvalidOperationException(GetVerifyResult(rc));
			}
			return (ErpSignatureStatus)signerResult;
		}

		private unsafe void ReleaseUnmanaged()
		{
			if (m_szCertStore != null)
			{
				Marshal.FreeHGlobal((IntPtr)m_szCertStore);
				m_szCertStore = null;
			}
		}
	}
}
