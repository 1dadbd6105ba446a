// Stands in for the internet matchmaking server of the game's Internet mode (NetworkManager.cs sends to
// the host in Settings' MATCHMAKER_ADDRESS, default "matchmaking.example", UDP port 45295). It runs on
// this machine: it keeps the players who ask for a game, and introduces two with compatible level
// settings to each other by NAT introduction (the one who waited longer hosts). Run it, then set
// MATCHMAKER_ADDRESS to 127.0.0.1 in each game's Settings.xml.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Lidgren.Network;

namespace Matchmaking
{
    public class Matchmaker
    {
        public const int PORT = 45295;

        // Message bytes of NetworkManager.cs: a request, a cancel (sent as DataMessageType.Surrender),
        // and the answer to a request in a format this server does not know ("outdated version").
        const byte REQUEST = 3, CANCEL = 4, OUTDATED = 5, FROM_PLAYER = 1;

        // The level setting is NetCommon.MultiplayerLevel, sent as a byte.
        const byte ANY_LEVEL = 0, RANDOM_LEVEL = 1, SELECT_LEVEL = 2;

        class Waiting
        {
            public IPEndPoint internalEndpoint, externalEndpoint;
            public byte level;
            public int seed;
        }

        readonly NetPeer peer;
        readonly List<Waiting> waiting = new List<Waiting>();
        int introductions;

        public Matchmaker(int port)
        {
            NetPeerConfiguration config = new NetPeerConfiguration("matchmaker");
            config.Port = port;
            config.EnableMessageType(NetIncomingMessageType.UnconnectedData);
            peer = new NetPeer(config);
        }

        public void Start()
        {
            peer.Start();
        }

        public void Shutdown()
        {
            peer.Shutdown("");
        }

        /// <summary>Answers the messages that have arrived.</summary>
        public void Update()
        {
            NetIncomingMessage message;
            while ((message = peer.ReadMessage()) != null)
            {
                if (message.MessageType == NetIncomingMessageType.UnconnectedData)
                {
                    try
                    {
                        Handle(message);
                    }
                    catch (NetException)
                    {
                        Answer(OUTDATED, message.SenderEndpoint); // too short for this format
                    }
                }
                peer.Recycle(message);
            }
        }

        void Handle(NetIncomingMessage message)
        {
            IPEndPoint sender = message.SenderEndpoint;
            byte kind = message.ReadByte();
            if (kind == REQUEST && message.ReadByte() == FROM_PLAYER)
            {
                Waiting player = new Waiting { internalEndpoint = message.ReadIPEndPoint(), externalEndpoint = sender };
                player.level = message.ReadByte();
                if (player.level == SELECT_LEVEL)
                    player.seed = message.ReadInt32();

                waiting.RemoveAll(w => w.externalEndpoint.Equals(sender)); // a repeated search
                Waiting host = waiting.Find(w => Compatible(w, player));
                if (host == null)
                {
                    waiting.Add(player);
                    Console.WriteLine(sender + " waits (level setting " + player.level + ")");
                    return;
                }
                waiting.Remove(host);
                peer.Introduce(host.internalEndpoint, host.externalEndpoint, player.internalEndpoint, player.externalEndpoint, (++introductions).ToString());
                Console.WriteLine("introduced " + host.externalEndpoint + " (host) and " + sender);
            }
            else if (kind == CANCEL)
            {
                IPEndPoint internalEndpoint = message.ReadIPEndPoint();
                waiting.RemoveAll(w => w.externalEndpoint.Equals(sender) || w.internalEndpoint.Equals(internalEndpoint));
                Console.WriteLine(sender + " cancelled");
            }
            else
                Answer(OUTDATED, sender);
        }

        /// <summary>The game's own rule: "Any" plays anything, otherwise the same setting (and seed).</summary>
        static bool Compatible(Waiting a, Waiting b)
        {
            return a.level == ANY_LEVEL || b.level == ANY_LEVEL
                || (a.level == RANDOM_LEVEL && b.level == RANDOM_LEVEL)
                || (a.level == SELECT_LEVEL && b.level == SELECT_LEVEL && a.seed == b.seed);
        }

        void Answer(byte answer, IPEndPoint to)
        {
            NetOutgoingMessage message = peer.CreateMessage();
            message.Write(answer);
            peer.SendUnconnectedMessage(message, to);
        }
    }

    static class Program
    {
        static void Main()
        {
            Matchmaker matchmaker = new Matchmaker(Matchmaker.PORT);
            matchmaker.Start();
            Console.WriteLine("Matchmaker listening on UDP port " + Matchmaker.PORT);
            while (true)
            {
                matchmaker.Update();
                Thread.Sleep(10);
            }
        }
    }
}
