/*
 * Runs two-player networking over a Lidgren NetPeer: it finds an opponent on the LAN, at a typed
 * address or through a matchmaking server, agrees on a level seed, and then keeps a lockstep turn
 * clock in step with the peer. FindGame builds and starts a fresh peer and puts the manager in
 * Hosting or Searching. Update must then be called every frame; it drains incoming messages into
 * ProcessMessage and drives search refreshes and the NAT timeout. ProcessMessage branches on
 * gameState and knowsIfHost, so one message type means different things while hosting, searching
 * or playing. Once playing, UpdateTurn is stepped each simulation tick and exchanges FinishedTurn
 * messages that carry requested turn lengths, and the Send methods write the same field layouts
 * that ProcessMessage reads back.
 */
#region Using Directives
using System;

using Microsoft.Xna.Framework;

using Lidgren.Network;
using System.Net;
using System.Linq;
#endregion

namespace LSystemSpace
{
    public class NetworkManager
    {
        /// <summary>
        /// Port that a host or Internet peer binds, and the port that LAN discovery and
        /// DiscoverKnownPeer aim at, so both sides must use the same value.
        /// </summary>
        const int PORT_NUMBER = 42735;
        /// <summary>
        /// Floor in seconds for this side's requested turn length, applied before the 1.25 safety
        /// margin, so the smallest request is 0.025.
        /// </summary>
        const float MIN_TURN_TIME = .02f;
        /// <summary>
        /// Turn length in seconds used until turn 3, and the starting value that Init puts in every
        /// requested-time slot and in the ping history.
        /// </summary>
        const float DEFAULT_TURN_TIME = .5f;
        /// <summary>
        /// Seconds between Lidgren pings; the resulting latency readings arrive as
        /// ConnectionLatencyUpdated messages and feed lastPings.
        /// </summary>
        const float PING_INTERVAL = 2.0f;
        const float MIN_LATENCY = .125f;
        const float RANDOM_LATENCY = .25f;
        /// <summary>
        /// Length of the lastPings ring; the array initializer also holds three entries, and the
        /// two must match or the ring index runs past the array.
        /// </summary>
        const int NUM_PINGS = 3;

        /// <summary>
        /// Seconds to wait after a NAT introduction starts before Update gives up, resets and, for
        /// Internet search, searches again.
        /// </summary>
        const float NAT_TIMEOUT = 5.0f;
        /// <summary>
        /// Seconds between repeated FindGame calls while a LAN search is running; a Private search
        /// uses IP_REFRESH_INTERVAL instead.
        /// </summary>
        const float LAN_REFRESH_INTERVAL = 1.0f;
        const float IP_REFRESH_INTERVAL = 5.0f;
        /// <summary>
        /// Phase of the manager; ProcessMessage uses it to pick which handlers run, and Update only
        /// refreshes searches while Searching.
        /// </summary>
        public enum NetworkGameState
        {
            Idle,
            Hosting,
            Searching,
            Playing
        }

        /// <summary>
        /// First byte of every connected data message; the byte is the member's declaration order,
        /// so reordering or inserting members changes what the peer decodes.
        /// </summary>
        public enum DataMessageType
        {
            LevelSeed,
            BuildCommand,
            FinishedTurn,
            StartingPositions,

            Surrender,
            ChatMessage,

            Identity

        }

        /// <summary>
        /// Single shared manager; it stays null until CreateInstance has run.
        /// </summary>
        private static NetworkManager instance;
        public static NetworkManager Instance { get { return instance; } }

        public bool foundHost;
        public string NetworkMessage;
        /// <summary>
        /// Turn the local clock is in, starting at 1; UpdateTurn raises it each time a turn closes.
        /// </summary>
        public int currentTurn;
        /// <summary>
        /// Highest turn the peer has reported finishing; it never drops, because each FinishedTurn
        /// is folded in with Math.Max.
        /// </summary>
        int peerFinishedTurn;
        /// <summary>
        /// Simulation time spent in the current turn, counted in FInt timesteps and reset to 0 when
        /// a turn closes.
        /// </summary>
        public FInt timeThisTurn;
        public bool isHost;
        /// <summary>
        /// True for the current tick when the turn's time has run out but the peer has not yet
        /// finished the previous turn.
        /// </summary>
        public bool lagging;

        /// <summary>
        /// Length of the current turn; it stays at DEFAULT_TURN_TIME until turn 3, after which it
        /// is the larger of the two sides' requests from two closes back.
        /// </summary>
        public FInt turnTime;
        /// <summary>
        /// Turn-length requests kept as a short pipeline: own and peer values for the last and
        /// current turn, plus a peer value that arrived before this side reached that turn.
        /// UpdateTurn shifts them one step each time a turn closes.
        /// </summary>
        float lastTurnRequestedTurnTime;
        float currentTurnRequestedTurnTime;
        float lastTurnPeerRequestedTurnTime;
        float currentTurnPeerRequestedTurnTime;
        float nextTurnPeerRequestedTurnTime;
        /// <summary>
        /// False only during an Internet search, where the role is decided by the connection; while
        /// it is false, the hosting handlers in ProcessMessage also run.
        /// </summary>
        bool knowsIfHost = true;

        /// <summary>
        /// Recent latency readings in seconds, used as a ring of NUM_PINGS entries; the largest one
        /// sets this side's next turn-length request.
        /// </summary>
        public float[] lastPings = { .5f, .5f, .5f };
        int currentPingIndex;

        /// <summary>
        /// Timer and flag for a pending NAT introduction; Update only advances the timer while
        /// NATStarted is set.
        /// </summary>
        float timeSinceNATstarted;
        bool NATStarted;
        
        /// <summary>
        /// Nickname from the peer's Identity message; Init empties it.
        /// </summary>
        public string opponentNickname;

