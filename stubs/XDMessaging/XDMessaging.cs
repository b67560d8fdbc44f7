// Stand-in for XDMessaging (Lite), which no registry serves here. Messages pass between processes of
// this machine: every listener binds a UDP socket on 127.0.0.1 and registers its port per channel as a
// file under <temp>/XDMessaging/<channel>/; a broadcaster sends the JSON datagram to every registered port.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using XDMessaging.Entities.Listeners;
using XDMessaging.Messages;

namespace XDMessaging
{
  public enum XDTransportMode
  {
    HighPerformanceUI,
    Compatibility,
    RemoteNetwork
  }

  public class XDMessageEventArgs : EventArgs
  {
    public XDMessageEventArgs(DataGram dataGram) { DataGram = dataGram; }
    public DataGram DataGram { get; }
  }

  public interface IXDBroadcaster
  {
    bool IsAlive { get; }
    void SendToChannel(string channelName, object message);
  }

  public interface IXDListener : IDisposable
  {
    event XDMessageHandler MessageReceived;
    void RegisterChannel(string channelName);
    void UnRegisterChannel(string channelName);
  }

  public class XDMessagingClient
  {
    public XDMessagingClient() : this(Path.Combine(Path.GetTempPath(), "XDMessaging")) { }

    /// <param name="registryFolder">Folder where the listeners register their ports per channel.</param>
    public XDMessagingClient(string registryFolder)
    {
      Broadcasters = new BroadcasterFactory(registryFolder);
      Listeners = new ListenerFactory(registryFolder);
    }

    public BroadcasterFactory Broadcasters { get; }
    public ListenerFactory Listeners { get; }

    public class BroadcasterFactory
    {
      private readonly string _folder;
      internal BroadcasterFactory(string folder) { _folder = folder; }
      /// <summary>
      /// The mode is ignored: every mode gets the loopback UDP broadcaster, whereas XDMessaging
      /// gives each mode its own transport, such as window messages for HighPerformanceUI and files
      /// for Compatibility.
      /// </summary>
      public IXDBroadcaster GetBroadcasterForMode(XDTransportMode mode) => new LocalBroadcaster(_folder);
    }

    public class ListenerFactory
    {
      private readonly string _folder;
      internal ListenerFactory(string folder) { _folder = folder; }
      /// <summary>
      /// The mode is ignored here too, so listeners of every mode receive through the same UDP port
      /// registry that the broadcasters read.
      /// </summary>
      public IXDListener GetListenerForMode(XDTransportMode mode) => new LocalListener(_folder);
    }
  }

  internal static class Wire
  {
    internal static string ChannelFolder(string root, string channel)
    {
      var safe = new string(channel.Select(c => char.IsLetterOrDigit(c) || c == '-' || c == '_' || c == '.' ? c : '_').ToArray());
      return Path.Combine(root, safe);
    }

    internal static byte[] Encode(string channel, object message)
    {
      var envelope = new JObject
      {
        ["Channel"] = channel,
        ["Type"] = message?.GetType().AssemblyQualifiedName,
        ["Message"] = message == null ? JValue.CreateNull() : JToken.FromObject(message)
      };
      return Encoding.UTF8.GetBytes(envelope.ToString(Formatting.None));
    }

    internal static DataGram Decode(byte[] data)
    {
      var envelope = JObject.Parse(Encoding.UTF8.GetString(data));
      var channel = (string)envelope["Channel"];
      var typeName = (string)envelope["Type"];
      var type = typeName == null ? null : Type.GetType(typeName, false);
      if (type == null)
        return new DataGram(channel, envelope["Message"]?.ToString(Formatting.None));
      var message = envelope["Message"].ToObject(type);
      var gramType = typeof(TypedDataGram<>).MakeGenericType(type);
      return (DataGram)Activator.CreateInstance(gramType, channel, message);
    }
  }

  internal sealed class LocalBroadcaster : IXDBroadcaster
  {
    private readonly string _root;
    internal LocalBroadcaster(string root) { _root = root; }

