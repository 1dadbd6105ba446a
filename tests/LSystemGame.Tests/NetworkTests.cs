/*
 * Drives two copies of the game through real network matches on one machine: one copy in the
 * test's own domain, the other in a second application domain with its own singletons. Tests press
 * menu buttons through GameCopy, then call Until, which steps both copies (and the matchmaker,
 * when one runs) on the fixture's thread until a condition holds or time runs out. The scenarios
 * are a LAN match (shared seed, delayed builds, chat, disconnect), a direct-address join, and
 * matchmaker pairing. Every test ends by calling Leave on both copies, so the next test starts
 * from the menu.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Matchmaking;
using Xunit;

namespace LSystemSpace.Tests
{
    /// <summary>
    /// One copy of the running game. The fixture's game is the first copy; the second runs in an
    /// application domain of its own, so that it has its own game, settings and NetworkManager.
    /// Both are stepped on the fixture's game thread.
    /// </summary>
    public class GameCopy : MarshalByRefObject
    {
        /// <summary>
        /// Creates the game only if this domain has none yet, because LSystemGame.instance is
        /// static and outlives each test. It then resets to the menu and points both the host and
        /// matchmaker addresses at loopback, so the two copies find each other locally.
        /// </summary>
        public void Boot(string nickname)
        {
            if (LSystemGame.instance == null)
                new LSystemGame().RunOneFrame();
            LSystemGame.instance.DoMenuInitialization();
            LSystemGame.instance.multiplayerMode = true; // what the (demo-disabled) Multiplayer button does
            Settings.Instance.MULTIPLAYER_NICKNAME = nickname;
            Settings.Instance.HOST_ADDRESS = "127.0.0.1";
            Settings.Instance.MATCHMAKER_ADDRESS = "127.0.0.1";
        }

        /// <summary>
        /// Writes the search type and level into Settings first, then runs the action of a
        /// zero-size Button that exists only to carry the id. This runs the menu logic without any
        /// layout or mouse input.
        /// </summary>
        public void Press(UIID.ID id, Settings.MultiplayerSearchType type, NetCommon.MultiplayerLevel level)
        {
            Settings.Instance.MULTIPLAYER_SEARCH_TYPE = type;
            Settings.Instance.MULTIPLAYER_LEVEL = level;
            new Button(Vector2.Zero, Vector2.Zero, UIObject.HAlign.Left, UIObject.VAlign.Top, id, "", "", "").DoAction();
        }

        public void Frame() => LSystemGame.instance.RunOneFrame();
        /// <summary>
        /// A local level also reaches InGame, so the NetworkedPlayer check is what marks a network
        /// match.
        /// </summary>
        public bool InMatch => LSystemGame.instance.uiMode == LSystemGame.UIMode.InGame && LSystemGame.instance.players[0] is NetworkedPlayer;
        public int Seed => LSystemGame.instance.level.seed;
        public int Turn => NetworkManager.Instance.currentTurn;
        public int Nodes => LSystemGame.instance.players[0].entities[Entity.ENERGY_NODE].Count;
        public bool Won => LSystemGame.instance.gameOver && LSystemGame.instance.victory;
        /// <summary>
        /// Joins the first inner element's param of each chat log line with newlines, so a test can
        /// search for text such as "Bob: good luck".
        /// </summary>
        public string Chat => string.Join("\n", ChatArea.Instance.logArea.InnerElements.Select(e => e.InnerElements[0].param));
        public void Build() => LSystemGame.instance.UserPlayer.buildEntity(Entity.ENERGY_NODE, LSystemGame.instance.avatar.Position);

        /// <summary>Types a line as a player does: the chat key opens the box, Enter sends it.</summary>
        public void Say(string line)
        {
            // Each key goes through Type, which sends a press and a release and runs frames, in
            // the same order a player's keystrokes would arrive.
            Type(Settings.Instance.CHAT_KEY);
            foreach (char c in line)
                Type(c == ' ' ? Microsoft.Xna.Framework.Input.Keys.Space : (Microsoft.Xna.Framework.Input.Keys)char.ToUpper(c));
            Type(Microsoft.Xna.Framework.Input.Keys.Enter);
        }

        /// <summary>
        /// The cast through int works because XNA and Windows Forms key enums share virtual-key
        /// codes. Two frames run after each key, before the next one is sent.
        /// </summary>
        static void Type(Microsoft.Xna.Framework.Input.Keys key)
        {
            System.Windows.Forms.KeyEventArgs args = new System.Windows.Forms.KeyEventArgs((System.Windows.Forms.Keys)(int)key);
            GameFixture.Raise("OnKeyDown", args);
            GameFixture.Raise("OnKeyUp", args);
            LSystemGame.instance.RunOneFrame();
            LSystemGame.instance.RunOneFrame();
        }

        /// <summary>
        /// Resetting the NetworkManager drops any connection. The test uses this both to make Bob
        /// disconnect mid-match and to return both copies to the menu afterwards.
        /// </summary>
        public void Leave()
        {
            NetworkManager.Instance.Init();
            LSystemGame.instance.DoMenuInitialization();
            LSystemGame.instance.multiplayerMode = false;
        }
    }

    [Collection("Game")]
    public class NetworkTests
    {
        /// <summary>
        /// Static, so the second domain is created once and reused by every NetworkTests instance
        /// that xUnit builds, one per test.
        /// </summary>
        static GameCopy second;
        readonly GameFixture fixture;
        /// <summary>
        /// a holds no state of its own; it acts on this domain's single game instance, which is why
        /// a new GameCopy per test is enough.
        /// </summary>
        readonly GameCopy a = new GameCopy(), b;
        /// <summary>
        /// Stays null except in the matchmaker test; Until updates it only when it is set.
        /// </summary>
        Matchmaker matchmaker;

        public NetworkTests(GameFixture fixture)
        {
            this.fixture = fixture;
            fixture.Do(() =>
            {
                if (second == null)
                    second = (GameCopy)AppDomain.CreateDomain("second copy", null, AppDomain.CurrentDomain.SetupInformation)
                        .CreateInstanceAndUnwrap(typeof(GameCopy).Assembly.FullName, typeof(GameCopy).FullName);
                a.Boot("Ann");
                second.Boot("Bob");
            });
            // Assigned here rather than inside the lambda, because a readonly field cannot be set
            // from a lambda.
            b = second;
        }

        void Do(Action action) => fixture.Do(action);

        /// <summary>
        /// Checks done before each round of stepping, then advances a, b and the matchmaker by one
        /// frame each. The whole loop runs in one fixture.Do call. A short timeout, such as 2
        /// seconds, lets a test assert that nothing happens.
        /// </summary>
        bool Until(Func<bool> done, double seconds = 20)
        {
            bool met = false;
            fixture.Do(() =>
            {
                DateTime end = DateTime.Now.AddSeconds(seconds);
                // Assigning inside the condition keeps the last result of done, so a timeout
                // returns false.
                while (!(met = done()) && DateTime.Now < end)
                {
                    a.Frame();
                    b.Frame();
                    matchmaker?.Update();
                }
            });
            return met;
        }

        [Fact]
        public void LanMatchSharesBuildsChatAndDisconnect()
        {
            try
            {
                Do(() =>
                {
                    a.Press(UIID.ID.MultiplayerHostButton, Settings.MultiplayerSearchType.LAN, NetCommon.MultiplayerLevel.Random);
                    b.Press(UIID.ID.MultiplayerSearchButton, Settings.MultiplayerSearchType.LAN, NetCommon.MultiplayerLevel.NoLevel);
                });
                Assert.True(Until(() => a.InMatch && b.InMatch));
                // Equal seeds mean both copies generate the same level.
                Assert.Equal(a.Seed, b.Seed);

                // The host's build of turn T is run by both copies when turn T + 1 ends.
                int nodes = a.Nodes;
                // Its result is not checked; it only waits until both copies are past turn 3.
                Until(() => a.Turn > 3 && b.Turn > 3);
                int turn = a.Turn;
                Do(() => a.Build());
                GameCopy[] copies = { a, b };
                int[] before = { a.Turn, b.Turn }, after = { 0, 0 };
                // before[i] tracks the last turn a copy showed without the new node, and after[i]
                // the first turn with it. Example: a build in turn 5 should give before ≤ 6 and
                // after ≥ 7 on both copies.
                Until(() =>
                {
                    for (int i = 0; i < 2; i++)
                    {
                        if (after[i] == 0 && copies[i].Nodes > nodes)
                            after[i] = copies[i].Turn;
                        else if (after[i] == 0)
                            before[i] = copies[i].Turn;
                    }
                    return after[0] > 0 && after[1] > 0;
                });
                for (int i = 0; i < 2; i++)
                    Assert.True(before[i] <= turn + 1 && after[i] >= turn + 2, before[i] + ".." + after[i] + " for turn " + turn);
                // The node built by Ann's copy also appears on Bob's copy.
                Assert.Equal(nodes + 1, b.Nodes);

                Do(() => b.Say("good luck"));
                Assert.True(Until(() => a.Chat.Contains("Bob: good luck")));

                Do(() => b.Leave());
                // Bob leaving counts as a disconnect, which ends the match as a victory for Ann.
                Assert.True(Until(() => a.Won));
            }
            finally
            {
                Do(() => { a.Leave(); b.Leave(); });
            }
        }

        [Fact]
        public void DirectIpJoinFindsTheHost()
        {
            try
            {
                Do(() =>
                {
                    // Private is the direct-address search. Bob reaches the host through the
                    // loopback HOST_ADDRESS that Boot set.
                    a.Press(UIID.ID.MultiplayerHostButton, Settings.MultiplayerSearchType.Private, NetCommon.MultiplayerLevel.NoLevel);
                    b.Press(UIID.ID.MultiplayerSearchButton, Settings.MultiplayerSearchType.Private, NetCommon.MultiplayerLevel.Random);
                });
                Assert.True(Until(() => a.InMatch && b.InMatch));
                Assert.Equal(a.Seed, b.Seed);
            }
            finally
            {
                Do(() => { a.Leave(); b.Leave(); });
            }
        }

        [Fact]
        public void MatchmakerPairsOnlyCompatibleWaitingPlayers()
        {
            // Runs a matchmaker in this process on its standard port, which Boot's loopback
            // MATCHMAKER_ADDRESS reaches.
            matchmaker = new Matchmaker(Matchmaker.PORT);
            matchmaker.Start();
            try
            {
                var internet = Settings.MultiplayerSearchType.Internet;
                Do(() =>
                {
                    // Ann asks for a random level while Bob goes through the level browser and
                    // CustomPlay. The two-second wait below asserts these requests are not paired.
                    a.Press(UIID.ID.MultiplayerSearchButton, internet, NetCommon.MultiplayerLevel.Random);
                    b.Press(UIID.ID.MultiplayerSearchButton, internet, NetCommon.MultiplayerLevel.SelectLevel); // to the level browser
                    b.Press(UIID.ID.CustomPlayButton, internet, NetCommon.MultiplayerLevel.SelectLevel);
                });
                Assert.False(Until(() => a.InMatch || b.InMatch, 2));

                // A cancelled search is not matched any more.
                Do(() =>
                {
                    // After both cancel, Bob searches alone with NoLevel, so the only other
                    // request in the matchmaker is Ann's cancelled one.
                    a.Press(UIID.ID.MultiplayerCancelButton, internet, NetCommon.MultiplayerLevel.Random);
                    b.Press(UIID.ID.MultiplayerCancelButton, internet, NetCommon.MultiplayerLevel.SelectLevel);
                    b.Press(UIID.ID.MultiplayerSearchButton, internet, NetCommon.MultiplayerLevel.NoLevel);
                });
                Assert.False(Until(() => b.InMatch, 2));

                // Ann's new Random search is compatible with Bob's NoLevel search, so the two are
                // paired.
                Do(() => a.Press(UIID.ID.MultiplayerSearchButton, internet, NetCommon.MultiplayerLevel.Random));
                Assert.True(Until(() => a.InMatch && b.InMatch));
                Assert.Equal(a.Seed, b.Seed);
            }
            finally
            {
                // The matchmaker is shut down before the copies leave.
                matchmaker.Shutdown();
                Do(() => { a.Leave(); b.Leave(); });
            }
        }
    }
}
