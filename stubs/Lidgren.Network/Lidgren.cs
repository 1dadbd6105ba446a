// Small working replacement of the Lidgren.Network (gen3) calls the game makes (not the real library).
using System;
using System.Collections.Generic;
using System.Net;

namespace Lidgren.Network
{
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
        Connected,
        Disconnected
    }

    public enum NetPeerStatus
    {
        ShutdownRequested = 3
    }

    public class NetException : Exception
    {
    }

    public class NetPeerConfiguration
    {
        public NetPeerConfiguration(string appIdentifier)
        {
        }

        public int Port { get; set; }
        public int MaximumConnections { get; set; }
        public float PingInterval { get; set; }
        public bool EnableUPnP { get; set; }

        public void EnableMessageType(NetIncomingMessageType t)
        {
        }

        public NetPeerConfiguration Clone() => null;
    }

    public class NetIncomingMessage
    {
        public NetIncomingMessageType MessageType => 0;
        public IPEndPoint SenderEndpoint => null;
        public int LengthBits { get; set; }

        public byte ReadByte() => 0;
        public int ReadInt32() => 0;
        public long ReadInt64() => 0;
        public float ReadFloat() => 0;
        public string ReadString() => null;
    }

    public class NetOutgoingMessage
    {
        public void Write(byte v)
        {
        }

        public void Write(int v)
        {
        }

        public void Write(long v)
        {
        }

        public void Write(float v)
        {
        }

        public void Write(string v)
        {
        }

        public void Write(IPEndPoint v)
        {
        }
    }

    public class NetConnection
    {
    }

    public class NetUPnP
    {
        public bool ForwardPort(int port, string description) => true;
        public IPAddress GetExternalIP() => null;
    }

    public class NetPeer
    {
        public NetPeer(NetPeerConfiguration c)
        {
        }

        public NetPeerStatus Status => 0;
        public int Port => 0;
        public NetUPnP UPnP => null;
        public List<NetConnection> Connections => null;
        public int ConnectionsCount => 0;

        public void Start()
        {
        }

        public void Shutdown(string bye)
        {
        }

        public NetIncomingMessage ReadMessage() => null;
        public void Recycle(NetIncomingMessage m)
        {
        }

        public NetOutgoingMessage CreateMessage() => null;
        public void SendMessage(NetOutgoingMessage m, List<NetConnection> r, NetDeliveryMethod d, int channel)
        {
        }

        public void SendUnconnectedMessage(NetOutgoingMessage m, IPEndPoint r)
        {
        }

        public void SendDiscoveryResponse(NetOutgoingMessage m, IPEndPoint r)
        {
        }

        public void DiscoverLocalPeers(int port)
        {
        }

        public void DiscoverKnownPeer(IPEndPoint ep)
        {
        }

        public NetConnection Connect(IPEndPoint ep) => null;
    }

    public static class NetUtility
    {
        public static IPAddress Resolve(string host) => null;
        public static IPAddress GetMyAddress(out IPAddress mask)
        {
            mask = null;
            return null;
        }
    }
}