    public bool IsAlive => true;

    public void SendToChannel(string channelName, object message)
    {
      if (string.IsNullOrEmpty(channelName)) throw new ArgumentException("The channel name must be given", nameof(channelName));
      var folder = Wire.ChannelFolder(_root, channelName);
      if (!Directory.Exists(folder)) return;
      var bytes = Wire.Encode(channelName, message);
      using var udp = new UdpClient(AddressFamily.InterNetwork);
      foreach (var file in Directory.GetFiles(folder))
      {
        if (!int.TryParse(Path.GetFileName(file).Split('-').Last(), out var port)) continue;
        try { udp.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, port)); }
        catch (SocketException) { /* listener gone */ }
      }
    }
  }
}

namespace XDMessaging.Messages
{
  public class DataGram
  {
    public DataGram(string channel, string message) { Channel = channel; RawMessage = message; }
    public string Channel { get; }
    /// <summary>JSON text of a message whose type is unknown to this process.</summary>
    public string RawMessage { get; }
    public override string ToString() => $"{Channel}: {RawMessage}";
  }

  public class TypedDataGram<T> : DataGram
  {
    public TypedDataGram(string channel, T message) : base(channel, JsonConvert.SerializeObject(message)) { Message = message; }
    public T Message { get; }
  }
}

namespace XDMessaging.Entities.Listeners
{
  public delegate void XDMessageHandler(object sender, XDMessageEventArgs e);

  /// <summary>Listener on a 127.0.0.1 UDP port that is registered under each channel it listens to.</summary>
  public sealed class LocalListener : IXDListener
  {
    private readonly string _root;
    private readonly UdpClient _udp;
    private readonly ConcurrentDictionary<string, string> _registrations = new ConcurrentDictionary<string, string>();
    private readonly Thread _thread;
    private volatile bool _disposed;

    public event XDMessageHandler MessageReceived;

    public LocalListener(string root)
    {
      _root = root;
      _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
      _thread = new Thread(ReceiveLoop) { IsBackground = true, Name = "XDMessaging listener" };
      _thread.Start();
    }

    private int Port => ((IPEndPoint)_udp.Client.LocalEndPoint).Port;

    public void RegisterChannel(string channelName)
    {
      if (string.IsNullOrEmpty(channelName)) throw new ArgumentException("The channel name must be given", nameof(channelName));
      var folder = Wire.ChannelFolder(_root, channelName);
      Directory.CreateDirectory(folder);
      var file = Path.Combine(folder, $"{Environment.ProcessId}-{Port}");
      File.WriteAllText(file, channelName);
      _registrations[channelName] = file;
    }

    public void UnRegisterChannel(string channelName)
    {
      if (channelName != null && _registrations.TryRemove(channelName, out var file))
        try { File.Delete(file); } catch (IOException) { }
    }

    private void ReceiveLoop()
    {
      var remote = new IPEndPoint(IPAddress.Any, 0);
      while (!_disposed)
      {
        byte[] data;
        try { data = _udp.Receive(ref remote); }
        catch (SocketException) { if (_disposed) return; continue; }
        catch (ObjectDisposedException) { return; }
        DataGram gram;
        try { gram = Wire.Decode(data); }
        catch (JsonException) { continue; }
        // only channels this listener registered (a stale registration file may still point here)
        if (gram.Channel == null || !_registrations.ContainsKey(gram.Channel)) continue;
        // MessageReceived is raised on the background receive thread whatever the mode, while
        // XDMessaging's HighPerformanceUI mode raises it through a window's message loop on the
        // thread that created the listener.
        MessageReceived?.Invoke(this, new XDMessageEventArgs(gram));
      }
    }

    public void Dispose()
    {
      if (_disposed) return;
      _disposed = true;
      foreach (var channel in _registrations.Keys.ToList()) UnRegisterChannel(channel);
      _udp.Dispose();
    }
  }
}