        /// <summary>
        /// Creates the manager on the first call and returns the same one on every later call.
        /// </summary>
        public static NetworkManager CreateInstance()
        {
            if (instance == null)
            {
                instance = new NetworkManager();
            }

            return instance;
        }
        /// <summary>
        /// Private, so CreateInstance is the only way in; FindGame replaces the configuration made
        /// here before it creates any peer.
        /// </summary>
        private NetworkManager()
        {
            config = new NetPeerConfiguration("StarTwine");
            config.Port = PORT_NUMBER;
            Init();
        }

        float timeSinceSearch;

        NetworkGameState gameState;
        /// <summary>
        /// The one live peer, the message Update is currently handling, and the configuration of
        /// the newest peer.
        /// </summary>
        NetPeer peer;
        NetIncomingMessage message;
        NetPeerConfiguration config;

        /// <summary>
        /// Returns the manager to Idle and resets turn, timing and ping state to their defaults,
        /// asking any existing peer to shut down. isHost is not touched, so the role chosen before
        /// FindGame survives FindGame's own call to Init.
        /// </summary>
        public void Init()
        {
            gameState = NetworkGameState.Idle;
            // Shutdown is only requested here; FindGame spins until the peer has left the
            // ShutdownRequested status before it makes a new one.
            if (peer != null)
                peer.Shutdown("");
            opponentNickname = "";
            timeSinceSearch = 0;
            turnTime = FInt.Create(DEFAULT_TURN_TIME);
            lastTurnPeerRequestedTurnTime = DEFAULT_TURN_TIME;
            currentTurnPeerRequestedTurnTime = DEFAULT_TURN_TIME;
            nextTurnPeerRequestedTurnTime = DEFAULT_TURN_TIME;
            lastTurnRequestedTurnTime = DEFAULT_TURN_TIME;
            currentTurnRequestedTurnTime = DEFAULT_TURN_TIME;
            // Turns start at 1 with peerFinishedTurn at 0, so the first turn can close without any
            // FinishedTurn from the peer (0 >= 1 - 1).
            currentTurn = 1;
            // The ping history is seeded with 0.5, so while connected the first requests are 0.5 *
            // 1.25 = 0.625 seconds until real latency readings replace these values.
            lastPings[0] = DEFAULT_TURN_TIME;
            lastPings[1] = DEFAULT_TURN_TIME;
            lastPings[2] = DEFAULT_TURN_TIME;
            peerFinishedTurn = 0;
            NATStarted = false;
            knowsIfHost = true;
        }

        /// <summary>
        /// Drains every queued Lidgren message through ProcessMessage, then runs the NAT timeout
        /// and the periodic search refresh, both measured in deltaT seconds.
        /// </summary>
        public void Update(float deltaT)
        {
            if (peer != null)
            {
                while ((message = peer.ReadMessage()) != null)
                {
                    ProcessMessage(message);
                    // Recycling returns the message to the peer's pool once it has been processed,
                    // so it must not be used after this.
                    peer.Recycle(message);
                }

                if (NATStarted)
                {
                    timeSinceNATstarted += deltaT;
                    // NATStarted is cleared by NatIntroductionSuccess, by a Connected status, by
                    // Init and by Cancel; if none of these happens within NAT_TIMEOUT, the attempt
                    // is dropped.
                    if (timeSinceNATstarted > NAT_TIMEOUT)
                    {
                        // Init clears NATStarted, so the timeout fires once per introduction; for
                        // Internet search, FindGame then builds a new peer and asks the matchmaker
                        // again.
                        Init();
                        if (Settings.Instance.MULTIPLAYER_SEARCH_TYPE == Settings.MultiplayerSearchType.Internet)
                            FindGame();
                        else
                            NetworkMessage = "Unable to connect to player.";
                    }
                }


                if (gameState == NetworkGameState.Searching)
                {
                    if (Settings.Instance.MULTIPLAYER_SEARCH_TYPE == Settings.MultiplayerSearchType.LAN
                        || Settings.Instance.MULTIPLAYER_SEARCH_TYPE == Settings.MultiplayerSearchType.Private)
                    {
                        // FindGame calls Init, which zeroes timeSinceSearch, so a LAN search
                        // repeats discovery about every second and a Private search about every
                        // five.
                        timeSinceSearch += deltaT;
                        if (timeSinceSearch >= (Settings.Instance.MULTIPLAYER_SEARCH_TYPE == Settings.MultiplayerSearchType.LAN ? LAN_REFRESH_INTERVAL : IP_REFRESH_INTERVAL))
                            FindGame();
                    }
                }
            }
        }

