// Stands in for Lidgren.Network (gen3), the UDP networking library the game was built with. This is a
// small replacement written from the calls of the game (NetworkManager.cs) and of the matchmaker
// stand-in, not the real library: real UDP sockets, LAN and known-peer discovery, a connect handshake,
// reliable in-order delivery (sequence numbers, acks and resends), pings with latency updates, a
// timeout, unconnected messages and NAT introduction. No router is reachable, so UPnP forwards nothing.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Lidgren.Network
{
    /// <summary>
    /// Runs one background thread that polls a single UDP socket every 10 ms. It parses each
    /// datagram and then runs the heartbeat, under a lock that SendMessage, Connect, Shutdown and
    /// the Connections getter also take. Each datagram starts with a one-byte packet kind. Data
    /// packets carry a sequence number: each is acked, resent until its ack arrives, and held until
    /// the packets before it have arrived. Events become messages in a concurrent queue that the
    /// game drains with ReadMessage; a type not enabled in the configuration is dropped. Sends need
    /// the socket that Start creates.
    /// </summary>
    public enum NetIncomingMessageType
    {
        StatusChanged = 1,
        UnconnectedData = 2,
        Data = 8,
        DiscoveryRequest = 32,
        DiscoveryResponse = 64,
        VerboseDebugMessage = 128,
        DebugMessage = 256,
        WarningMessage = 512,
        ErrorMessage = 1024,
        NatIntroductionSuccess = 2048,
        ConnectionLatencyUpdated = 4096,
        NatIntroductionStarted = 8192
    }

    public enum NetDeliveryMethod : byte
    {
        ReliableUnordered = 34,
        ReliableOrdered = 67
    }

    public enum NetConnectionStatus
    {
        Connected = 5,
        Disconnected = 7
    }

    public enum NetPeerStatus
    {
        NotRunning = 0,
        Running = 2,
        ShutdownRequested = 3
    }

    public class NetException : Exception
    {
        public NetException(string message) : base(message)
        {
        }
    }

    public class NetPeerConfiguration
    {
        // Types delivered without EnableMessageType.
        NetIncomingMessageType enabled = NetIncomingMessageType.StatusChanged | NetIncomingMessageType.Data
            | NetIncomingMessageType.DiscoveryRequest | NetIncomingMessageType.DebugMessage
            | NetIncomingMessageType.WarningMessage | NetIncomingMessageType.ErrorMessage;

        public NetPeerConfiguration(string appIdentifier)
        {
            AppIdentifier = appIdentifier;
        }

        public string AppIdentifier { get; }
        public int Port { get; set; }
        public int MaximumConnections { get; set; } = 32;
        public float PingInterval { get; set; } = 4;
        public bool EnableUPnP { get; set; }

        public void EnableMessageType(NetIncomingMessageType t)
        {
            enabled |= t;
        }

        internal bool IsEnabled(NetIncomingMessageType t) => (enabled & t) == t;

        public NetPeerConfiguration Clone() => (NetPeerConfiguration)MemberwiseClone();
    }

    /// <summary>Bytes written in order: little-endian numbers, strings as a 7-bit length and UTF-8.</summary>
    public class NetOutgoingMessage
    {
        internal readonly List<byte> data = new List<byte>();

        public void Write(byte v) => data.Add(v);
        public void Write(int v) => data.AddRange(BitConverter.GetBytes(v));
        public void Write(long v) => data.AddRange(BitConverter.GetBytes(v));
        public void Write(float v) => data.AddRange(BitConverter.GetBytes(v));
        internal void Write(double v) => data.AddRange(BitConverter.GetBytes(v));

        public void Write(string v)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(v ?? "");
            uint length = (uint)bytes.Length;
            do
            {
                data.Add((byte)(length < 0x80 ? length : (length & 0x7f) | 0x80));
                length >>= 7;
            } while (length != 0);
            data.AddRange(bytes);
        }

        public void Write(IPEndPoint v)
        {
            byte[] address = v.Address.GetAddressBytes();
            Write((byte)address.Length);
            data.AddRange(address);
            data.AddRange(BitConverter.GetBytes((ushort)v.Port));
        }
    }

    public class NetIncomingMessage
    {
        readonly byte[] data;
        int position;

        internal NetIncomingMessage(NetIncomingMessageType type, IPEndPoint sender, byte[] data)
        {
            MessageType = type;
            SenderEndpoint = sender;
            this.data = data;
            LengthBits = data.Length * 8;
        }

        public NetIncomingMessageType MessageType { get; }
        public IPEndPoint SenderEndpoint { get; }
        public int LengthBits { get; set; }

        int Take(int bytes)
        {
            if ((position + bytes) * 8 > LengthBits)
                throw new NetException("Read past the end of the message");
            position += bytes;
            return position - bytes;
        }

        internal byte[] ReadRest() => data.Skip(Take(data.Length - position)).ToArray();

        public byte ReadByte() => data[Take(1)];
        public int ReadInt32() => BitConverter.ToInt32(data, Take(4));
        public long ReadInt64() => BitConverter.ToInt64(data, Take(8));
        public float ReadFloat() => BitConverter.ToSingle(data, Take(4));
        internal double ReadDouble() => BitConverter.ToDouble(data, Take(8));

        public string ReadString()
        {
            int length = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = ReadByte();
                length |= (b & 0x7f) << shift;
                if (b < 0x80) break;
            }
            return Encoding.UTF8.GetString(data, Take(length), length);
        }

        public IPEndPoint ReadIPEndPoint()
        {
            byte length = ReadByte();
            byte[] address = new byte[length];
            Array.Copy(data, Take(length), address, 0, length);
            return new IPEndPoint(new IPAddress(address), BitConverter.ToUInt16(data, Take(2)));
        }
    }

    /// <summary>One remote peer: its handshake state and the reliable channel to it.</summary>
    public class NetConnection
    {
        internal readonly IPEndPoint remote;
        internal readonly bool initiator;
        internal bool connected;
        internal int connectTries;
        internal double lastConnectSent, lastHeard, lastPingSent;
        internal int nextSendSequence, nextReceiveSequence;
        internal readonly Dictionary<int, byte[]> unacked = new Dictionary<int, byte[]>();
        internal readonly Dictionary<int, double> sentAt = new Dictionary<int, double>();
        internal readonly Dictionary<int, byte[]> early = new Dictionary<int, byte[]>();

        internal NetConnection(IPEndPoint remote, bool initiator, double now)
        {
            this.remote = remote;
            this.initiator = initiator;
            lastHeard = now;
            lastPingSent = double.MinValue;
            lastConnectSent = double.MinValue;
        }
    }

    /// <summary>No router answers here: nothing is forwarded and there is no external address.</summary>
    public class NetUPnP
    {
        public bool ForwardPort(int port, string description) => false;
        public IPAddress GetExternalIP() => null;
    }

    public class NetPeer
    {
        enum Packet : byte
        {
            Connect, ConnectResponse, ConnectionEstablished, Disconnect, Data, Ack, Ping, Pong,
            DiscoveryRequest, DiscoveryResponse, Unconnected, NatIntroduction, NatPunch
        }

        const double RESEND_TIME = 0.2, CONNECT_RETRY_TIME = 0.5, CONNECTION_TIMEOUT = 10;
        const int CONNECT_TRIES = 10;

        readonly NetPeerConfiguration config;
        readonly object sync = new object();
        readonly List<NetConnection> connections = new List<NetConnection>();
        readonly ConcurrentQueue<NetIncomingMessage> received = new ConcurrentQueue<NetIncomingMessage>();
        // NAT introduction tokens received, and where the host's first punch of each came from
        readonly HashSet<string> introductions = new HashSet<string>();
        readonly Dictionary<string, IPEndPoint> hostPunches = new Dictionary<string, IPEndPoint>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        Socket socket;
        Thread thread;
        volatile NetPeerStatus status;

        public NetPeer(NetPeerConfiguration c)
        {
            config = c;
            if (c.EnableUPnP)
                UPnP = new NetUPnP();
        }

        public NetPeerStatus Status => status;
        public int Port { get; private set; }
        public NetUPnP UPnP { get; }

        public List<NetConnection> Connections
        {
            get { lock (sync) return connections.FindAll(c => c.connected); }
        }

        public int ConnectionsCount => Connections.Count;

        double Now => clock.Elapsed.TotalSeconds;

        public void Start()
        {
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.EnableBroadcast = true;
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, false); // Mono turns it on: a taken port must fail
            try
            {
                socket.Bind(new IPEndPoint(IPAddress.Any, config.Port));
            }
            catch
            {
                socket.Close(); // port taken
                throw;
            }
            Port = ((IPEndPoint)socket.LocalEndPoint).Port;
            status = NetPeerStatus.Running;
            thread = new Thread(Run) { IsBackground = true, Name = "NetPeer " + Port };
            thread.Start();
        }

        /// <summary>Tells every connection goodbye and closes the socket before returning.</summary>
        public void Shutdown(string bye)
        {
            // Shutdown waits for the network thread, sends the goodbyes and closes the socket
            // itself before returning. Lidgren's Shutdown only sets ShutdownRequested and leaves
            // the rest to its library thread.
            if (status != NetPeerStatus.Running)
                return;
            status = NetPeerStatus.ShutdownRequested;
            thread.Join();
            lock (sync)
            {
                foreach (NetConnection c in connections)
                    Send(c.remote, Packet.Disconnect, m => m.Write(bye));
                connections.Clear();
            }
            socket.Close();
            status = NetPeerStatus.NotRunning;
        }

        public NetIncomingMessage ReadMessage()
        {
            NetIncomingMessage m;
            return received.TryDequeue(out m) ? m : null;
        }

        /// <summary>
        /// The body is empty here: messages are not pooled. In Lidgren, Recycle returns the message
        /// to the peer's pool for reuse.
        /// </summary>
        public void Recycle(NetIncomingMessage m)
        {
        }

        public NetOutgoingMessage CreateMessage() => new NetOutgoingMessage();

        /// <summary>Both delivery methods are sent reliably and in order on one channel.</summary>
        public void SendMessage(NetOutgoingMessage m, List<NetConnection> r, NetDeliveryMethod d, int channel)
        {
            // The channel argument is ignored. Lidgren keeps a separate sequence channel for each
            // delivery method and channel number.
            lock (sync)
            {
                foreach (NetConnection c in r)
                {
                    if (!connections.Contains(c))
                        continue;
                    int sequence = c.nextSendSequence++;
                    c.unacked[sequence] = Build(Packet.Data, p => { p.Write(sequence); p.data.AddRange(m.data); });
                    c.sentAt[sequence] = Now;
                    SendRaw(c.remote, c.unacked[sequence]);
                }
            }
        }

        public void SendUnconnectedMessage(NetOutgoingMessage m, IPEndPoint r)
        {
            Send(r, Packet.Unconnected, p => p.data.AddRange(m.data));
        }

        public void SendDiscoveryResponse(NetOutgoingMessage m, IPEndPoint r)
        {
            Send(r, Packet.DiscoveryResponse, p => { p.Write(config.AppIdentifier); p.data.AddRange(m.data); });
        }

        /// <summary>
        /// Broadcasts the request; it also goes to this machine's loopback, where a broadcast may
        /// not reach a second program.
        /// </summary>
        public void DiscoverLocalPeers(int port)
        {
            Send(new IPEndPoint(IPAddress.Broadcast, port), Packet.DiscoveryRequest, p => p.Write(config.AppIdentifier));
            Send(new IPEndPoint(IPAddress.Loopback, port), Packet.DiscoveryRequest, p => p.Write(config.AppIdentifier));
        }

        public void DiscoverKnownPeer(IPEndPoint ep)
        {
            Send(ep, Packet.DiscoveryRequest, p => p.Write(config.AppIdentifier));
        }

        public NetConnection Connect(IPEndPoint ep)
        {
            lock (sync)
            {
                if (Find(ep) != null)
                    throw new NetException("Already connected to " + ep);
                if (connections.Count >= config.MaximumConnections)
                    throw new NetException("Maximum number of connections reached");
                NetConnection c = new NetConnection(ep, true, Now);
                connections.Add(c);
                return c;
            }
        }

        /// <summary>
        /// Introduces a host and a client to each other (the matchmaker's side): each is told the
        /// other's internal and external address and punches a hole to both; the client reports
        /// success when the host's punch arrives.
        /// </summary>
        public void Introduce(IPEndPoint hostInternal, IPEndPoint hostExternal, IPEndPoint clientInternal, IPEndPoint clientExternal, string token)
        {
            Send(hostExternal, Packet.NatIntroduction, p => { p.Write((byte)1); p.Write(clientInternal); p.Write(clientExternal); p.Write(token); });
            Send(clientExternal, Packet.NatIntroduction, p => { p.Write((byte)0); p.Write(hostInternal); p.Write(hostExternal); p.Write(token); });
        }

        NetConnection Find(IPEndPoint ep) => connections.Find(c => c.remote.Equals(ep));

        static byte[] Build(Packet type, Action<NetOutgoingMessage> write)
        {
            NetOutgoingMessage m = new NetOutgoingMessage();
            m.Write((byte)type);
            write?.Invoke(m);
            return m.data.ToArray();
        }

        void Send(IPEndPoint to, Packet type, Action<NetOutgoingMessage> write = null)
        {
            SendRaw(to, Build(type, write));
        }

        void SendRaw(IPEndPoint to, byte[] packet)
        {
            try
            {
                socket.SendTo(packet, to);
            }
            catch (SocketException)
            {
                // unreachable address (for example no broadcast route): the datagram is lost
            }
        }

        void Deliver(NetIncomingMessageType type, IPEndPoint from, Action<NetOutgoingMessage> write)
        {
            if (!config.IsEnabled(type))
                return;
            NetOutgoingMessage m = new NetOutgoingMessage();
            write?.Invoke(m);
            received.Enqueue(new NetIncomingMessage(type, from, m.data.ToArray()));
        }

        void SetStatus(NetConnection c, NetConnectionStatus s, string reason)
        {
            if (s == NetConnectionStatus.Connected)
                c.connected = true;
            else
                connections.Remove(c);
            Deliver(NetIncomingMessageType.StatusChanged, c.remote, m => { m.Write((byte)s); m.Write(reason); });
        }

        void Run()
        {
            byte[] buffer = new byte[65536];
            while (status == NetPeerStatus.Running)
            {
                try
                {
                    if (socket.Poll(10000, SelectMode.SelectRead))
                    {
                        EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                        int length = socket.ReceiveFrom(buffer, ref from);
                        lock (sync)
                            Receive((IPEndPoint)from, new NetIncomingMessage(0, (IPEndPoint)from, buffer.Take(length).ToArray()));
                    }
                    lock (sync)
                        Heartbeat();
                }
                catch (SocketException)
                {
                    // an earlier datagram was refused (nobody at that port)
                }
                catch (NetException)
                {
                    // malformed datagram
                }
            }
        }

        void Receive(IPEndPoint from, NetIncomingMessage r)
        {
            NetConnection c = Find(from);
            if (c != null)
                c.lastHeard = Now;

            switch ((Packet)r.ReadByte())
            {
                case Packet.Connect:
                    if (r.ReadString() != config.AppIdentifier)
                        break;
                    if (c == null)
                    {
                        if (connections.Count >= config.MaximumConnections)
                            break;
                        c = new NetConnection(from, false, Now);
                        connections.Add(c);
                    }
                    if (!c.initiator)
                        Send(from, Packet.ConnectResponse);
                    break;
                case Packet.ConnectResponse:
                    if (c == null || !c.initiator)
                        break;
                    Send(from, Packet.ConnectionEstablished);
                    if (!c.connected)
                        SetStatus(c, NetConnectionStatus.Connected, "Connected");
                    break;
                case Packet.ConnectionEstablished:
                    if (c != null && !c.connected)
                        SetStatus(c, NetConnectionStatus.Connected, "Connected");
                    break;
                case Packet.Disconnect:
                    if (c != null)
                        SetStatus(c, NetConnectionStatus.Disconnected, r.ReadString());
                    break;
                case Packet.Data:
                    if (c == null)
                        break;
                    if (!c.connected && !c.initiator) // the ConnectionEstablished was lost
                        SetStatus(c, NetConnectionStatus.Connected, "Connected");
                    int sequence = r.ReadInt32();
                    Send(from, Packet.Ack, p => p.Write(sequence));
                    if (sequence >= c.nextReceiveSequence)
                        c.early[sequence] = r.ReadRest();
                    byte[] payload;
                    while (c.early.TryGetValue(c.nextReceiveSequence, out payload))
                    {
                        c.early.Remove(c.nextReceiveSequence++);
                        Deliver(NetIncomingMessageType.Data, from, m => m.data.AddRange(payload));
                    }
                    break;
                case Packet.Ack:
                    int acked = r.ReadInt32();
                    if (c != null && c.unacked.Remove(acked))
                        c.sentAt.Remove(acked);
                    break;
                case Packet.Ping:
                    double sent = r.ReadDouble();
                    Send(from, Packet.Pong, p => p.Write(sent));
                    break;
                case Packet.Pong:
                    float roundtrip = (float)(Now - r.ReadDouble());
                    if (c != null && c.connected)
                        Deliver(NetIncomingMessageType.ConnectionLatencyUpdated, from, m => m.Write(roundtrip));
                    break;
                case Packet.DiscoveryRequest:
                    if (r.ReadString() == config.AppIdentifier)
                        Deliver(NetIncomingMessageType.DiscoveryRequest, from, null);
                    break;
                case Packet.DiscoveryResponse:
                    if (r.ReadString() == config.AppIdentifier)
                    {
                        byte[] response = r.ReadRest();
                        Deliver(NetIncomingMessageType.DiscoveryResponse, from, m => m.data.AddRange(response));
                    }
                    break;
                case Packet.Unconnected:
                    byte[] unconnected = r.ReadRest();
                    Deliver(NetIncomingMessageType.UnconnectedData, from, m => m.data.AddRange(unconnected));
                    break;
                case Packet.NatIntroduction:
                    byte isHost = r.ReadByte();
                    IPEndPoint remoteInternal = r.ReadIPEndPoint(), remoteExternal = r.ReadIPEndPoint();
                    string token = r.ReadString();
                    if (!introductions.Add(token))
                        break; // a repeat
                    Deliver(NetIncomingMessageType.NatIntroductionStarted, from, m => m.Write(token));
                    if (hostPunches.ContainsKey(token)) // the host's punch came first
                        Deliver(NetIncomingMessageType.NatIntroductionSuccess, hostPunches[token], m => m.Write(token));
                    Send(remoteInternal, Packet.NatPunch, p => { p.Write(isHost); p.Write(token); });
                    Send(remoteExternal, Packet.NatPunch, p => { p.Write(isHost); p.Write(token); });
                    break;
                case Packet.NatPunch:
                    byte fromHost = r.ReadByte();
                    string punchToken = r.ReadString();
                    // the host waits for the client to connect; the client takes the host's first
                    // punch, reported after the start of its introduction
                    if (fromHost == 0 || hostPunches.ContainsKey(punchToken))
                        break;
                    hostPunches[punchToken] = from;
                    if (introductions.Contains(punchToken))
                        Deliver(NetIncomingMessageType.NatIntroductionSuccess, from, m => m.Write(punchToken));
                    break;
            }
        }

        /// <summary>Connect retries, resends, pings and timeouts.</summary>
        void Heartbeat()
        {
            double now = Now;
            foreach (NetConnection c in connections.ToList())
            {
                if (!c.connected)
                {
                    if (c.initiator && now - c.lastConnectSent >= CONNECT_RETRY_TIME)
                    {
                        if (c.connectTries++ == CONNECT_TRIES)
                        {
                            SetStatus(c, NetConnectionStatus.Disconnected, "Failed to establish connection");
                            continue;
                        }
                        c.lastConnectSent = now;
                        Send(c.remote, Packet.Connect, p => p.Write(config.AppIdentifier));
                    }
                    else if (!c.initiator && now - c.lastHeard > CONNECTION_TIMEOUT)
                        connections.Remove(c);
                    continue;
                }

                if (now - c.lastHeard > CONNECTION_TIMEOUT)
                {
                    SetStatus(c, NetConnectionStatus.Disconnected, "Connection timed out");
                    continue;
                }
                foreach (int sequence in c.unacked.Keys.ToList())
                {
                    if (now - c.sentAt[sequence] >= RESEND_TIME)
                    {
                        c.sentAt[sequence] = now;
                        SendRaw(c.remote, c.unacked[sequence]);
                    }
                }
                if (now - c.lastPingSent >= config.PingInterval)
                {
                    c.lastPingSent = now;
                    Send(c.remote, Packet.Ping, p => p.Write(now));
                }
            }
        }
    }

    public static class NetUtility
    {
        /// <summary>The address as text, or the host name's first IPv4 address; null if unknown.</summary>
        public static IPAddress Resolve(string host)
        {
            IPAddress address;
            if (IPAddress.TryParse(host, out address))
                return address;
            try
            {
                return Dns.GetHostAddresses(host).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            }
            catch (SocketException)
            {
                return null;
            }
        }

        /// <summary>This machine's first IPv4 address on a working network card, else loopback.</summary>
        public static IPAddress GetMyAddress(out IPAddress mask)
        {
            foreach (NetworkInterface card in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (card.OperationalStatus != OperationalStatus.Up || card.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;
                foreach (UnicastIPAddressInformation info in card.GetIPProperties().UnicastAddresses)
                {
                    if (info.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        mask = info.IPv4Mask;
                        return info.Address;
                    }
                }
            }
            mask = IPAddress.Parse("255.0.0.0");
            return IPAddress.Loopback;
        }
    }
}
