using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Nornenia.Archive.HybridStore
{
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