        /// <summary>
        /// Advances the lockstep clock by one simulation timestep. A turn only closes when its time
        /// has run out and the peer has reported finishing the previous turn; otherwise lagging is
        /// raised and the clock waits.
        /// </summary>
        public void UpdateTurn(float deltaT)
        {
            lagging = false;

            // timeThisTurn stops growing once it reaches turnTime, so a lagging side just
            // re-checks the peer on later ticks.
            if (timeThisTurn < turnTime)
            {
                timeThisTurn += LSystemGame.F_INT_SIMULATION_TIMESTEP;
            }


            if (timeThisTurn >= turnTime)
            {
                // The peer must have finished turn currentTurn - 1 before this side closes
                // currentTurn, which keeps each side at most one turn ahead of the other.
                if (peerFinishedTurn >= currentTurn - 1)
                {
                    // From turn 3 on, both sides take the larger of the same pair of requests, so
                    // they agree on the length; for example, requests of 0.125 and 0.3 give 0.3 on
                    // each side.
                    if (currentTurn >= 3)
                    {
                        turnTime = FInt.Create(Math.Max(lastTurnRequestedTurnTime, lastTurnPeerRequestedTurnTime)); 
                    }
                    // The shift must come after turnTime is read: a request made when turn N
                    // closes becomes turnTime when turn N + 2 closes.
                    lastTurnRequestedTurnTime = currentTurnRequestedTurnTime;
                    lastTurnPeerRequestedTurnTime = currentTurnPeerRequestedTurnTime;
                    // A peer request that arrived early in nextTurnPeerRequestedTurnTime moves
                    // into the current slot here; the next slot keeps its old value until a new
                    // one is received.
                    currentTurnPeerRequestedTurnTime = nextTurnPeerRequestedTurnTime;

                    // calculate suggested current turn time
                    if (peer.ConnectionsCount > 0)
                    {
                        // Example: readings of 0.08, 0.1 and 0.09 with a 1/60 s frame give 0.1,
                        // unchanged by the frame floor of about 0.033, the 1.0 cap and the 0.02
                        // floor, then 0.125 after the margin. The cap comes before the margin, so
                        // the largest request is 1.25. With no connection, the previous request is
                        // kept.
                        currentTurnRequestedTurnTime = lastPings.Max(); // look back at ping over last 3 times
                        currentTurnRequestedTurnTime = Math.Max(currentTurnRequestedTurnTime, LSystemGame.instance.deltaT * 2.0f); // ugly and hacky, but prevents turn time being less than a frame
                        currentTurnRequestedTurnTime = Math.Min(currentTurnRequestedTurnTime, 1.0f); // arbitrary number, basically a 'last minute effort to get back in sync'
                        currentTurnRequestedTurnTime = Math.Max(currentTurnRequestedTurnTime, MIN_TURN_TIME);
                        currentTurnRequestedTurnTime *= 1.25f; // safety margin
                    }

                    // FinishedTurn carries the turn just closed and this side's request, in the
                    // order ProcessMessage reads them. It goes ReliableOrdered on channel 0 like
                    // BuildCommand, so the peer reads any earlier commands before it.
                    NetOutgoingMessage msg = peer.CreateMessage();
                    msg.Write((byte)DataMessageType.FinishedTurn);
                    msg.Write(currentTurn);
                    msg.Write(currentTurnRequestedTurnTime);
                    peer.SendMessage(msg, peer.Connections, NetDeliveryMethod.ReliableOrdered, 0);

                    // Commands run for the turn before the one closing, a turn the peer has
                    // already reported finished, so both sides run the same turn's commands when
                    // they close the same turn.
                    foreach (NetworkedPlayer player in LSystemGame.instance.players)
                    {
                        player.ExecuteCommands(currentTurn - 1);
                    }

                    currentTurn++;
                    timeThisTurn = FInt.Create(0);

                    // Starting positions go out once, right after turn 2 closes; the receiving
                    // side only accepts them while its own turn is at most 5.
                    if (currentTurn == 3)
                    {
                        SendStartingPositions();
                    }
                }
                else
                {
                    lagging = true;
                }
            }

            
        }

