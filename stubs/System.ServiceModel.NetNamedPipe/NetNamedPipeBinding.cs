// Stand-in for System.ServiceModel.NetNamedPipe (not served here): the net.pipe binding with the settings
// WcfProxy makes. Like the real package off Windows, it has no transport here: building a channel
// through it throws PlatformNotSupportedException; the binary encoder settings are real.
using System;
using System.ServiceModel.Channels;
using System.Xml;

namespace System.ServiceModel
{
    public enum NetNamedPipeSecurityMode
    {
        None = 0,
        Transport = 1
    }

    public class NetNamedPipeBinding : Binding
    {
        private readonly BinaryMessageEncodingBindingElement _encoding = new BinaryMessageEncodingBindingElement();

        public NetNamedPipeBinding() : this(NetNamedPipeSecurityMode.Transport) { }

        public NetNamedPipeBinding(NetNamedPipeSecurityMode securityMode)
        {
            SecurityMode = securityMode;
        }

        public NetNamedPipeSecurityMode SecurityMode { get; set; }
        public XmlDictionaryReaderQuotas ReaderQuotas { get => _encoding.ReaderQuotas; set => value.CopyTo(_encoding.ReaderQuotas); }
        public long MaxReceivedMessageSize { get; set; } = 65536;
        public long MaxBufferPoolSize { get; set; } = 524288;
        public TransferMode TransferMode { get; set; } = TransferMode.Buffered;

        public override string Scheme => "net.pipe";

        public override BindingElementCollection CreateBindingElements()
        {
            if (!OperatingSystem.IsWindows())
                throw new PlatformNotSupportedException("The net.pipe transport is only available on Windows.");
            throw new PlatformNotSupportedException("The net.pipe transport is not part of the WCF client packages available to this build.");
        }
    }
}
