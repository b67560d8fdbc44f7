/*
 * Runs an admin page that manages archive certificates, trace logs, trace settings and a system
 * description sent to a configurable server. Render answers file downloads straight from
 * query-string parameters and draws the normal page only when none of them applies. Certificates
 * sit in two folders, pending and approved. Each folder is listed by file name, and approving one
 * moves its file from the pending folder to the approved one. Trace files are listed from the
 * folders under the trace path and filtered by the ArchiveLink.TraceInfo switches, which
 * GetTraceConfig loads into the controls and Submit saves back. All downloads and deletes that
 * take a name from the request go through IsInsideFolder first.
 */
using System;
using BriveVan.ContentServer.Properties;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using cyroRel.Archive.API;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.AccessControl;
using System.Net;
using Nornenia.Archive;

namespace BriveVan.ContentServer
{
    public partial class ArchiveLinkConfig : System.Web.UI.Page
    {
        #region Events

        /// <summary>
        /// Checks the parameters in a fixed order: getTrace first, then getxml, then getCert. So a
        /// request that carries both getTrace and getCert only gets the trace file. The page markup
        /// is rendered only when none of the three is present, or getCert is empty.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            String thumbPrint = Request.QueryString.Get("getCert");
            String type = Request.QueryString.Get("type");
            String getXml = Request.QueryString.Get("getxml");
            String getTrace = Request.QueryString.Get("getTrace");

            if (!string.IsNullOrEmpty(getTrace))
            {
                if (type == "error")
                {
                    // With type=error, the request log's name becomes the paired error log's name.
                    // For example "Get\x_request" becomes "Get\x_error" and, after the next line,
                    // "Get\x_error.log".
                    getTrace = getTrace.Replace("request", "error");
                }

                getTrace += ".log";

                string tracePath = ArchiveLink.GetTracePath();
                string traceFile = Path.Combine(tracePath, getTrace);

                // The name comes from the query string, so a value such as "..\..\web.config"
                // would resolve outside the trace folder. Such names get a 404 and nothing is
                // sent.
                if (!IsInsideFolder(tracePath, traceFile))
                {
                    Response.StatusCode = 404;
                    return;
                }

                Response.ContentType = "text/plain";
                Response.AddContentDispositionAttachment(getTrace);
                Response.TransmitFile(traceFile);
            }
            else if (getXml != null)
            {
                string thirdPartySystemHS = Resources.ThirdPartySystemHS;

                // Replaces every occurrence of a fixed host token in the resource text with this
                // server's machine name. btnSldSendToSap_Click applies the same substitution, so
                // the download and the posted content match.
                thirdPartySystemHS = thirdPartySystemHS.Replace("jblinux", Environment.MachineName);

                Response.AddContentDispositionAttachment("Northwind Trading Ltd.xml");
                Response.ContentType = "text/xml";
                Response.Write(thirdPartySystemHS);
            }
            else if (string.IsNullOrEmpty(thumbPrint))
            {
                // Sets the menu buttons from the view that is active after any postback handler
                // has run, so the bold and disabled state matches the view being drawn.
                EnableButtons();
                base.Render(writer);
            }
            else
            {
                // Only the exact lower-case "approved" selects the approved folder, because the
                // comparison is case-sensitive. Any other value, including a missing type, serves
                // from the pending folder.
                String filePath = GetCertificatePath(String.Compare(type, "approved", false) == 0);
                String certFile = Path.Combine(filePath, thumbPrint);

                if (!IsInsideFolder(filePath, certFile))
                {
                    Response.StatusCode = 404;
                    return;
                }

                Response.ContentType = "application/x-x509-ca-cert";
                Response.AddContentDispositionAttachment("Certificate.cer", thumbPrint);
                Response.TransmitFile(certFile);
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form, then requires the full path to start with the root
        /// plus a trailing separator. Without that separator, a root "C:\trace" would also accept
        /// "C:\traces\a.log". The comparison ignores case. An empty base path means the current
        /// directory.
        /// </summary>
        private static bool IsInsideFolder(string basePath, string fullPath)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);

            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }

            return Path.GetFullPath(fullPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Turns off caching so the lists and trace view always show the folders as they are
            // now, not a cached copy.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);

            // Both grids bind on the first request; on postbacks they keep the rows that were
            // shown until a handler rebinds them, so row commands address the displayed files.
            if (!IsPostBack)
            {
                GridViewSent.DataBind();
                GridViewApproved.DataBind();
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            Submit();
        }

        #endregion

        /// <summary>
        /// These four public methods show the pending or approved folder and pass the path argument
        /// through. They fit a data source that asks for a method by name.
        /// </summary>
        public DataSet ListCertificatesSentDetails(String path)
        {
            return ListCertificatesDetails(path, false);
        }

        public DataSet ListCertificatesApprovedDetails(String path)
        {
            return ListCertificatesDetails(path, true);
        }

        public DataSet ListCertificatesSent()
        {
            return ListCertificates(false);
        }

        public DataSet ListCertificatesApproved()
        {
            return ListCertificates(true);
        }

        /// <summary>
        /// Only writes the path argument to the trace. No file is touched here; the grid row
        /// commands do the actual deleting.
        /// </summary>
        public void DeleteCertificate(Object clientID, Object path, String File)
        {
            System.Diagnostics.Trace.WriteLine(path);
        }
        #region Certificates
        /// <summary>
        /// Creates the folder on first use, so listing, deleting and approving never fail just
        /// because the folder is missing.
        /// </summary>
        private String GetCertificatePath(bool approvedOrPending)
        {
            string certPath = ArchiveLink.GetCertificatePath(approvedOrPending);

            if (!Directory.Exists(certPath))
            {
                Directory.CreateDirectory(certPath);
            }

            return certPath;
        }

        /// <summary>
        /// Builds a one-row detail table for a single certificate. The first four columns match
        /// ListCertificates, and the remaining columns hold the X.509 fields and the chain result.
        /// With a null or empty name it returns the empty table, so a bound details view shows no
        /// row.
        /// </summary>
        protected DataSet ListCertificatesDetails(String urlEncodedFileName, bool approvedOrSent)
        {
            DataSet set = new DataSet("Certificates");

            set.Tables.Add("Cert");

            DataColumnCollection coll = set.Tables["Cert"].Columns;

            coll.Add("Repository", typeof(String));
            coll.Add("Name", typeof(String));
            coll.Add("Hash", typeof(String));
            DataColumn fileColumn = set.Tables["Cert"].Columns.Add("File", typeof(String));

            set.Tables["Cert"].PrimaryKey = new DataColumn[] { fileColumn };

            coll.Add("SendDate", typeof(String));
            coll.Add("IssuerName", typeof(String));
            coll.Add("SubjectName", typeof(String));
            coll.Add("NotBefore", typeof(String));
            coll.Add("NotAfter", typeof(String));
            coll.Add("KeyAlgorithm", typeof(String));
            coll.Add("Version", typeof(String));
            coll.Add("SerialNumber", typeof(String));
            coll.Add("Thumbprint", typeof(String));
            coll.Add("Status", typeof(String));
            
            if (string.IsNullOrEmpty(urlEncodedFileName))
            {
                return set;
            }

            // The name is URL-decoded and reduced to its file name, so only files directly inside
            // the chosen folder can be opened.
            String certPath = GetCertFullPath(urlEncodedFileName, approvedOrSent);

            X509Certificate2 certificate = new X509Certificate2(certPath);

            // The repository is one underscore-separated part of the file name: part 2 for pending
            // files, part 0 for approved ones. Approving rewrites "a_b_REP_X.cer" to "REP_X.cer",
            // so both cases read "REP".
            String repository = PathEncoder.Decode(Path.GetFileName(certPath).Split('_')[approvedOrSent ? 0 : 2]);

            MemoryStream ms;

            // Computes the digest over the DER bytes of the certificate alone, which gives the
            // same Hash value as ListCertificates for the same file.
            ms = new MemoryStream(certificate.GetRawCertData());

            Md5Value md5;
            
            md5 = Md5Value.CreateMD5(ms);

            Trace.Write("RawCertData: " + md5);

            X509Chain chain = new X509Chain();

            X509ChainPolicy chainPolicy = new X509ChainPolicy();

            // Revocation is not checked, so the status text shows only chain-building problems
            // such as an untrusted root or a partial chain.
            chainPolicy.RevocationMode = X509RevocationMode.NoCheck;

            chainPolicy.RevocationFlag = X509RevocationFlag.EndCertificateOnly;

            chainPolicy.VerificationFlags = X509VerificationFlags.IgnoreRootRevocationUnknown;

            chain.ChainPolicy = chainPolicy;

            string chainStatus = string.Empty;

            try
            {
                chain.Build(certificate);

                X509ChainStatus[] arrStattus = chain.ChainStatus;

                // If the X509Chain instance has a non-public m_status field, its raw uint flags
                // replace ChainStatus through GetChainStatusInformation. If the field is missing
                // or reading it throws, the public ChainStatus array is kept.
                try
                {
                    FieldInfo mStatus = typeof(X509Chain).GetField("m_status", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

                    if (mStatus != null)
                    {
                        var flags = (uint)mStatus.GetValue(chain);

                        arrStattus = GetChainStatusInformation(flags);
                    }
                }
                catch (Exception)
                {
                }

                foreach (X509ChainStatus stat in arrStattus)
                {
                    if (stat.Status != X509ChainStatusFlags.NoError)
                    {
                        // Each problem is ended with an HTML line break, so the Status column
                        // shows one problem per line. An empty string means no problems were
                        // found.
                        chainStatus += stat.StatusInformation.ToString() + "<br>";
                    }
                }
            }
            catch (Exception ex)
            {
                // If building the chain fails, the exception message becomes the whole Status
                // value, and the row is still added.
                chainStatus = ex.Message;
            }
            
            certificate.Verify();

            // The Name column holds the issuer's DNS name, because the second argument of
            // GetNameInfo asks for issuer information. File holds the full path on disk, and
            // SendDate holds the file's creation time.
            set.Tables["Cert"].Rows.Add(new Object[]
            { 
                repository, 
                certificate.GetNameInfo(X509NameType.DnsName, true),
                md5.ToString(), 
                certPath, 
                File.GetCreationTime(certPath),
                certificate.IssuerName.Format(true),
                certificate.SubjectName.Format(true),
                certificate.NotBefore.ToString(),
                certificate.NotAfter.ToString(),
                certificate.PublicKey.Oid.FriendlyName,
                certificate.Version.ToString(),
                certificate.GetSerialNumberString(),
                certificate.Thumbprint,
                chainStatus
            });

            return set;
        }

        private static string GetSystemErrorString(int errorID)
        {
            return log4net.Util.NativeError.GetErrorMessage(errorID);
        }

        /// <summary>
        /// Turns raw chain flags into status entries. The array is sized to the number of set bits,
        /// and each known bit fills one entry and is cleared. Entries appear in the order of the
        /// checks below, not in bit order. For example, 0x21 gives two entries: UntrustedRoot from
        /// 0x20 first, then NotTimeValid from 0x1.
        /// </summary>
        private static X509ChainStatus[] GetChainStatusInformation(uint dwStatus)
        {
            if (dwStatus == 0)
            {
                return new X509ChainStatus[0];
            }

            // Count the set bits in the status flags
            int cBitsSet = 0;

            for (uint dwTemp = dwStatus; dwTemp != 0; dwTemp >>= 1)
            {
                if ((dwTemp & 1) != 0)
                {
                    cBitsSet++;
                }
            }

            X509ChainStatus[] chainStatus = new X509ChainStatus[cBitsSet];
            int nStatus = 0;

            if ((dwStatus & 8) != 0)
            {
                // Each known bit is paired with a fixed system error code, and
                // GetSystemErrorString supplies the message text shown in the Status column.
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x80096004));
                chainStatus[nStatus].Status = X509ChainStatusFlags.NotSignatureValid;
                nStatus++;
                dwStatus &= 0xFFFFFFF7;
            }

            if ((dwStatus & 0x40000) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x80096004));
                chainStatus[nStatus].Status = X509ChainStatusFlags.CtlNotSignatureValid;
                nStatus++;
                dwStatus &= 0xFFFBFFFF;
            }

            if ((dwStatus & 0x20) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x800B0109));
                chainStatus[nStatus].Status = X509ChainStatusFlags.UntrustedRoot;
                nStatus++;
                dwStatus &= 0xFFFFFFDF;
            }

            if ((dwStatus & 0x10000) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x800B010A));
                chainStatus[nStatus].Status = X509ChainStatusFlags.PartialChain;
                nStatus++;
                dwStatus &= 0xFFFEFFFF;
            }

            if ((dwStatus & 0x4) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x80092010));
                chainStatus[nStatus].Status = X509ChainStatusFlags.Revoked;
                nStatus++;
                dwStatus &= 0xFFFFFFFB;
            }

            if ((dwStatus & 0x10) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x800B0110));
                chainStatus[nStatus].Status = X509ChainStatusFlags.NotValidForUsage;
                nStatus++;
                dwStatus &= 0xFFFFFFEF;
            }

            if ((dwStatus & 0x80000) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x800B0110));
                chainStatus[nStatus].Status = X509ChainStatusFlags.CtlNotValidForUsage;
                nStatus++;
                dwStatus &= 0xFFF7FFFF;
            }

            if ((dwStatus & 0x1) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x800B0101));
                chainStatus[nStatus].Status = X509ChainStatusFlags.NotTimeValid;
                nStatus++;
                dwStatus &= 0xFFFFFFFE;
            }

            if ((dwStatus & 0x20000) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x800B0101));
                chainStatus[nStatus].Status = X509ChainStatusFlags.CtlNotTimeValid;
                nStatus++;
                dwStatus &= 0xFFFDFFFF;
            }

            if ((dwStatus & 0x800) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x800B0114));
                chainStatus[nStatus].Status = X509ChainStatusFlags.InvalidNameConstraints;
                nStatus++;
                dwStatus &= 0xFFFFF7FF;
            }

            if ((dwStatus & 0x1000) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x800B0114));
                chainStatus[nStatus].Status = X509ChainStatusFlags.HasNotSupportedNameConstraint;
                nStatus++;
                dwStatus &= 0xFFFFEFFF;
            }

            if ((dwStatus & 0x2000) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x800B0114));
                chainStatus[nStatus].Status = X509ChainStatusFlags.HasNotDefinedNameConstraint;
                nStatus++;
                dwStatus &= 0xFFFFDFFF;
            }

            if ((dwStatus & 0x4000) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x800B0114));
                chainStatus[nStatus].Status = X509ChainStatusFlags.HasNotPermittedNameConstraint;
                nStatus++;
                dwStatus &= 0xFFFFBFFF;
            }

            if ((dwStatus & 0x8000) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x800B0114));
                chainStatus[nStatus].Status = X509ChainStatusFlags.HasExcludedNameConstraint;
                nStatus++;
                dwStatus &= 0xFFFF7FFF;
            }

            if ((dwStatus & 0x200) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x800B0113));
                chainStatus[nStatus].Status = X509ChainStatusFlags.InvalidPolicyConstraints;
                nStatus++;
                dwStatus &= 0xFFFFFDFF;
            }

            if ((dwStatus & 0x2000000) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x800B0113));
                chainStatus[nStatus].Status = X509ChainStatusFlags.NoIssuanceChainPolicy;
                nStatus++;
                dwStatus &= 0xFDFFFFFF;
            }

            if ((dwStatus & 0x400) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x80096019));
                chainStatus[nStatus].Status = X509ChainStatusFlags.InvalidBasicConstraints;
                nStatus++;
                dwStatus &= 0xFFFFFBFF;
            }

            if ((dwStatus & 0x2) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x800B0102));
                chainStatus[nStatus].Status = X509ChainStatusFlags.NotTimeNested;
                nStatus++;
                dwStatus &= 0xFFFFFFFD;
            }

            if ((dwStatus & 0x40) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x80092012));
                chainStatus[nStatus].Status = X509ChainStatusFlags.RevocationStatusUnknown;
                nStatus++;
                dwStatus &= 0xFFFFFFBF;
            }

            if ((dwStatus & 0x1000000) != 0)
            {
                chainStatus[nStatus].StatusInformation = GetSystemErrorString(unchecked((int)0x80092013));
                chainStatus[nStatus].Status = X509ChainStatusFlags.OfflineRevocation;
                nStatus++;
                dwStatus &= 0xFEFFFFFF;
            }

            // Any bits still set were not matched above. Each one gets an entry whose Status is
            // that bit's value and whose text is "Unknown Error". For example, 0x100 alone passes
            // every check and becomes one entry with Status 256.
            int index = 0;

            for (uint dwTemp = dwStatus; dwTemp != 0; dwTemp >>= 1)
            {
                if ((dwTemp & 0x1) != 0)
                {
                    chainStatus[nStatus].Status = (X509ChainStatusFlags)(1 << index);
                    chainStatus[nStatus].StatusInformation = "Unknown Error";
                    nStatus++;
                }

                index++;
            }
            
            return chainStatus;
        }

        /// <summary>
        /// Lists every certificate in one folder as repository, issuer DNS name, digest and
        /// URL-encoded file name. The primary key on File makes that name the grid's data key,
        /// which the row commands turn back into a path.
        /// </summary>
        protected DataSet ListCertificates(bool approvedOrSent)
        {
            DataSet set = new DataSet("Certificates");

            set.Tables.Add("Cert");

            DataColumnCollection coll = set.Tables["Cert"].Columns;

            coll.Add("Repository", typeof(String));
            coll.Add("Name", typeof(String));
            coll.Add("Hash", typeof(String));
            DataColumn fileColumn = set.Tables["Cert"].Columns.Add("File", typeof(String));

            set.Tables["Cert"].PrimaryKey = new DataColumn[] { fileColumn };

            String filePath = GetCertificatePath(approvedOrSent);

            foreach (String filename in Directory.GetFiles(filePath, "*.cer"))
            {
                // The search pattern can also match longer extensions that begin with ".cer", so
                // this check keeps only files whose extension is exactly .cer.
                if (".cer".Equals(Path.GetExtension(filename), StringComparison.InvariantCultureIgnoreCase))
                {
                    X509Certificate2 certificate = new X509Certificate2(filename);
                    String repository = PathEncoder.Decode(Path.GetFileName(filename).Split('_')[approvedOrSent ? 0 : 2]);

                    MemoryStream ms;

                    ms = new MemoryStream(certificate.GetRawCertData());

                    Md5Value md5;
                    
                    md5 = Md5Value.CreateMD5(ms);

                    Trace.Write("RawCertData: " + md5);
                    
                    set.Tables["Cert"].Rows.Add(new Object[]
                    { 
                        repository, 
                        certificate.GetNameInfo(X509NameType.DnsName, true),
                        md5.ToString(), 
                        HttpUtility.UrlEncode(Path.GetFileName(filename))
                    });
                }
            }

            return set;
        }

        #region Common
        /// <summary>
        /// Drops any directory part of the decoded name, so a data key can only address a file
        /// directly inside the chosen certificate folder.
        /// </summary>
        private string GetCertFullPath(string urlEncodedPath, bool approvedOrSent)
        {
            return Path.Combine(GetCertificatePath(approvedOrSent), Path.GetFileName(HttpUtility.UrlDecode(urlEncodedPath)));
        }

        protected void GridViewApproved_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int index = 0;

            // CommandArgument is expected to be the row index. A non-numeric argument ends the
            // handler without doing anything.
            if (!int.TryParse(e.CommandArgument.ToString(), out index))
            {
                return;
            }

            if (e.CommandName == "DeleteCert")
            {
                // DataKeys holds the rows as they were displayed. Page_Load does not rebind on
                // postback, so the index still points at the file the user clicked.
                string certPath = GetCertFullPath(GridViewApproved.DataKeys[index].Values[0].ToString(), approvedOrSent: true);

                File.Delete(certPath);

                System.Diagnostics.Trace.WriteLine("DeleteCert: " + certPath);

                GridViewApproved.DeleteRow(index);
            }

        }

        protected void GridViewSent_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int index = 0;

            if (!int.TryParse(e.CommandArgument.ToString(), out index))
            {
                return;
            }

            if (e.CommandName == "DeleteCert")
            {
                string certPath = GetCertFullPath(GridViewSent.DataKeys[index].Values[0].ToString(), approvedOrSent: false);

                File.Delete(certPath);

                System.Diagnostics.Trace.WriteLine("DeleteCert: " + certPath);

                // Rebinding right away drops the deleted file from the list, so later row indexes
                // match the folder again.
                GridViewSent.DataBind();
            }
            else if (e.CommandName == "ApproveCert")
            {
                // Approving needs a pending name with at least four underscore-separated parts,
                // because parts 2 and 3 become the approved name "{2}_{3}.cer". A shorter name
                // throws here, before anything is written or deleted.
                string certFullPath = GetCertFullPath(GridViewSent.DataKeys[index].Values[0].ToString(), approvedOrSent: false);

                string path = GetCertificatePath(approvedOrPending: true);

                X509Certificate2 cert;
                
                cert = new X509Certificate2(certFullPath);

                String[] names = Path.GetFileNameWithoutExtension(certFullPath).Split('_');

                String fileName = string.Format("{0}_{1}.cer", names[2], names[3]);
               
                // Writes the certificate in DER form into the approved folder, replacing any
                // approved file with the same name. The pending file is deleted only after this
                // write succeeds.
                File.WriteAllBytes(Path.Combine(path, fileName), cert.Export(X509ContentType.Cert));

                // Delete old certificate
                System.Diagnostics.Trace.WriteLine("ApproveCert: " + certFullPath);
                    
                File.Delete(certFullPath);

                // Both grids are rebound because the file has moved from one list to the other.
                GridViewSent.DataBind();

                GridViewApproved.DataBind();
            }
        }

        protected void btnDeleteAllPending_Click(object sender, EventArgs e)
        {
            DeleteAllCertificates(false);
            GridViewSent.DataBind();
        }

        protected void btnDeleteAllActive_Click(object sender, EventArgs e)
        {
            DeleteAllCertificates(true);
            GridViewApproved.DataBind();
        }

        /// <summary>
        /// Deletes every .cer file in one folder, with the same exact-extension check as the
        /// listing. An error on any file stops the loop and leaves the remaining files in place.
        /// </summary>
        private void DeleteAllCertificates(bool approvedOrPending)
        {
            string path = GetCertificatePath(approvedOrPending);

            foreach (String file in Directory.GetFiles(path, "*.cer"))
            {
                if (".cer".Equals(Path.GetExtension(file), StringComparison.InvariantCultureIgnoreCase))
                {
                    File.Delete(file);
                }
            }
        }

        protected void btnRefreshPending_Click(object sender, EventArgs e)
        {
            GridViewSent.DataBind();
        }

        protected void RefreshActive_Click(object sender, EventArgs e)
        {
            GridViewApproved.DataBind();
        }
        #endregion
        #endregion

        #region Buttons

        /// <summary>
        /// The button of the current view is shown bold and disabled, and every other menu button
        /// stays clickable.
        /// </summary>
        private void EnableButton(LinkButton btn, bool selected)
        {
            btn.Font.Bold = selected;

            btn.Enabled = !selected;
        }

        /// <summary>
        /// Indexes 0 to 4 must match the order of the views in MultiView1. Adding or reordering a
        /// view means changing this mapping and the click handlers below.
        /// </summary>
        private void EnableButtons()
        {
            int viewIndex = MultiView1.ActiveViewIndex;

            EnableButton(btnCertificates, viewIndex == 0);
            EnableButton(btnSLD, viewIndex == 1);
            EnableButton(btnShowServerInfo, viewIndex == 2);
            EnableButton(btnTraces, viewIndex == 3);
            EnableButton(btnTraceConfig, viewIndex == 4);
        }

        protected void btnCertificates_Click(object sender, EventArgs e)
        {
            MultiView1.ActiveViewIndex = 0;
            EnableButtons();
        }

        protected void btnSLD_Click(object sender, EventArgs e)
        {
            MultiView1.ActiveViewIndex = 1;
            EnableButtons();
        }

        protected void btnShowServerInfo_Click(object sender, EventArgs e)
        {
            MultiView1.ActiveViewIndex = 2;
            EnableButtons();
        }

        protected void btnTraces_Click(object sender, EventArgs e)
        {
            MultiView1.ActiveViewIndex = 3;
            EnableButtons();
            // The trace list is bound only when its view is opened, so the folders are not scanned
            // while another view is showing.
            GridViewTrace.DataBind();
        }

        protected void btnTraceConfig_Click(object sender, EventArgs e)
        {
            MultiView1.ActiveViewIndex = 4;
            EnableButtons();
            GetTraceConfig();
        }
        #endregion

        #region Traces
        /// <summary>
        /// Takes the relative name from the File column of SelectTraceFile, such as
        /// "Get\x_request". It deletes that name's request log and the matching error log. If
        /// either path falls outside the trace folder, nothing is deleted.
        /// </summary>
        public void DeleteTraceFile(string file)
        {
            string tracePath = ArchiveLink.GetTracePath();

            if (string.IsNullOrEmpty(tracePath))
            {
                return;
            }

            string requestLog = Path.Combine(tracePath, file) + ".log";
            string errorLog = Path.Combine(tracePath, file.Replace("request", "error")) + ".log";

            if (!IsInsideFolder(tracePath, requestLog) || !IsInsideFolder(tracePath, errorLog))
            {
                return;
            }

            // Each delete has its own try block, so a missing or locked request log does not stop
            // the error log from being removed.
            try
            {
                File.Delete(requestLog);
            }
            catch (Exception)
            {
            }

            try
            {
                File.Delete(errorLog);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Scans every folder under the trace path for request logs. It returns date, type,
        /// relative name and, when a matching error log exists, the error log's name. A missing
        /// trace path gives an empty table that still has all its columns.
        /// </summary>
        public DataSet SelectTraceFile()
        {
            DataSet set = new DataSet("TraceFiles");

            DataTable files = set.Tables.Add("Files");

            DataColumnCollection coll = files.Columns;

            coll.Add("RequestDate", typeof(DateTime));
            coll.Add("RequestType", typeof(string));

            DataColumn fileColumn = set.Tables["Files"].Columns.Add("File", typeof(string));

            set.Tables["Files"].PrimaryKey = new DataColumn[] { fileColumn };
            
            coll.Add("ErrorDetails", typeof(string));

            DataRowCollection rows = set.Tables["Files"].Rows;

            string tracePath = ArchiveLink.GetTracePath();

            if (string.IsNullOrEmpty(tracePath))
            {
                return set;
            }

            string[] traceFiles = Directory.GetFiles(tracePath, "*request.log", SearchOption.AllDirectories);

            // Sorting by full path and then reversing gives newest first within each folder, since
            // names begin with a timestamp. Folders are still grouped by path, in reverse order.
            Array.Sort(traceFiles);

            Array.Reverse(traceFiles);

            foreach (string file in traceFiles)
            {
                try
                {
                    string filename = Path.GetFileNameWithoutExtension(file);

                    string logPath = Path.GetDirectoryName(file);

                    string requestFunction = logPath.Split(Path.DirectorySeparatorChar).Last();
                    
                    // The request type starts at character 26 of the name and runs to the next
                    // underscore. A name shorter than that throws, and the catch below skips the
                    // file.
                    string requestType = (filename.Substring(26)).Split('_')[0];

                    if (IsTraceAllowed(requestType))
                    {
                        // The first 20 characters must match the pattern exactly. Otherwise
                        // ParseExact throws and the file is left out.
                        DateTime requestDate = DateTime.ParseExact(filename.Substring(0, 20), "yyyy_MM_dd__HH.mm.ss", null);

                        string errorname = filename.Replace("request", "error");

                        string errorPath = Path.Combine(tracePath, requestFunction);

                        string errorFile = Path.Combine(errorPath, errorname) + ".log";

                        filename = Path.Combine(requestFunction, filename);

                        // When an error log exists but Error display is off, the row can still
                        // appear as a success row if Success is on. Without either switch the file
                        // is hidden.
                        if (File.Exists(errorFile) && ArchiveLink.TraceInfo.Error)
                        {
                            rows.Add(new object[] { requestDate, requestType, filename, errorname });
                        }
                        else if (ArchiveLink.TraceInfo.Success)
                        {
                            rows.Add(new object[] { requestDate, requestType, filename });
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            return set;
        }

        protected void btnDeleteAllTraces_Click(object sender, EventArgs e)
        {
            string tracePath = ArchiveLink.GetTracePath();

            if (string.IsNullOrEmpty(tracePath))
            {
                return;
            }

            // Removes every .log file at any depth under the trace path. Files that cannot be
            // deleted are skipped silently.
            foreach (String filename in Directory.GetFiles(tracePath, "*.log", SearchOption.AllDirectories))
            {
                try
                {
                    File.Delete(filename);
                }
                catch (Exception)
                {
                }
            }

            GridViewTrace.DataBind();
        }

        protected void btnRefreshTraces_Click(object sender, EventArgs e)
        {
            GridViewTrace.DataBind();
        }

        /// <summary>
        /// Matches the request type without regard to case against the per-function trace switches.
        /// Any other type is shown only when its name starts with "ilm".
        /// </summary>
        private bool IsTraceAllowed(string function)
        {
            string funcName = function.ToLower();

            switch (funcName)
            {
                case "append":
                    return ArchiveLink.TraceInfo.Append;

                case "attrsearch":
                    return ArchiveLink.TraceInfo.AttrSearch;

                case "create":
                    return ArchiveLink.TraceInfo.Create;

                case "delete":
                    return ArchiveLink.TraceInfo.Delete;

                case "docget":
                    return ArchiveLink.TraceInfo.DocGet;

                case "get":
                    return ArchiveLink.TraceInfo.Get;

                case "info":
                    return ArchiveLink.TraceInfo.Info;

                case "mcreate":
                    return ArchiveLink.TraceInfo.MCreate;

                case "putcert":
                    return ArchiveLink.TraceInfo.PutCert;

                case "search":
                    return ArchiveLink.TraceInfo.Search;

                case "serverinfo":
                    return ArchiveLink.TraceInfo.ServerInfo;

                case "update":
                    return ArchiveLink.TraceInfo.Update;

                case "admincontrep":
                    return ArchiveLink.TraceInfo.AdminContRep;

                case "viewdoc":
                    return ArchiveLink.TraceInfo.ViewDoc;

                default:
                    return funcName.StartsWith("ilm");
            }
        }

        /// <summary>
        /// Copies the stored trace settings into the controls. Submit reads the same controls back,
        /// so both methods must cover the same set of switches.
        /// </summary>
        private void GetTraceConfig()
        {
            string tracePath = ArchiveLink.GetTracePath();

            if (string.IsNullOrEmpty(tracePath))
            {
                lblTracePath.Text = "No tracepath configured";
                lblTracePath.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                lblTracePath.Text = tracePath;
                lblTracePath.ForeColor = System.Drawing.Color.Black;
            }

            rbOn.Checked = ArchiveLink.TraceInfo.Enabled;
            rbOff.Checked = !ArchiveLink.TraceInfo.Enabled;

            cbAppend.Checked = ArchiveLink.TraceInfo.Append;
            cbAttrsearch.Checked = ArchiveLink.TraceInfo.AttrSearch;
            cbCreate.Checked = ArchiveLink.TraceInfo.Create;
            cbDelete.Checked = ArchiveLink.TraceInfo.Delete;
            cbDocget.Checked = ArchiveLink.TraceInfo.DocGet;
            cbGet.Checked = ArchiveLink.TraceInfo.Get;
            cbInfo.Checked = ArchiveLink.TraceInfo.Info;
            cbMcreate.Checked = ArchiveLink.TraceInfo.MCreate;
            cbPutcert.Checked = ArchiveLink.TraceInfo.PutCert;
            cbSearch.Checked = ArchiveLink.TraceInfo.Search;
            cbServerinfo.Checked = ArchiveLink.TraceInfo.ServerInfo;
            cbUpdate.Checked = ArchiveLink.TraceInfo.Update;
            cbILM.Checked = ArchiveLink.TraceInfo.ILM;
            cbAdminContRep.Checked = ArchiveLink.TraceInfo.AdminContRep;
            cbViewDoc.Checked = ArchiveLink.TraceInfo.ViewDoc;

            cbSuccess.Checked = ArchiveLink.TraceInfo.Success;
            cbError.Checked = ArchiveLink.TraceInfo.Error;
        }

        /// <summary>
        /// Writes every switch from the controls and then persists them in one call. Enabled
        /// follows rbOn alone.
        /// </summary>
        private void Submit()
        {
            ArchiveLink.TraceInfo.Enabled = rbOn.Checked;

            ArchiveLink.TraceInfo.Append = cbAppend.Checked;
            ArchiveLink.TraceInfo.AttrSearch = cbAttrsearch.Checked;
            ArchiveLink.TraceInfo.Create = cbCreate.Checked;
            ArchiveLink.TraceInfo.Delete = cbDelete.Checked;
            ArchiveLink.TraceInfo.DocGet = cbDocget.Checked;
            ArchiveLink.TraceInfo.Get = cbGet.Checked;
            ArchiveLink.TraceInfo.Info = cbInfo.Checked;
            ArchiveLink.TraceInfo.MCreate = cbMcreate.Checked;
            ArchiveLink.TraceInfo.PutCert = cbPutcert.Checked;
            ArchiveLink.TraceInfo.Search = cbSearch.Checked;
            ArchiveLink.TraceInfo.ServerInfo = cbServerinfo.Checked;
            ArchiveLink.TraceInfo.Update = cbUpdate.Checked;
            ArchiveLink.TraceInfo.ILM = cbILM.Checked;
            ArchiveLink.TraceInfo.AdminContRep = cbAdminContRep.Checked;
            ArchiveLink.TraceInfo.ViewDoc = cbViewDoc.Checked;

            ArchiveLink.TraceInfo.Success = cbSuccess.Checked;
            ArchiveLink.TraceInfo.Error = cbError.Checked;

            ArchiveLink.TraceInfo.SaveTraceConfig();
        }
        #endregion

        #region SLD Data Supplier

        /// <summary>
        /// Posts the same system description offered by the getxml download to the /sld/ds endpoint
        /// on the entered host and port, over HTTPS.
        /// </summary>
        protected void btnSldSendToSap_Click(object sender, EventArgs e)
        {
            // Applies the same host-token substitution as the getxml download, so both send
            // identical content.
            String content = Resources.ThirdPartySystemHS;

            content = content.Replace("jblinux", Environment.MachineName);

            String server = sldServer.Text;

            String port = sldPort.Text;

            String username = sldUsername.Text;

            String password = sldPassword.Text;

            try
            {
                // create the HttpWebRequest to the endpoint address
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://" + server + ":" + port + "/sld/ds");
                request.Method = "POST";
                request.Headers.Add("dsxmlversion", "2.0");
                request.Headers.Add("UserAgent", "SLD Data Supplier sldreg");

                CredentialCache credentialCache = new CredentialCache();

                // The Basic credential is registered only for the exact request address, so it is
                // offered only to that endpoint.
                credentialCache.Add(request.Address, "Basic", new NetworkCredential(username, password));

                request.Credentials = credentialCache;

                // The request body is encoded as UTF-8.
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(content);

                // Write the stream to the HttpWebRequest
                using (System.IO.Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }

                // Retrieve the response if any is returned by the service
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                response.Close();

                sldOutput.InnerText = "Success!";
            }
            catch (Exception ex)
            {
                sldOutput.InnerText = "Failure:\r\n" + ex.Message;
            }
        }
        #endregion
    }
}