        /// <summary>
        /// Dispatches one incoming message by phase. The hosting block runs while Hosting or while
        /// the role is still unknown. The searching and playing blocks exclude each other but not
        /// the hosting block, so during an Internet search one message can reach both the hosting
        /// and the searching handlers. Log messages are printed in every phase, and any
        /// NetException raised while reading is swallowed, so the rest of that message is skipped.
        /// </summary>
        public void ProcessMessage(NetIncomingMessage message)
        {
            try
            {
                if (gameState == NetworkGameState.Hosting || knowsIfHost == false)
                {
                    switch (message.MessageType)
                    {
                        case NetIncomingMessageType.StatusChanged:
                            // A StatusChanged message starts with the new status byte; for
                            // Connected, a reason string follows, which is printed below.
                            NetConnectionStatus status = (NetConnectionStatus)message.ReadByte();

                            Console.WriteLine("Received status changed message: " + status);

                            if (status == NetConnectionStatus.Connected)
                            {
                                NATStarted = false;
                                NetworkMessage = "Player found! Connecting...";
                                // The side that sees the connection come up here becomes host; in
                                // Internet matches this is what settles the role while knowsIfHost
                                // is still false.
                                isHost = true;
                                knowsIfHost = true;
                                gameState = NetworkGameState.Hosting;

                                Console.WriteLine(message.ReadString());

                                int seed;
                                NetOutgoingMessage msg = peer.CreateMessage();

                                // The host picks a fresh random seed unless it is set to a chosen
                                // level, in which case it sends the browser's selected seed.
                                if (Settings.Instance.MULTIPLAYER_LEVEL != NetCommon.MultiplayerLevel.SelectLevel)
                                    seed = LevelBrowser.Instance.r.Next();
                                else
                                    seed = LevelBrowser.Instance.selectedSeed;


                                // Layout is type byte, level-mode byte, then seed; the searching
                                // side checks for 48 bits before reading it.
                                msg.Write((byte)DataMessageType.LevelSeed);
                                msg.Write((byte)Settings.Instance.MULTIPLAYER_LEVEL);
                                msg.Write(seed);

                                peer.SendMessage(msg, peer.Connections, NetDeliveryMethod.ReliableOrdered, 0);

                                Console.WriteLine("Sending seed");
                                // With NoLevel the host does not start yet. It waits for the
                                // client's LevelSeed reply, which may carry the client's own
                                // chosen seed, and starts in the Data case below.
                                if (Settings.Instance.MULTIPLAYER_LEVEL != NetCommon.MultiplayerLevel.NoLevel)
                                {
                                    gameState = NetworkGameState.Playing;
                                    isHost = true;
                                    LSystemGame.instance.InitializeLevel(false, false, null, seed);
                                }
                            }
                            break;
                        case NetIncomingMessageType.DiscoveryRequest:
                            // Internet games are paired by the matchmaker, so discovery requests
                            // get no answer in that mode.
                            if (Settings.Instance.MULTIPLAYER_SEARCH_TYPE == Settings.MultiplayerSearchType.Internet)
                                break;
                            NetOutgoingMessage response = peer.CreateMessage();
                            // The reply marks the host with this string and its level mode; the
                            // seed follows only for SelectLevel, and the client reads it only in
                            // that case.
                            response.Write("StarTwineHost");
                            response.Write((byte)Settings.Instance.MULTIPLAYER_LEVEL);
                            if(Settings.Instance.MULTIPLAYER_LEVEL == NetCommon.MultiplayerLevel.SelectLevel)
                            {
                                response.Write(LevelBrowser.Instance.selectedSeed);
                            }
                            peer.SendDiscoveryResponse(response, message.SenderEndpoint);


                            Console.WriteLine("Sending discovery response");
                            break;
                        case NetIncomingMessageType.Data:
                            Console.WriteLine("Received Data");
                            int requiredLengthBits = 8;
                            if (message.LengthBits >= requiredLengthBits)
                            {
                                DataMessageType messageType = (DataMessageType)message.ReadByte();
                                switch(messageType)
                                {
                                    case DataMessageType.LevelSeed:
                                        // The client's reply is the type byte plus a 32-bit seed,
                                        // 40 bits in all, with no level-mode byte.
                                        requiredLengthBits = 40;
                                        if (message.LengthBits >= requiredLengthBits)
                                        {
                                            int receivedSeed = message.ReadInt32();
                                            gameState = NetworkGameState.Playing;
                                            isHost = true;
                                            // The host starts on the seed the client sent back,
                                            // which covers the NoLevel case where it did not start
                                            // when the connection came up.
                                            LSystemGame.instance.InitializeLevel(false, false, null, receivedSeed);
                                        }
                                        break;
                                }
                            }
                            break;
                    }
                }

                if (gameState == NetworkGameState.Searching)
                {
                    switch (message.MessageType)
                    {
                        case NetIncomingMessageType.StatusChanged:
                            Console.WriteLine("Received status changed message: " + ((NetConnectionStatus)message.ReadByte()).ToString());
                            break;

                        case NetIncomingMessageType.Data:
                            Console.WriteLine("Received Data");
                            int requiredLengthBits = 8;
                            if (message.LengthBits >= requiredLengthBits)
                            {
                                // Before play starts, only a LevelSeed from the host is acted on;
                                // other data is ignored.
                                if (message.ReadByte() == (byte)DataMessageType.LevelSeed)
                                {
                                    // 8-bit type, 8-bit level mode and 32-bit seed.
                                    requiredLengthBits = 48;
                                    if (message.LengthBits >= requiredLengthBits)
                                    {
                                        NetCommon.MultiplayerLevel levelMode = (NetCommon.MultiplayerLevel)message.ReadByte();

                                        NetCommon.MultiplayerLevel mySettings = Settings.Instance.MULTIPLAYER_LEVEL;

                                        // The check below passes when either side is NoLevel, when
                                        // both are Random, or when both are SelectLevel with the
                                        // same seed; for example, Random against SelectLevel is
                                        // turned down and the client stays Searching.
                                        int seed = message.ReadInt32();

                                        // only accept a host with compatible level settings
                                        if (mySettings == NetCommon.MultiplayerLevel.NoLevel
                                            || levelMode == NetCommon.MultiplayerLevel.NoLevel
                                            || (mySettings == NetCommon.MultiplayerLevel.Random && levelMode == NetCommon.MultiplayerLevel.Random)
                                            || (mySettings == NetCommon.MultiplayerLevel.SelectLevel && levelMode == NetCommon.MultiplayerLevel.SelectLevel && seed == LevelBrowser.Instance.selectedSeed))
                                        {
                                            // A client set to SelectLevel plays its own selected
                                            // seed, which only differs from the host's when the
                                            // host is NoLevel; the reply tells the host which seed
                                            // to start.
                                            if(Settings.Instance.MULTIPLAYER_LEVEL == NetCommon.MultiplayerLevel.SelectLevel)
                                                seed = LevelBrowser.Instance.selectedSeed;

                                            // The reply uses the 40-bit type-plus-seed layout that
                                            // the host's LevelSeed case expects.
                                            NetOutgoingMessage msg = peer.CreateMessage();

                                            msg.Write((byte)DataMessageType.LevelSeed);
                                            msg.Write(seed);
                                            
                                            peer.SendMessage(msg, peer.Connections, NetDeliveryMethod.ReliableOrdered, 0);
                                            gameState = NetworkGameState.Playing;
                                            // isHost false here later routes this side's incoming
                                            // BuildCommands to players[0].
                                            isHost = false;
                                            LSystemGame.instance.InitializeLevel(false, false, null, seed);
                                        }
                                    }
                                }
                            }
                            break;

                        case NetIncomingMessageType.UnconnectedData:
                            if (message.LengthBits >= 8)
                            {
                                if (message.ReadByte() == (byte)5)
                                {
                                    NetworkMessage = "You are using an outdated version.\nPlease update to the newest version before playing online.";
                                }
                            }
                            break;

                        case NetIncomingMessageType.DiscoveryResponse:
                            // Discovery replies are only used for LAN and Private search; Internet
                            // pairing goes through NAT introduction instead.
                            if (Settings.Instance.MULTIPLAYER_SEARCH_TYPE != Settings.MultiplayerSearchType.Internet)
                            {
                                if (message.ReadString().Equals("StarTwineHost"))
                                {
                                    // Because || and && short-circuit, ReadInt32 is only reached
                                    // when both sides are SelectLevel, which is exactly when the
                                    // host wrote a seed after the level byte.
                                    NetCommon.MultiplayerLevel levelMode = (NetCommon.MultiplayerLevel)message.ReadByte();

                                    NetCommon.MultiplayerLevel mySettings = Settings.Instance.MULTIPLAYER_LEVEL;

                                    // only accept a host with compatible level settings
                                    if (!(mySettings == NetCommon.MultiplayerLevel.NoLevel
                                        || levelMode == NetCommon.MultiplayerLevel.NoLevel
                                        || (mySettings == NetCommon.MultiplayerLevel.Random && levelMode == NetCommon.MultiplayerLevel.Random)
                                        || (mySettings == NetCommon.MultiplayerLevel.SelectLevel
                                            && levelMode == NetCommon.MultiplayerLevel.SelectLevel
                                            && LevelBrowser.Instance.selectedSeed == message.ReadInt32())))
                                    {
                                        break;
                                    }

                                    // Connecting does not change gameState; the switch to Playing
                                    // waits for the host's LevelSeed in the Data case above.
                                    peer.Connect(message.SenderEndpoint);
                                    // The next refresh is put off so that it does not drop this
                                    // connection.
                                    timeSinceSearch = 0;
                                    NetworkMessage = "Game found! Connecting...";
                                }
                            }
                            break;
                        // The matchmaker has started introducing this peer to another; setting
                        // NATStarted arms the timeout in Update.
                        case NetIncomingMessageType.NatIntroductionStarted:
                            NetworkMessage = "Player found! Connecting...";
                            timeSinceNATstarted = 0;
                            NATStarted = true;
                            break;
                        // After the introduction this side dials the peer and takes the client
                        // role, which stops the hosting handlers from running alongside the
                        // searching ones.
                        case NetIncomingMessageType.NatIntroductionSuccess:
                            NATStarted = false;
                            peer.Connect(message.SenderEndpoint);
                            NetworkMessage = "Player found! Connecting...";
                            knowsIfHost = true;
                            isHost = false;
                            break;
                    }
                }
                else if (gameState == NetworkGameState.Playing)
                {
                    switch (message.MessageType)
                    {
                        case NetIncomingMessageType.Data:
                            // Each data branch checks the bit length it needs before reading and
                            // breaks out on shorter messages.
                            if (message.LengthBits < 8) break;
                            DataMessageType messageType = (DataMessageType)message.ReadByte();
                            if (messageType == DataMessageType.BuildCommand)
                            {
                                // 240 bits = type byte 8 + turn 32 + entity byte 8 + three 64-bit
                                // coordinates, the layout SendBuildCommand writes.
                                if (message.LengthBits < 240) break;

                                // command received
                                BuildCommand command = new BuildCommand();
                                command.turn = message.ReadInt32();
                                command.whichEntity = message.ReadByte();
                                // Coordinates travel as FInt raw values, matching the RawValue
                                // writes on the sending side.
                                command.fPos.X = FInt.Create(message.ReadInt64(), false);
                                command.fPos.Y = FInt.Create(message.ReadInt64(), false);
                                command.fPos.Z = FInt.Create(message.ReadInt64(), false);

                                // On a client the opponent is the host's player in slot 0; the
                                // host stores the client's commands in slot 1.
                                if (isHost == false)
                                {
                                    ((NetworkedPlayer)LSystemGame.instance.players[0]).AddCommand(command);
                                }
                                else
                                {
                                    if (isHost == true)
                                    {
                                        // received command from client
                                        ((NetworkedPlayer)LSystemGame.instance.players[1]).AddCommand(command);
                                    }
                                }
                            }
                            else if(messageType == DataMessageType.FinishedTurn)
                            {
                                // 40 bits covers the type byte and the turn number.
                                if (message.LengthBits < 40) break;
                                // received finished turn from opponent
                                peerFinishedTurn = Math.Max(peerFinishedTurn, message.ReadInt32());
                                // The requested time is filed by how far the peer's finished turn
                                // is from this side's turn: equal goes to the next slot, one
                                // behind to the current slot, two behind to the last slot, and
                                // anything older is not read. For example, at currentTurn 7 a peer
                                // at 6 fills currentTurnPeerRequestedTurnTime.
                                if (peerFinishedTurn == currentTurn)
                                {
                                    nextTurnPeerRequestedTurnTime = message.ReadFloat();
                                }
                                if (peerFinishedTurn == currentTurn - 1)
                                {
                                    currentTurnPeerRequestedTurnTime = message.ReadFloat();
                                }
                                else if (peerFinishedTurn == currentTurn - 2)
                                {
                                    lastTurnPeerRequestedTurnTime = message.ReadFloat();
                                }
                            }
                            else if (messageType == DataMessageType.StartingPositions && currentTurn <= 5)
                            {
                                // 393 bits is the type byte plus six 64-bit values (392 bits) plus
                                // at least the start of the nickname string.
                                if (message.LengthBits < 393) break;

                                FVector3 energyNodeStartPositionSuggestion;
                                energyNodeStartPositionSuggestion.X = FInt.Create(message.ReadInt64(), false);
                                energyNodeStartPositionSuggestion.Y = FInt.Create(message.ReadInt64(), false);
                                energyNodeStartPositionSuggestion.Z = FInt.Create(message.ReadInt64(), false);

                                FVector3 defenderStartPositionSuggestion;
                                defenderStartPositionSuggestion.X = FInt.Create(message.ReadInt64(), false);
                                defenderStartPositionSuggestion.Y = FInt.Create(message.ReadInt64(), false);
                                defenderStartPositionSuggestion.Z = FInt.Create(message.ReadInt64(), false);

                                // With two players the opponent is the other index: 0 gives 1, and
                                // 1 gives 0.
                                int opponentIndex = (LSystemGame.instance.userPlayerIndex + 1) % 2;

                                Entity energyNode = LSystemGame.instance.players[opponentIndex].entities[Entity.ENERGY_NODE][0];
                                Entity defender = LSystemGame.instance.players[opponentIndex].entities[Entity.DEFENDER][0];


                                // The opponent's first energy node and first defender are moved to
                                // the positions the peer reported.
                                energyNode.fPos = energyNodeStartPositionSuggestion;
                                defender.fPos = defenderStartPositionSuggestion;

                                string name = message.ReadString();
                                LSystemGame.instance.players[opponentIndex].name = name;
                                LSystemGame.instance.players[opponentIndex].possessiveName = name + "'s";
                            }
                            else if (messageType == DataMessageType.Surrender)
                            {
                                // A surrender from the peer ends the game as a win for this side,
                                // setting the same three flags as a disconnect below.
                                LSystemGame.instance.hasNotifiedOfGameOver = false;
                                LSystemGame.instance.gameOver = true;
                                LSystemGame.instance.victory = true;

                                ChatArea.WriteLine(LSystemGame.instance.players[(LSystemGame.instance.userPlayerIndex + 1) % 2].name + " surrendered");
                            }
                            else if (messageType == DataMessageType.ChatMessage)
                            {
                                if (message.LengthBits <= 16) break;
                                // The text is shown under the opponent player's name, not under
                                // opponentNickname.
                                ChatArea.WriteLine(LSystemGame.instance.players[(LSystemGame.instance.userPlayerIndex + 1) % 2].name + ": " + message.ReadString());
                            }
                            else if (messageType == DataMessageType.Identity)
                            {
                                if (message.LengthBits <= 16) break;
                                // Identity only updates opponentNickname; player names come from
                                // StartingPositions.
                                opponentNickname = message.ReadString();
                            }
                            break;
                        case NetIncomingMessageType.ConnectionLatencyUpdated:
                            if (message.LengthBits < 32) break;
                            // Each reading overwrites the next slot in turn: index 0, 1, 2, then
                            // back to 0.
                            lastPings[currentPingIndex] = message.ReadFloat();
                            currentPingIndex = (currentPingIndex + 1) % NUM_PINGS;
                            break;


                        case NetIncomingMessageType.StatusChanged:
                            NetConnectionStatus status = (NetConnectionStatus)message.ReadByte();
                            Console.WriteLine("Received status changed message: " + status);
                            // A disconnect during play counts as a win if the game is still
                            // running; after game over it is only reported.
                            if (status == NetConnectionStatus.Disconnected)
                            {
                                if (LSystemGame.instance.gameOver == false)
                                {
                                    LSystemGame.instance.hasNotifiedOfGameOver = false;
                                    LSystemGame.instance.gameOver = true;
                                    LSystemGame.instance.victory = true;

                                    ChatArea.WriteLine(LSystemGame.instance.players[(LSystemGame.instance.userPlayerIndex + 1) % 2].name + " disconnected");
                                }
                                else
                                {
                                    ChatArea.WriteLine(LSystemGame.instance.players[(LSystemGame.instance.userPlayerIndex + 1) % 2].name + " has left the game.");
                                }
                            }
                            break;
                    }
                }

                // These log types are printed in every phase, after the phase handlers have run.
                switch (message.MessageType)
                {
                    case NetIncomingMessageType.VerboseDebugMessage:
                    case NetIncomingMessageType.DebugMessage:
                    case NetIncomingMessageType.WarningMessage:
                    case NetIncomingMessageType.ErrorMessage:
                        Console.WriteLine(message.ReadString());
                        break;
                }
            }
            catch (NetException)
            {
            }
        }

