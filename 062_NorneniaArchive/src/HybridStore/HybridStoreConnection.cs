// Added for the build (issue 14): the HybridStore WCF client types that the svcutil-generated
// files in src/HybridStore use but that are missing from the repo (the data contracts of the
// HybridStore.API service, the write/list/download message contracts and the connection helper).
// Written from their uses: HybridStoreAccess, HsFileVerification, the Hs*Response and Tenant*/Admin*
// message contracts. The service itself is outside the repo.
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Nornenia.Archive.HybridStore
{
    /// <summary>
    /// Status codes of the HybridStore service. 3 to 20 are the errors the service reports
    /// deliberately (HybridStoreAccessGrpc.IsRetryableError treats exactly that range as final).
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    [System.Xml.Serialization.XmlType(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public enum HybridStoreStatus
    {
        [EnumMember] Ok = 0,
        [EnumMember] UnknownError = 1,
        [EnumMember] InternalProgramError = 2,
        [EnumMember] NotFound = 3,
        [EnumMember] OpenFailed = 4,
        [EnumMember] WriteProtected = 5,
        [EnumMember] BadHandle = 6,
        [EnumMember] BadRequest = 7,
        [EnumMember] BadPolicy = 8,
        [EnumMember] WriteFailed = 9,
        [EnumMember] BadCheckSum = 10,
        [EnumMember] NoPlace = 11,
        [EnumMember] BadType = 12,
        [EnumMember] BadName = 13,
        [EnumMember] NotAllowed = 14,
        [EnumMember] Canceled = 15,
        [EnumMember] BadSchemeID = 16,
        [EnumMember] BadRange = 17,
        [EnumMember] BadClientID = 18,
        [EnumMember] BadDate = 19,
        [EnumMember] FileIsProtected = 20,
    }

    /// <summary>The service operation a fault comes from (names as the service sends them).</summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public enum HybridStoreOperation
    {
        [EnumMember] unknown = 0,
        [EnumMember] writeFile,
        [EnumMember] readFile,
        [EnumMember] readFileRange,
        [EnumMember] infoFile,
        [EnumMember] verifyFile,
        [EnumMember] deleteFile,
        [EnumMember] duplicateFile,
        [EnumMember] changeRetentionTime,
        [EnumMember] listSchemes,
    }

    /// <summary>File kind of a stored file.</summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public enum HsFileType
    {
        [EnumMember] World = 0,
        [EnumMember] Local = 1,
    }

    /// <summary>Fault detail of IHybridStore operations.</summary>
    [DataContract(Name = "HybridStoreFault", Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public class HybridStoreFault
    {
        [DataMember] public HybridStoreStatus? ErrorCode { get; set; }
        [DataMember] public HybridStoreOperation Operation { get; set; }
        [DataMember] public string ErrorMessage { get; set; }

        public override string ToString() => $"{Operation}: {ErrorCode} {ErrorMessage}";
    }

    /// <summary>Fault detail of IHybridStoreConfig operations (the same contract, second proxy).</summary>
    [DataContract(Name = "HybridStoreFault", Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public class HybridStoreFault1
    {
        [DataMember] public HybridStoreStatus? ErrorCode { get; set; }
        [DataMember] public HybridStoreOperation Operation { get; set; }
        [DataMember] public string ErrorMessage { get; set; }

        public override string ToString() => $"{Operation}: {ErrorCode} {ErrorMessage}";
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public class HybridStoreScheme
    {
        [DataMember] public int SchemeId { get; set; }
        [DataMember] public string Name { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public class HybridStoreLocation
    {
        [DataMember] public int LocationId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Path { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public class HybridStoreJob
    {
        [DataMember] public int JobId { get; set; }
        [DataMember] public string Name { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public class HybridStoreTenant
    {
        [DataMember] public Guid ClientId { get; set; }
        [DataMember] public string Name { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public class HybridStoreTenantFull : HybridStoreTenant
    {
    }

    [MessageContract(WrapperName = "HsWriteRequest", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    internal class HsWriteRequest
    {
        [MessageHeader(Namespace = "http://tempuri.org/")] public string CheckSum;
        [MessageHeader(Namespace = "http://tempuri.org/")] public string ClientId;
        [MessageHeader(Namespace = "http://tempuri.org/")] public string Name;
        [MessageHeader(Namespace = "http://tempuri.org/")] public DateTime RetentionDate;
        [MessageHeader(Namespace = "http://tempuri.org/")] public int Scheme;
        [MessageHeader(Namespace = "http://tempuri.org/")] public long Size;
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)] public System.IO.Stream Data;

        public HsWriteRequest()
        {
        }

        public HsWriteRequest(string CheckSum, string ClientId, string Name, DateTime RetentionDate, int Scheme, long Size, System.IO.Stream Data)
        {
            this.CheckSum = CheckSum;
            this.ClientId = ClientId;
            this.Name = Name;
            this.RetentionDate = RetentionDate;
            this.Scheme = Scheme;
            this.Size = Size;
            this.Data = Data;
        }
    }

    [MessageContract(WrapperName = "ListSchemes", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    internal class ListSchemesRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)] public string clientId;

        public ListSchemesRequest()
        {
        }

        public ListSchemesRequest(string clientId)
        {
            this.clientId = clientId;
        }
    }

    [MessageContract(WrapperName = "ListSchemesResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    internal class ListSchemesResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)] public HybridStoreScheme[] ListSchemesResult;

        public ListSchemesResponse()
        {
        }

        public ListSchemesResponse(HybridStoreScheme[] ListSchemesResult)
        {
            this.ListSchemesResult = ListSchemesResult;
        }
    }

    [MessageContract(WrapperName = "DownloadPart", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    internal class DownloadPartRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)] public string ClientId;
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)] public long Id;
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)] public long Offset;
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 3)] public int Length;
    }

    [MessageContract(WrapperName = "DownloadPartResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    internal class DownloadPartResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)] public byte[] Data;
    }

    /// <summary>
    /// A HybridStore address given as a URL (http/https/net.tcp) instead of an endpoint name of the
    /// client configuration: parsing it and building the matching WCF binding.
    /// </summary>
    public static class HybridStoreConnection
    {
        public class ConnectionSettings
        {
            public string url;
            public TimeSpan timeOut;
        }

        public static bool IsUrl(string urlOrName)
        {
            if (string.IsNullOrEmpty(urlOrName) || !Uri.TryCreate(urlOrName, UriKind.Absolute, out Uri uri))
                return false;
            return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeNetTcp;
        }

        public static ConnectionSettings ParseUrl(string url)
        {
            if (!IsUrl(url))
                throw new ArgumentException("Not a HybridStore URL: " + url, nameof(url));
            return new ConnectionSettings { url = url };
        }

        /// <summary>Streamed binding for the URL's scheme; a zero timeout keeps the binding defaults.</summary>
        public static Binding CreateBinding(ConnectionSettings settings)
        {
            var uri = new Uri(settings.url);
            Binding binding;
            if (uri.Scheme == Uri.UriSchemeNetTcp)
            {
                binding = new NetTcpBinding(SecurityMode.Transport)
                {
                    TransferMode = TransferMode.Streamed,
                    MaxReceivedMessageSize = long.MaxValue,
                };
            }
            else
            {
                binding = new BasicHttpBinding(uri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
                {
                    TransferMode = TransferMode.Streamed,
                    MessageEncoding = WSMessageEncoding.Mtom,
                    MaxReceivedMessageSize = long.MaxValue,
                };
            }
            if (settings.timeOut > TimeSpan.Zero)
            {
                binding.SendTimeout = settings.timeOut;
                binding.ReceiveTimeout = settings.timeOut;
                binding.OpenTimeout = settings.timeOut;
            }
            return binding;
        }
    }
}
