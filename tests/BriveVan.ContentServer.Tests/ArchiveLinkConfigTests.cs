using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace BriveVan.ContentServer.Tests
{
	public class ArchiveLinkConfigTests
	{
		private static void SetControl(ArchiveLinkConfig page, string name, object control)
		{
			typeof(ArchiveLinkConfig).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, control);
		}

		[Fact]
		public void Sld_send_opens_the_connection_with_a_tls_handshake()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				var page = new ArchiveLinkConfig();
				SetControl(page, "sldServer", new TextBox { Text = "127.0.0.1" });
				SetControl(page, "sldPort", new TextBox { Text = ((IPEndPoint)listener.LocalEndpoint).Port.ToString() });
				SetControl(page, "sldUsername", new TextBox { Text = "sldadmin" });
				SetControl(page, "sldPassword", new TextBox { Text = "secret" });
				SetControl(page, "sldOutput", new HtmlGenericControl("pre"));
				var click = typeof(ArchiveLinkConfig).GetMethod("btnSldSendToSap_Click", BindingFlags.Instance | BindingFlags.NonPublic);
				var send = Task.Run(() => click.Invoke(page, new object[] { null, EventArgs.Empty }));

				int first;
				using (var client = listener.AcceptTcpClient())
				{
					client.ReceiveTimeout = 10000;
					first = client.GetStream().ReadByte();
				}
				Assert.True(send.Wait(30000));

				// 0x16 starts a TLS handshake record; a plain request would start with "POST".
				Assert.Equal(0x16, first);
			}
			finally
			{
				listener.Stop();
			}
		}
	}
}