        /// <summary>
        /// Starts a new search or hosting session from scratch. Init resets state and requests the
        /// old peer's shutdown, a new configuration is built for the chosen search type, a fresh
        /// peer is started, and then a discovery, a known-peer probe or a matchmaker request is
        /// sent. If a peer fails to start, NetworkMessage becomes "Network Error" and gameState
        /// stays Idle from Init. Update also calls this on refreshes and NAT timeouts.
        /// </summary>
        public void FindGame()
        {
            NetworkMessage = "Searching for a game...";

            Init();

            // Lidgren peers only connect to peers with the same application identifier, so this
            // string must match on both sides. The enabled types are the ones ProcessMessage
            // handles during search and play.
            config = new NetPeerConfiguration("Star-Twine");
            config.EnableMessageType(NetIncomingMessageType.DiscoveryResponse);
            config.EnableMessageType(NetIncomingMessageType.ConnectionLatencyUpdated);

            if (Settings.Instance.MULTIPLAYER_SEARCH_TYPE == Settings.MultiplayerSearchType.Internet)
            {
                config.EnableMessageType(NetIncomingMessageType.NatIntroductionSuccess);
                config.EnableMessageType(NetIncomingMessageType.NatIntroductionStarted);
                config.EnableMessageType(NetIncomingMessageType.UnconnectedData);
            }

            // At most one connection, so a peer that is already paired turns away others.
            config.MaximumConnections = 1;

            // Hosts and Internet peers bind the fixed port; LAN and Private clients keep the
            // configuration's default port.
            if (isHost || Settings.Instance.MULTIPLAYER_SEARCH_TYPE == Settings.MultiplayerSearchType.Internet)
                config.Port = PORT_NUMBER;

            config.PingInterval = PING_INTERVAL;

            bool UPnPenabled = false;

            if (peer != null)
            {
                // Spins until the old peer has left ShutdownRequested, since Init only asked it to
                // shut down.
                do { } while (peer.Status == NetPeerStatus.ShutdownRequested);
            }

            // For Internet play, a UPnP forward of the fixed port is tried first. If that or
            // starting throws, the peer is rebuilt without UPnP on port 0, which lets the system
            // choose the port.
            if (Settings.Instance.MULTIPLAYER_SEARCH_TYPE == Settings.MultiplayerSearchType.Internet)
            {
                try
                {
                    config.EnableUPnP = true;
                    peer = new NetPeer(config);
                    peer.UPnP.ForwardPort(PORT_NUMBER, "Star-Twine");
                    peer.Start();
                }
                catch (Exception exc)
                {
                    peer.Shutdown("");
                    // Clone gives a configuration that can be edited again for the replacement
                    // peer.
                    config = config.Clone();
                    config.EnableUPnP = false;
                    config.Port = 0;
                    peer = new NetPeer(config);
                    try
                    {
                        peer.Start();
                    }
                    catch
                    {
                        NetworkMessage = "Network Error";
                        return;
                    }


                    Console.WriteLine(exc.ToString());
                }
            }
            else if (Settings.Instance.MULTIPLAYER_SEARCH_TYPE == Settings.MultiplayerSearchType.Private && isHost)
            {
                // A Private host also tries UPnP but keeps the fixed port when it falls back,
                // because clients probe that port directly; the forward result is kept to choose
                // the waiting text.
                try
                {
                    config.EnableUPnP = true;
                    peer = new NetPeer(config);
                    peer.Start();
                }
                catch
                {
                    peer.Shutdown("");
                    config = config.Clone();
                    config.EnableUPnP = false;
                    peer = new NetPeer(config);
                    try
                    {
                        peer.Start();
                    }
                    catch
                    {
                        NetworkMessage = "Network Error";
                        return;
                    }
                }
                try
                {
                    UPnPenabled = peer.UPnP.ForwardPort(PORT_NUMBER, "Star-Twine");
                }
                catch (Exception exc)
                {
                    Console.WriteLine(exc.ToString());
                }
            }
            else
            {
                try
                {
                    // LAN hosts, LAN clients and Private clients start a plain peer.
                    peer = new NetPeer(config);
                    peer.Start();
                }
                catch
                {
                    NetworkMessage = "Network Error";
                    return;
                }
            }


            try
            {


                switch (Settings.Instance.MULTIPLAYER_SEARCH_TYPE)
                {
                    case Settings.MultiplayerSearchType.LAN:

                        // A LAN host only waits; a client broadcasts a discovery on the fixed port
                        // and connects from the DiscoveryResponse handler.
                        if (isHost)
                        {

                            NetworkMessage = "Waiting for a player to join...";
                            Console.WriteLine("Hosting on port " + PORT_NUMBER);
                        }
                        else
                        {

                            peer.DiscoverLocalPeers(PORT_NUMBER);
                            knowsIfHost = true;
                        }
                        break;

                    case Settings.MultiplayerSearchType.Private:

                        if (isHost)
                        {
                            try
                            {
                                // The waiting text shows the router's external address when UPnP
                                // can report it; otherwise it gives advice that depends on whether
                                // the port forward succeeded.
                                IPAddress ip = peer.UPnP.GetExternalIP();
                                if (ip != null)
                                {
                                    NetworkMessage = "Waiting for a player to join...\n (Your IP is " + ip + ")";
                                }
                                else
                                {
                                    if (UPnPenabled)
                                    {
                                        NetworkMessage = "Waiting for a player to join...";

                                    }
                                    else
                                    {
                                        NetworkMessage = "                          Waiting for a player to join...\n"
                                            + "(Make sure UPnP is enabled on your router, or forward port " + PORT_NUMBER + " )";
                                    }

                                }

                            }
                            catch
                            {
                                NetworkMessage = "                          Waiting for a player to join...\n"
                                    + "(Make sure UPnP is enabled on your router, or forward port " + PORT_NUMBER + " )";
                            }

                            Console.WriteLine("Hosting on port " + PORT_NUMBER);
                        }
                        else
                        {
                            try
                            {

                                // The typed address is probed on the fixed port. A malformed
                                // address shows an error instead of throwing, and Update keeps
                                // retrying every IP_REFRESH_INTERVAL while Searching.
                                IPAddress opponentIP = IPAddress.Parse(Settings.Instance.HOST_ADDRESS);
                                peer.DiscoverKnownPeer(new IPEndPoint(opponentIP, PORT_NUMBER));
                            }
                            catch (FormatException)
                            {
                                NetworkMessage = "Invalid IP Address";
                            }

                        }
                        break;

                    case Settings.MultiplayerSearchType.Internet:

                        // The matchmaker request is two leading bytes, this peer's local endpoint,
                        // its level mode, and the selected seed only for SelectLevel.
                        NetOutgoingMessage toMatchmaker = peer.CreateMessage();
                        toMatchmaker.Write((byte)3);
                        toMatchmaker.Write((byte)1); // i am not matchmaker
                        IPAddress mask;
                        toMatchmaker.Write(new IPEndPoint(
                            NetUtility.GetMyAddress(out mask), peer.Port));
                        toMatchmaker.Write((byte)Settings.Instance.MULTIPLAYER_LEVEL);
                        if(Settings.Instance.MULTIPLAYER_LEVEL == NetCommon.MultiplayerLevel.SelectLevel)
                        {
                            toMatchmaker.Write(LevelBrowser.Instance.selectedSeed);
                        }

                        try
                        {
                            // A failure to resolve or send only changes the message; the search
                            // state is still set below.
                            IPEndPoint masterServer = new IPEndPoint(
                            NetUtility.Resolve(Settings.Instance.MATCHMAKER_ADDRESS)
                            , 45295);
                            peer.SendUnconnectedMessage(toMatchmaker, masterServer);
                        }
                        catch(Exception)
                        {
                            NetworkMessage = "Can't connect to matchmaking server";
                        }

                        // The role stays unknown until a connection forms, so ProcessMessage runs
                        // the hosting handlers alongside the searching ones.
                        knowsIfHost = false;
                        break;
                }

                // For every search type the final phase depends only on isHost.
                if (isHost)
                {
                    gameState = NetworkGameState.Hosting;
                }
                else
                {
                    gameState = NetworkGameState.Searching;
                }
            }
            catch
            {
                NetworkMessage = "Network Error";
            }


        }


