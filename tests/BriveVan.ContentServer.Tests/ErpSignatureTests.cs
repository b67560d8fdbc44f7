using System;
using System.IO;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace BriveVan.ContentServer.Tests
{
	/// <summary>
	/// The check behind ArchiveLink's URL signature: ErpSignature verifies the secKey of a URL against the
	/// certificates approved for the repository (ArchiveLink itself cannot start under Mono).
	/// </summary>
	public class ErpSignatureTests
	{
		private readonly string certStore = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".crtStore");
		private readonly X509Certificate2 sapUser = new X509Certificate2(Path.Combine(AppContext.BaseDirectory, "Data", "sapuser.pfx"), "test");

		// what ArchiveLink concatenates for a read: contRep, docId, accessMode, authId, expiration
		private static string SignedValues(string docId) => "K1" + docId + "r" + "CN%3DSAPUSER" + "20991231235959";

		private byte[] Sign(string text)
		{
			var cms = new SignedCms(new ContentInfo(Encoding.UTF8.GetBytes(text)), true);
			cms.ComputeSignature(new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, sapUser) { IncludeOption = X509IncludeOption.None });
			return cms.Encode();
		}

		[Fact]
		public void Url_signed_by_an_approved_certificate_is_accepted_only_unchanged()
		{
			byte[] secKey = Sign(SignedValues("4A5B"));
			using (var approved = new ErpSignature(certStore, new[] { new X509Certificate2(sapUser.RawData) }))
			{
				// a self-signed SAP certificate: verified with the user's certificate, which ArchiveLink accepts
				Assert.Equal(ErpSignatureStatus.GoodWithWarnings, approved.Verify(secKey, SignedValues("4A5B")));
				Assert.Equal(ErpSignatureStatus.Invalid, approved.Verify(secKey, SignedValues("4A5C")));
			}
			using (var noneApproved = new ErpSignature(certStore, new X509Certificate2[0]))
			{
				Assert.Equal(ErpSignatureStatus.Certificate, noneApproved.Verify(secKey, SignedValues("4A5B")));
			}
		}
	}
}
