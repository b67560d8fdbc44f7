/*
 * Runs a .NET Remoting server for the archive on an IPC channel, a TCP channel, or both, set up
 * from a config section or by direct calls. Each start path unregisters any earlier channel of its
 * kind and calls base.Start(true) once per instance through CreateService. It then builds a
 * channel with a binary formatter at Low type filtering and registers it. Access to the IPC pipe
 * is set by a Windows security descriptor built from account names, while secure TCP connections
 * pass through AuthChecker's address and identity checks. Stop unregisters both channels, and
 * allow and reject decisions are logged to "PAMAUDIT".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Security.AccessControl;
using System.Security.Principal;
using log4net;

namespace Nornenia.Archive
{
    public class ArchiveServer : ArchiveClient
    {
        /// <summary>
        /// Set by CreateService and never cleared, not even by Stop, so base.Start(true) runs at
        /// most once per instance across all channel starts and restarts.
        /// </summary>
        private bool alreadyStarted;

        /// <summary>
        /// Holds the registered TCP channel so RemoveTcp can unregister it; null means none is
        /// registered.
        /// </summary>
        private IChannel tcpChannel;

        /// <summary>
        /// Holds the registered IPC channel so RemoveIcp can unregister it; null means none is
        /// registered.
        /// </summary>
        private IChannel ipcChannel;

        private static readonly ILog logger = LogManager.GetLogger("PAMAUDIT");

        public ArchiveServer()
            : base(realUI: false, null, returnRemoteExceptions: true)
        {
        }

        public void Stop()
        {
		    // Each Remove method does nothing when its channel is null, so Stop can be called
		    // repeatedly or before any start.
		    RemoveIcp();
            RemoveTcp();
        }

        public void RemoveTcp()
        {
            if (tcpChannel != null)
            {
                ChannelServices.UnregisterChannel(tcpChannel);
                tcpChannel = null;
            }
        }

		public void RemoveIcp()
        {
            if (ipcChannel != null)
            {
                ChannelServices.UnregisterChannel(ipcChannel);
                ipcChannel = null;
            }
        }

        private void CreateService(bool ReturnRemoteExceptions)
        {
            if (!alreadyStarted)
            {
                base.Start(true);
                alreadyStarted = true;
            }
        }

        public string[] Start(ArchiveSvSection config)
        {
            List<string> list = new List<string>();
            if (config.IpcChannel != null)
            {
                if (!string.IsNullOrEmpty(config.IpcChannel.PortName))
                {
                    list.Add(StartIpc(config.IpcChannel.PortName, config.IpcChannel.AllowedUser));
                }
            }
            if (config.TcpChannel != null)
            {
                if (config.TcpChannel.Port != 0)
                {
                    list.Add(StartTcp(config.TcpChannel.Port, config.TcpChannel.Secure, config.TcpChannel.AllowedServer, config.TcpChannel.AllowedUser, config.TcpChannel.Impersonation, config.TcpChannel.Protection));
                }
            }

            return list.ToArray();
        }

		/// <summary>
		/// Returns null for an empty name. It also returns null without touching an existing IPC
		/// channel. Otherwise it replaces that channel. ChannelSecurity runs after the old channel
		/// is removed but before the new one is created, so an unresolvable account leaves no IPC
		/// channel registered.
		/// </summary>
		public string StartIpc(string channelName, string[] allowedUsers)
        {
            if (string.IsNullOrEmpty(channelName))
            {
                return null;
            }
            RemoveIcp();
            CreateService(true);
            Hashtable hashtable = new Hashtable();
            // The same string serves as the channel name and the pipe's port name, which is why
            // the returned URL is built from it alone.
            hashtable.Add("name", channelName);
            hashtable.Add("secure", "true");
            hashtable.Add("portName", channelName);
            CommonSecurityDescriptor commonSecurityDescriptor = ChannelSecurity(allowedUsers);

            BinaryServerFormatterSinkProvider remotingFormatter = new BinaryServerFormatterSinkProvider();
			// Low makes the formatter refuse to deserialize types that remoting classes as needing
			// Full filtering.
			remotingFormatter.TypeFilterLevel = TypeFilterLevel.Low;
			ipcChannel = new IpcServerChannel (hashtable, remotingFormatter, commonSecurityDescriptor);
            // The second argument asks remoting to enforce the channel's security settings.
            ChannelServices.RegisterChannel(ipcChannel, true);
            return "ipc://" + channelName;
        }

        /// <summary>
        /// Convenience overload for callers that do not care whether Everyone was listed; the flag
        /// is discarded.
        /// </summary>
        protected static List<SecurityIdentifier> UserToSID(string[] allowedUser)
        {
            bool allowEveryOne = false;
            return UserToSID(allowedUser, ref allowEveryOne);
        }

        /// <summary>
        /// Translates every account name to a SID in input order. The first name that fails is
        /// logged and rethrown wrapped, so the whole list is rejected. allowEveryOne is only ever
        /// set to true, so the caller's starting value is kept when no entry resolves to the World
        /// (Everyone) SID. A null array throws NullReferenceException from the foreach, outside the
        /// try.
        /// </summary>
        protected static List<SecurityIdentifier> UserToSID(string[] allowedUser, ref bool allowEveryOne)
        {
            List<SecurityIdentifier> list = new List<SecurityIdentifier>();
            foreach (string value in allowedUser)
            {
                try
                {
                    NTAccount nTAccount = new NTAccount(value);
					SecurityIdentifier sid = (SecurityIdentifier)nTAccount.Translate(typeof(SecurityIdentifier));
                    list.Add(sid);
					if (sid.IsWellKnown(WellKnownSidType.WorldSid)) allowEveryOne = true;
                    logger.InfoFormat("allowing user [{0}]", nTAccount);
                }
                catch (Exception ex)
                {
                    string text = $"error allowing user [{value}]: [{ex}]";
                    logger.Error(text);
                    throw new Exception(text, ex);
                }
            }
            return list;
        }

        protected static Dictionary<IPAddress, string> ClientNameToIp(string[] allowedClients)
        {
            // "*" alone lets every address in (null); an empty list lets none in.
            if (allowedClients.Length == 1 && allowedClients[0] == "*")
            {
                return null;
            }
            Dictionary<IPAddress, string> dictionary = new Dictionary<IPAddress, string>(allowedClients.Length);
            foreach (string text in allowedClients)
            {
                try
                {
                    if (IPAddress.TryParse(text, out var address))
                    {
                        if (!dictionary.ContainsKey(address))
                        {
                            dictionary.Add(address, text);
                        }
                        logger.InfoFormat("allowing IP [{0}] for [{1}]", address, text);
                    }
                    else
                    {
                        IPHostEntry hostEntry;
                        // Matched case-insensitively. "loopback" adds IPAddress.Loopback and then
                        // every address DNS returns for this machine's own name.
                        if (string.Equals(text, "loopback", StringComparison.InvariantCultureIgnoreCase))
                        {
							hostEntry = Dns.GetHostEntry(Environment.MachineName);
                            if (!dictionary.ContainsKey(IPAddress.Loopback))
                            {
                                dictionary.Add(IPAddress.Loopback, text);
                            }
                            logger.InfoFormat("allowing IP [{0}] for [{1}]", IPAddress.Loopback, "loopback");
                        }
                        else
                        {
                            hostEntry = Dns.GetHostEntry(text);
                        }
                        foreach (IPAddress iPAddress in hostEntry.AddressList)
                        {
                            if (!dictionary.ContainsKey(iPAddress))
                            {
                                dictionary.Add(iPAddress, text);
                            }
                            logger.InfoFormat("allowing IP [{0}] for [{1}]", iPAddress, text);
                        }
                    }
                }
                catch (Exception ex)
                {
                    string text2 = $"error allowing IP [{text}]: [{ex}]";
                    logger.Error(text2);
                    throw new Exception(text2, ex);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Builds the pipe's descriptor with the current user as owner and Administrators as group.
        /// The current user is allowed read, write, attribute and synchronize rights. The network
        /// SID is denied that same set. Each listed account is allowed FullControl. CommonAcl keeps
        /// ACEs in canonical order, so the deny entry is checked before the allows, and network
        /// logons lose those rights even when a listed account would grant them.
        /// </summary>
        private static CommonSecurityDescriptor ChannelSecurity(string[] allowedUser)
        {
            SecurityIdentifier sid = WindowsIdentity.GetCurrent().User;
			SecurityIdentifier sid2 = new SecurityIdentifier(WellKnownSidType.NetworkSid, null);
			SecurityIdentifier sid3 = new SecurityIdentifier (WellKnownSidType.BuiltinAdministratorsSid, null);
            CommonSecurityDescriptor commonSecurityDescriptor = new CommonSecurityDescriptor(isContainer: false, isDS: true, ControlFlags.None, WindowsIdentity.GetCurrent().User, sid3, null, new DiscretionaryAcl(isContainer: false, isDS: true, 0));
            FileSystemRights fileSystemRights = FileSystemRights.FullControl;
            FileSystemRights rights = FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.ReadPermissions | FileSystemRights.Synchronize;
            commonSecurityDescriptor.DiscretionaryAcl.AddAccess(AccessControlType.Allow, sid, (int)rights, InheritanceFlags.None, PropagationFlags.None);
            commonSecurityDescriptor.DiscretionaryAcl.AddAccess(AccessControlType.Deny, sid2, (int)rights, InheritanceFlags.None, PropagationFlags.None);

			// Resolution errors from UserToSID propagate here, so no descriptor is returned for a
			// partly valid list.
			foreach (var item in UserToSID(allowedUser))
            {
				commonSecurityDescriptor.DiscretionaryAcl.AddAccess(AccessControlType.Allow, item, (int)fileSystemRights, InheritanceFlags.None, PropagationFlags.None);
            }

            return commonSecurityDescriptor;
        }

        /// <summary>
        /// Registers without an authorizer and without requesting security, so AuthChecker never
        /// sees these connections.
        /// </summary>
        public string StartUnsecureTcp(int port)
        {
            return StartTcp(port, secureFlag: false, null, null, TokenImpersonationLevel.None, ProtectionLevel.None);
        }

        public string StartSecureTcp(int port, string[] allowedIPs, string[] allowedUser)
        {
            // Defaults to identification-level impersonation and encrypted, signed traffic.
            return StartTcp(port, secureFlag: true, allowedIPs, allowedUser, TokenImpersonationLevel.Identification, ProtectionLevel.EncryptAndSign);
        }

		public string StartSecureTcp(int port, string[] allowedIPs, string[] allowedUser, TokenImpersonationLevel impLevel, ProtectionLevel protLevel)
        {
            return StartTcp(port, secureFlag: true, allowedIPs, allowedUser, impLevel, protLevel);
        }

        private string StartTcp(int port, bool secureFlag, string[] allowedIPs, string[] allowedUser, TokenImpersonationLevel impLevel, ProtectionLevel protLevel)
        {
            if (port == 0)
            {
                return null;
            }
            RemoveTcp();
            CreateService(ReturnRemoteExceptions: secureFlag);
            string machineName = Environment.MachineName;
            Hashtable hashtable = new Hashtable();
            hashtable.Add("port", port.ToString());
            // bool.ToString gives "True" or "False".
            hashtable.Add("secure", secureFlag.ToString());
            hashtable.Add("portName", uniqueName + "/Archive");
            // The impersonation and protection settings are added only for secure channels.
            if (secureFlag)
            {
                hashtable.Add("tokenImpersonationLevel", impLevel.ToString());
                hashtable.Add("protectionLevel", protLevel.ToString());
            }

            BinaryServerFormatterSinkProvider remotingFormatter = new BinaryServerFormatterSinkProvider();
            remotingFormatter.TypeFilterLevel = TypeFilterLevel.Low;
            if (secureFlag)
            {
                // AuthChecker resolves its lists in its constructor, so a bad address or account
                // throws here, after the old channel was removed and before any new one is
                // registered.
                tcpChannel = new TcpServerChannel(hashtable, remotingFormatter, new AuthChecker(allowedIPs, allowedUser));
            }
            else
            {
                tcpChannel = new TcpServerChannel(hashtable, remotingFormatter);
            }

            ChannelServices.RegisterChannel(tcpChannel, secureFlag);
            return "tcp://" + machineName + ":" + port;
        }

        /// <summary>
        /// Serves as the secure TCP channel's authorizer. The channel asks it about the remote
        /// endpoint on connect and about the caller's identity once authentication completes.
        /// </summary>
        private class AuthChecker : IAuthorizeRemotingConnection
        {
            private bool allowEveryOne;

            /// <summary>
            /// Replaced in the constructor; a null value there means every address is allowed.
            /// </summary>
            private Dictionary<IPAddress, string> allowedClients = new Dictionary<IPAddress, string>();

            private List<SecurityIdentifier> allowedUsers = new List<SecurityIdentifier>();

            private static readonly ILog logger = LogManager.GetLogger("PAMAUDIT");

            public AuthChecker(string[] allowedIPs, string[] allowedUser)
            {
                allowedClients = ArchiveServer.ClientNameToIp(allowedIPs);
                allowedUsers = UserToSID(allowedUser, ref allowEveryOne);
            }

			/// <summary>
			/// Only IPv4 and IPv6 endpoints are considered. Any other address family is rejected.
			/// The lookup needs an exact address match against the resolved dictionary.
			/// </summary>
			public bool IsConnectingEndPointAuthorized(System.Net.EndPoint endPoint)
            {
                if (endPoint.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork || endPoint.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                {
					IPEndPoint ipEndPoint = (IPEndPoint)endPoint;
					if (allowedClients == null)
					{
						logger.InfoFormat("accept connection from [{0}]: everyone allowed", ipEndPoint.Address.ToString());
						return true;
					}
                    if (allowedClients.ContainsKey(ipEndPoint.Address))
                    {
						logger.InfoFormat("accept connection from [{0}]: [{1}] allowed", ipEndPoint.Address, allowedClients[ipEndPoint.Address]);
						return true;
                    }
					logger.WarnFormat("reject connection from [{0}]", ipEndPoint.Address.ToString());
                    return false;
                }
                logger.WarnFormat("reject connection from [{0}]", endPoint.ToString());
                return false;
            }

            /// <summary>
            /// A listed Everyone accepts any identity, authenticated or not. Otherwise the identity
            /// must be authenticated. Its user SID or group SIDs must then match a listed SID,
            /// checked in list order, with the first match accepting. Anything else falls through
            /// to rejection.
            /// </summary>
            public bool IsConnectingIdentityAuthorized(IIdentity identity)
            {
                if (allowEveryOne)
                {
                    logger.InfoFormat("accept connection: user [{0}] allowed", "Everyone");
                    return true;
                }
                if (identity.IsAuthenticated)
                {
                    WindowsIdentity windowsIdentity = identity as WindowsIdentity;
                    for (int i = 0; i < allowedUsers.Count; i++)
                    {
                        if (windowsIdentity.User == allowedUsers[i])
                        {
							logger.InfoFormat("accept connection: user [{0}] allowed", windowsIdentity.Name);
							return true;
                        }
                        if (windowsIdentity.Groups.Contains(allowedUsers[i]))
                        {
                            logger.InfoFormat("accept connection: group [{0}] allowed", windowsIdentity.Name);
                            return true;
                        }
                    }
                }
                logger.WarnFormat("reject connection from authenticated user [{0}]", identity.Name);
                return false;
            }
        }
    }
}