        /// <summary>
        /// Sends a local build command in the 240-bit layout the Playing data handler reads; with
        /// no connection it returns without sending. Because it goes ReliableOrdered on channel 0,
        /// it reaches the peer before any later FinishedTurn.
        /// </summary>
        public void SendBuildCommand(BuildCommand command)
        {
            if(peer.ConnectionsCount == 0)
            {
                return;
            }

            NetOutgoingMessage msg = peer.CreateMessage();
            msg.Write((byte)DataMessageType.BuildCommand);
            msg.Write(command.turn);
            msg.Write((byte)command.whichEntity);
            msg.Write(command.fPos.X.RawValue);
            msg.Write(command.fPos.Y.RawValue);
            msg.Write(command.fPos.Z.RawValue);
            peer.SendMessage(msg, peer.Connections, NetDeliveryMethod.ReliableOrdered, 0);
        }

        /// <summary>
        /// Sends the positions of this side's first energy node and first defender, followed by its
        /// nickname; UpdateTurn calls it once, when turn 3 begins.
        /// </summary>
        public void SendStartingPositions()
        {
            if (peer.ConnectionsCount == 0)
            {
                return;
            }
            Entity energyNode = LSystemGame.instance.UserPlayer.entities[Entity.ENERGY_NODE][0];
            Entity defender = LSystemGame.instance.UserPlayer.entities[Entity.DEFENDER][0];
            NetOutgoingMessage msg = peer.CreateMessage();
            msg.Write((byte)DataMessageType.StartingPositions);
            msg.Write(energyNode.fPos.X.RawValue);
            msg.Write(energyNode.fPos.Y.RawValue);
            msg.Write(energyNode.fPos.Z.RawValue);
            msg.Write(defender.fPos.X.RawValue);
            msg.Write(defender.fPos.Y.RawValue);
            msg.Write(defender.fPos.Z.RawValue);
            msg.Write(Settings.Instance.MULTIPLAYER_NICKNAME);
            peer.SendMessage(msg, peer.Connections, NetDeliveryMethod.ReliableOrdered, 0);
        }

        /// <summary>
        /// Tells the peer that this side has given up; the peer records a win.
        /// </summary>
        public void SendSurrenderMessage()
        {
            if (peer.ConnectionsCount == 0)
            {
                return;
            }

            NetOutgoingMessage msg = peer.CreateMessage();
            msg.Write((byte)DataMessageType.Surrender);
            peer.SendMessage(msg, peer.Connections, NetDeliveryMethod.ReliableOrdered, 0);
        }

        /// <summary>
        /// The line is written to the local chat first, so it shows even without a connection. Chat
        /// and Identity go ReliableUnordered, so unlike build commands they may arrive out of order
        /// relative to other messages.
        /// </summary>
        public void SendChatMessage(string msg)
        {
            ChatArea.WriteLine(Settings.Instance.MULTIPLAYER_NICKNAME + ": " + msg);
            if (peer.ConnectionsCount == 0)
            {
                return;
            }

            NetOutgoingMessage chatMsg = peer.CreateMessage();
            chatMsg.Write((byte)DataMessageType.ChatMessage);
            chatMsg.Write(msg);
            peer.SendMessage(chatMsg, peer.Connections, NetDeliveryMethod.ReliableUnordered, 0);
        }

        /// <summary>
        /// Sends the local nickname as an Identity message, which the peer stores in
        /// opponentNickname.
        /// </summary>
        public void SendNicknameMessage()
        {
            if (peer.ConnectionsCount == 0)
            {
                return;
            }

            NetOutgoingMessage msg = peer.CreateMessage();
            msg.Write((byte)DataMessageType.Identity);
            msg.Write(Settings.Instance.MULTIPLAYER_NICKNAME);
            peer.SendMessage(msg, peer.Connections, NetDeliveryMethod.ReliableUnordered, 0);
        }

        /// <summary>
        /// Stops a search. For Internet play it sends the matchmaker the Surrender byte value
        /// followed by this peer's local endpoint, ignores any failure in that send, and returns to
        /// Idle while keeping the peer running. Other search types go through Init, which also asks
        /// the peer to shut down.
        /// </summary>
        public void Cancel()
        {
            if (Settings.Instance.MULTIPLAYER_SEARCH_TYPE == Settings.MultiplayerSearchType.Internet)
            {
                try
                {
                    NetOutgoingMessage msg = peer.CreateMessage();
                    msg.Write((byte)DataMessageType.Surrender);
                    IPAddress mask;
                    msg.Write(new IPEndPoint(
                        NetUtility.GetMyAddress(out mask), peer.Port));
                    IPEndPoint masterServer = new IPEndPoint(
                        NetUtility.Resolve(Settings.Instance.MATCHMAKER_ADDRESS)
                        , 45295);
                    peer.SendUnconnectedMessage(msg, masterServer);
                }
                catch (Exception)
                {
                    
                }
                
                gameState = NetworkGameState.Idle;
                knowsIfHost = true;
                NATStarted = false;
            }
            else
            {
                Init();
            }
        }
    }

}
