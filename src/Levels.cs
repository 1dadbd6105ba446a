/*
 * Builds the fixed list of campaign levels that other code reads through static fields. A static
 * constructor creates each Level once, giving it a seed, display settings, a list of SpawnPosition
 * entries present from the start and an ordered list of GameEvent steps. The event lists work as
 * scripts: lock changes, AI settings, energy settings, messages, delays, spawns and objectives
 * follow one another, so their order is the level's flow. The fields are readonly, so only that
 * static constructor can assign them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace LSystemSpace
{
    /// <summary>
    /// Holds only static members. Every Level here passes isSkirmish false and standardSpawns
    /// false. Every one also passes aiDifficulty Easy, even where its script sets the AI to
    /// VeryEasy or Medium through an AIEvent, so that argument alone does not show the difficulty a
    /// player meets. Across all scripts, SpawnPosition takes 0, 1 or -1 as its first argument and 0
    /// to 5 as its second, and SetEnergyEvent takes 0 or 1 as its second argument.
    /// </summary>
    public class Levels
    {
        /// <summary>
        /// Declared apart from the rest but assigned first. Its script is the only one here with no
        /// SetEnergyEvent. With level4, it is one of two levels whose side-1 entries arrive only
        /// through a SpawnEvent. Each field's number matches the id passed to its Level, so id N is
        /// found in levelN.
        /// </summary>
        public static readonly Level level1;

        /// <summary>
        /// Declared and assigned from 14 down to 2. The order has no effect, since no Level reads
        /// another. A new level can go anywhere in the list as long as it is assigned inside the
        /// static constructor, the only place outside its declaration where a static readonly field
        /// may be written.
        /// </summary>
        public static readonly Level level14;
        /// <summary>
        /// The only level where side 1 starts with more energy than side 0: 150 against 100.
        /// </summary>
        public static readonly Level level13;
        /// <summary>
        /// Its levelData holds only type 0 entries and side 0's type 5 entry: three type 0 entries
        /// for each side and no type 3 entry for either.
        /// </summary>
        public static readonly Level level12;
        /// <summary>
        /// Holds by far the largest levelData in this file, made almost entirely of entries whose
        /// first argument is -1.
        /// </summary>
        public static readonly Level level11;
        /// <summary>
        /// Shares level14's opening energy split of 300 for side 0 and 0 for side 1. It also shares
        /// the pattern of an AIEvent with only slot 4 set, held through a long delay and then
        /// cleared.
        /// </summary>
        public static readonly Level level10;
        /// <summary>
        /// The only level whose script raises the AI to Medium, and that happens only after its
        /// message and a further 10-second delay.
        /// </summary>
        public static readonly Level level9;
        /// <summary>
        /// Side 0 and side 1 each start with a type 3 entry and type 0 entries, so apart from side
        /// 0's type 5 entry both begin with the same structure types.
        /// </summary>
        public static readonly Level level8;
        /// <summary>
        /// Sets side 0's energy to 0, as level6 does; every other level that sets side 0's energy
        /// gives it a positive amount.
        /// </summary>
        public static readonly Level level7;
        /// <summary>
        /// The only script here with a SaveObjective, reached after both sides' energy has been set
        /// to 0 and three Energy Node builds are done.
        /// </summary>
        public static readonly Level level6;
        /// <summary>
        /// Pairs one type 3 and one type 0 entry on each side, plus the side-0 type 5 entry, and
        /// nothing else.
        /// </summary>
        public static readonly Level level5;
        /// <summary>
        /// Its SpawnEvent supplies all of side 1; levelData holds only the side-0 type 5 entry and
        /// three side-0 type 0 entries set in a short line.
        /// </summary>
        public static readonly Level level4;
        /// <summary>
        /// Side 1 starts with a single type 0 entry and nothing else, against side 0's type 5 and
        /// one type 0 entry.
        /// </summary>
        public static readonly Level level3;
        /// <summary>
        /// The only level whose SpawnPosition entries pass false as their last argument, and it
        /// does so only inside its SpawnEvents; its levelData entries pass true.
        /// </summary>
        public static readonly Level level2;


        /// <summary>
        /// C# runs this once, before any Levels field is first read, so every Level and all its
        /// lists are built together even when only one level is needed. If any Level constructor
        /// here throws, the runtime reports a TypeInitializationException and every field of the
        /// class becomes unreadable, not just the one that failed.
        /// </summary>
        static Levels()
        {
            // Tutorial script for movement, energy and Turrets. The single spawn's position is
            // scaled by 1.5, so (35.06203, -4.404721, 0.9106795) becomes about (52.593, -6.607,
            // 1.366). Locks start all true and open one slot per lesson. Read against the
            // BuildObjective after each LockEvent across this file, slot 0 pairs with Energy Node,
            // 1 with Turret, 2 with Black Hole, 3 with DEFENDER and 4 with MISSILE_TURRET. Side
            // 1's two type 1 entries arrive by SpawnEvent only after the zoom-out wait, and a
            // KillObjective on TURRET with 0 closes the script. The messages that begin with "$"
            // differ from every other message, which is plain text.
            level1 = new Level(
                id: 1,
                levelName: "Movement and Energy",
                seed: 2131674212,
                isSkirmish: false,
                standardSpawns: false,
                aiDifficulty: HeuristicAIplayer.Difficulty.Easy,
                levelData: new List<SpawnPosition>()
                {
                    new SpawnPosition(0, 5, new Vector3(35.06203f, -4.404721f, 0.9106795f) * 1.5f, true),
                },
                events: new List<GameEvent>()
                {
                    new LockEvent(new bool[5] {true, true, true, true, true}),

                    new AIEvent(HeuristicAIplayer.Difficulty.VeryEasy, false, new bool[5] {true, true, true, true, true}),
                    new DelayEvent(9.5f),

                    new InfoEvent("$MOVE_CONTROLS"),
                    new WaitForInputEvent(WaitForInputEvent.Input.Move),
                    new DelayEvent(5f),
                    new InfoEvent("Move to the target in the distance."),
                    new MoveObjective(new Vector3(1664.448f, 382.7439f, 2637.076f), MoveObjective.MoveType.MoveTo, MoveObjective.MOVE_COMPLETE_DISTANCE),
                    new InfoEvent("$BOOST_CONTROLS"),
                    new MoveObjective(new Vector3(743.0095f, -77.91116f, 130.4342f), MoveObjective.MoveType.MoveTo, MoveObjective.MOVE_COMPLETE_DISTANCE),
                    new InfoEvent("It's time to collect some energy. Hold down the left mouse button to access the build menu. Build an Energy Node."),

                    new LockEvent(new bool[5] {false, true, true, true, true}),
                    new BuildObjective(Entity.ENERGY_NODE),
                    new InfoEvent(""),
                    new DelayEvent(3.5f),
                    new InfoEvent("Your current energy and income are shown at the top left. Notice your energy is now increasing.\n\nBuild an Energy Node at each of the targets."),
                    new BuildObjective(Entity.ENERGY_NODE, new List<Vector3>
                    {
                        new Vector3(792.3112f, -230.6914f, 696.9191f),
                        new Vector3(476.3402f, -366.5344f, 902.8702f),
                        new Vector3(466.0193f, -728.8516f, 367.4255f),
                        new Vector3(997.0407f, -85.46596f, 738.0853f)
                    }),
                    new InfoEvent(""),
                    new DelayEvent(3.5f),
                    new InfoEvent("You are now collecting energy at a much faster rate.\n\nHold down the right mouse button to zoom out and see your work."),
                    new WaitForInputEvent(WaitForInputEvent.Input.ZoomOut),
                    new DelayEvent(7.5f),
                    new InfoEvent(""),
                    new SpawnEvent(new List<SpawnPosition>
                    {
                        new SpawnPosition(1, 1, new Vector3(813.7733f, -834.8644f, -979.6784f), true),
                        new SpawnPosition(1, 1, new Vector3(1143.962f,-1608.167f,1813.661f), true)
                    }, true, true, false),
                    
                    new LockEvent(new bool[5] {false, false, true, true, true}),
                    new InfoEvent("A competing star must have taken notice of these ruins; you are being attacked by Turrets!\n\nOpen the build menu and build a Turret of your own."),
                    new BuildObjective(Entity.TURRET),
                    new InfoEvent(""),
                    new DelayEvent(1),
                    new InfoEvent("Turrets always target the closest enemy structure. The white crosshairs indicate the closest target to your current location.\n\nBuild another Turret."),
                    new BuildObjective(Entity.TURRET),
                    new InfoEvent(""),
                    new DelayEvent(1),
                    new InfoEvent("Because all structures regenerate, it takes more than one Turret to destroy them.\n\nFinish off the enemy."),
                    
                    new KillObjective(Entity.TURRET, 0, true, true)
                },
                skybox: 0,
                colorShift: 0.5f,
                songName: "song1",
                numTips: 6
            );
            
            // Final level. Side 0 starts with a base near (-470, -350, -200) that includes two
            // pairs of type 1 entries at identical positions, and twelve -1 type 3 entries are
            // spread across the map. Side 1 has 21 type 1 entries, mostly in close pairs such as
            // (218.44, 183.99, 79.24) and (220.48, 186.94, 78.16), about 3.7 units apart. After
            // the setup, the AIEvent sets slot 4 and passes true as its second argument for a
            // 300-second delay, and then every slot is cleared. The 0.25 cameraAdjustment is the
            // only positive one passed in this file.
            level14 = new Level(
                id: 14,
                levelName: "Culmination",
                seed: 1480312882,
                isSkirmish: false,
                standardSpawns: false,
                aiDifficulty: HeuristicAIplayer.Difficulty.Easy,
                levelData: new List<SpawnPosition>()
                {
                    new SpawnPosition(0, 5, new Vector3(-533.6989f, -454.0461f, -82.11368f), true),

                    new SpawnPosition(0, 2, new Vector3(-459.6333f, -327.972f, -203.9602f), true),
                    new SpawnPosition(0, 2, new Vector3(-463.8611f, -357.4384f, -194.7074f), true),
                    new SpawnPosition(0, 3, new Vector3(-468.2656f, -351.5135f, -208.3871f), true),
                    new SpawnPosition(0, 0, new Vector3(-470.3169f, -345.343f, -209.7587f), true),
                    new SpawnPosition(0, 0, new Vector3(-467.8848f, -351.5441f, -195.1402f), true),
                    new SpawnPosition(0, 0, new Vector3(-470.4425f, -357.8737f, -209.8135f), true),
                    new SpawnPosition(0, 0, new Vector3(-469.3668f, -367.6475f, -239.6527f), true),
                    new SpawnPosition(0, 0, new Vector3(-468.2753f, -342.7761f, -239.9484f), true),
                    new SpawnPosition(0, 0, new Vector3(-488.6595f, -381.8909f, -221.9443f), true),
                    new SpawnPosition(0, 0, new Vector3(-472.0858f, -384.9769f, -197.8698f), true),
                    new SpawnPosition(0, 1, new Vector3(-479.1976f, -367.8134f, -156.5592f), true),
                    new SpawnPosition(0, 1, new Vector3(-479.1976f, -367.8134f, -156.5592f), true),
                    new SpawnPosition(0, 1, new Vector3(-460.4513f, -356.0301f, -297.0484f), true),
                    new SpawnPosition(0, 1, new Vector3(-460.4513f, -356.0301f, -297.0484f), true),

                    new SpawnPosition(-1, 3, new Vector3(-533.5074f, -437.9408f, -305.9261f), true),
                    new SpawnPosition(-1, 3, new Vector3(-557.1954f, -359.85f, -335.9193f), true),
                    new SpawnPosition(-1, 3, new Vector3(-417.4515f, -505.875f, -179.5132f), true),
                    new SpawnPosition(-1, 3, new Vector3(-622.0063f, -445.4485f, -310.6405f), true),
                    new SpawnPosition(-1, 3, new Vector3(-555.5393f, -378.6519f, -454.5663f), true),
                    new SpawnPosition(-1, 3, new Vector3(-543.2784f, -265.7168f, -187.05f), true),
                    new SpawnPosition(-1, 3, new Vector3(-241.5457f, -399.1689f, -116.5371f), true),
                    new SpawnPosition(-1, 3, new Vector3(422.6871f, 99.47295f, -18.78732f), true),
                    new SpawnPosition(-1, 3, new Vector3(60.40509f, 183.4711f, 196.507f), true),
                    new SpawnPosition(-1, 3, new Vector3(461.8603f, 12.7863f, 147.206f), true),
                    new SpawnPosition(-1, 3, new Vector3(-126.6038f, -104.6397f, -199.2907f), true),
                    new SpawnPosition(-1, 3, new Vector3(308.4445f, -75.66642f, -49.8396f), true),

                    new SpawnPosition(1, 2, new Vector3(-239.235f, -203.6786f, -298.3585f), true),
                    new SpawnPosition(1, 2, new Vector3(217.6276f, 120.8457f, 53.31924f), true),
                    new SpawnPosition(1, 2, new Vector3(223.5082f, 137.6399f, 42.03564f), true),
                    new SpawnPosition(1, 2, new Vector3(228.6466f, 102.4083f, 49.24918f), true),
                    new SpawnPosition(1, 2, new Vector3(235.2343f, 107.4536f, 34.58205f), true),
                    new SpawnPosition(1, 2, new Vector3(287.1935f, 95.36855f, 26.69287f), true),
                    new SpawnPosition(1, 2, new Vector3(249.4375f, 119.7086f, 31.64978f), true),
                    new SpawnPosition(1, 2, new Vector3(253.199f, 153.6018f, 58.25701f), true),
                    new SpawnPosition(1, 1, new Vector3(-770.6419f, -548.7348f, -322.8747f), true),
                    new SpawnPosition(1, 1, new Vector3(-756.067f, -535.4736f, -344.256f), true),
                    new SpawnPosition(1, 1, new Vector3(-498.1704f, -424.7628f, -648.5319f), true),
                    new SpawnPosition(1, 1, new Vector3(-275.5532f, -547.7847f, 87.73209f), true),
                    new SpawnPosition(1, 1, new Vector3(-198.2422f, -202.1876f, -266.2769f), true),
                    new SpawnPosition(1, 1, new Vector3(-263.0247f, -151.9292f, -242.0306f), true),
                    new SpawnPosition(1, 1, new Vector3(-279.3959f, -144.246f, -314.1666f), true),
                    new SpawnPosition(1, 1, new Vector3(218.4404f, 183.9948f, 79.24216f), true),
                    new SpawnPosition(1, 1, new Vector3(220.4785f, 186.9366f, 78.15514f), true),
                    new SpawnPosition(1, 1, new Vector3(305.5913f, 161.9901f, -25.87167f), true),
                    new SpawnPosition(1, 1, new Vector3(308.5631f, 161.9594f, -30.46004f), true),
                    new SpawnPosition(1, 1, new Vector3(226.231f, 200.0104f, 10.34298f), true),
                    new SpawnPosition(1, 1, new Vector3(229.4543f, 201.063f, 7.97335f), true),
                    new SpawnPosition(1, 1, new Vector3(165.2167f, -135.5229f, -134.452f), true),
                    new SpawnPosition(1, 1, new Vector3(163.7507f, -151.2919f, -136.7074f), true),
                    new SpawnPosition(1, 1, new Vector3(-62.09838f, -140.1684f, -50.69146f), true),
                    new SpawnPosition(1, 1, new Vector3(-54.9924f, -161.8662f, -66.86942f), true),
                    new SpawnPosition(1, 1, new Vector3(407.9967f, -143.209f, 351.1862f), true),
                    new SpawnPosition(1, 1, new Vector3(414.9481f, -157.0643f, 354.2596f), true),
                    new SpawnPosition(1, 1, new Vector3(395.3596f, -235.4209f, -6.397793f), true),
                    new SpawnPosition(1, 1, new Vector3(384.5387f, -225.1167f, -10.32091f), true),

                    new SpawnPosition(1, 3, new Vector3(-249.3063f, -201.3473f, -294.3093f), true),
                    new SpawnPosition(1, 3, new Vector3(230.1056f, 118.2233f, 48.98932f), true),
                    new SpawnPosition(1, 3, new Vector3(220.7202f, 171.1099f, 62.49311f), true),
                    new SpawnPosition(1, 3, new Vector3(189.8171f, 81.33743f, 69.16753f), true),
                    new SpawnPosition(1, 3, new Vector3(236.9706f, 86.22283f, 27.34523f), true),
                    new SpawnPosition(1, 0, new Vector3(-259.4628f, -179.6096f, -286.6677f), true),
                    new SpawnPosition(1, 0, new Vector3(248.7148f, 140.3528f, 50.98952f), true)
                },
                events: new List<GameEvent>()
                {
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] {true, true, true, true, true}),
                    new DelayEvent(8f),
                    new LockEvent(new bool[5] {false, false, false, false, false}),
                    new SetEnergyEvent(300, 0),
                    new SetEnergyEvent(0, 1),
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, true, new bool[5] {false, false, false, false, true}),
                    new DelayEvent(300f),
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] {false, false, false, false, false}),
                },
                skybox: 1,
                colorShift: 0f,
                songName: "song5",
                numTips: 0,
                cameraAdjustment: 0.25f
            );

            // Side 0's two entries sit about 14 units apart, near (-2188, -420, 1390). No side-1
            // entry is ever placed, either by levelData or by a SpawnEvent. After the 8-second
            // delay every lock slot is set false, and the AIEvent passes true as its second
            // argument with every slot false. The closing InfoEvent passes 20 as an extra value,
            // while the tutorial messages in level1 and level2 pass text alone.
            level13 = new Level(
                id: 13,
                levelName: "Untouched",
                seed: 2097298665,
                isSkirmish: false,
                standardSpawns: false,
                aiDifficulty: HeuristicAIplayer.Difficulty.Easy,
                levelData: new List<SpawnPosition>()
                {
                    new SpawnPosition(0, 5, new Vector3(-2181.393f, -420.2343f, 1391.697f), true),
                    new SpawnPosition(0, 0, new Vector3(-2195.366f, -420.222f, 1388.213f), true)
                },
                events: new List<GameEvent>()
                {
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] {true, true, true, true, true}),
                    new DelayEvent(8f),
                    new LockEvent(new bool[5] {false, false, false, false, false}),
                    new SetEnergyEvent(100, 0),
                    new SetEnergyEvent(150, 1),
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, true, new bool[5] {false, false, false, false, false}),
                    new DelayEvent(0.5f),
                    new InfoEvent("This level is very large. Instead of making a base, try scattering your Energy Nodes throughout the level.", 20f)
                },
                skybox: 3,
                colorShift: 0f,
                songName: "song1",
                numTips: 0
            );

            // Side 0's type 0 entries centre on about (10, -330, -250) and side 1's on about
            // (-264, -254, -42), a few hundred units apart. Both sides get 150 energy. The AIEvent
            // passes true as its second argument with every slot false, a pattern shared only with
            // level13 and level14. The warning about Sentinel attacks is the last event, and no
            // objective follows it.
            level12 = new Level(
                id: 12,
                levelName: "Close Quarters",
                seed: 2118669126,
                isSkirmish: false,
                standardSpawns: false,
                aiDifficulty: HeuristicAIplayer.Difficulty.Easy,
                levelData: new List<SpawnPosition>()
                {
                    new SpawnPosition(0, 5, new Vector3(-103.3331f, -380.6485f, -455.0805f), true),
                    new SpawnPosition(0, 0, new Vector3(-48.03313f,-380.813f,-340.1372f), true),
                    new SpawnPosition(0, 0, new Vector3(-46.80091f,-254.032f,-156.9301f), true),
                    new SpawnPosition(0, 0, new Vector3(123.6237f,-356.2067f,-252.6658f), true),
                    new SpawnPosition(1, 0, new Vector3(-313.9397f,-303.6429f,-157.1349f), true),
                    new SpawnPosition(1, 0, new Vector3(-234.3692f,-139.6663f,-54.3163f), true),
                    new SpawnPosition(1, 0, new Vector3(-244.9458f,-319.7923f,84.29696f), true)
                },
                events: new List<GameEvent>()
                {
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] {true, true, true, true, true}),
                    new DelayEvent(8f),
                    new LockEvent(new bool[5] {false, false, false, false, false}),
                    new SetEnergyEvent(150, 0),
                    new SetEnergyEvent(150, 1),
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, true, new bool[5] {false, false, false, false, false}),
                    new DelayEvent(0.5f),
                    new InfoEvent("Your Energy Nodes are vulnerable to a Sentinel attack! Protect them with Sentinels of your own if you don't want to lose them!", 20f)
                },
                skybox: 2,
                colorShift: 0f,
                songName: "song3",
                numTips: 0
            );

            // Besides side 0's type 5 entry and one type 3 and one type 0 entry per side,
            // levelData is a long run of -1 type 3 entries. They span roughly x -900 to 1500, y
            // -530 to 1780 and z -1400 to 700. The closing message describes white Sentinels
            // hostile to both players that must be cleared before attacking the enemy base. Both
            // sides get 150 energy. The AIEvent passes false as its second argument with every
            // slot false, unlike level12 to level14, which pass true there.
            level11 = new Level(
                id: 11,
                levelName: "Gridlock",
                seed: 220234632,
                isSkirmish: false,
                standardSpawns: false,
                aiDifficulty: HeuristicAIplayer.Difficulty.Easy,
                levelData: new List<SpawnPosition>()
                {
                    new SpawnPosition(0, 5, new Vector3(70.8212f, 157.9054f, -1175.79f), true),
                    new SpawnPosition(0, 3, new Vector3(71.00027f, 156.5966f, -1177.42f), true),
                    new SpawnPosition(1, 3, new Vector3(792.6589f, 404.7861f, 668.9767f), true),
                    new SpawnPosition(0, 0, new Vector3(69.33035f, 159.2664f, -1175.071f), true),
                    new SpawnPosition(1, 0, new Vector3(790.2305f, 406.6082f, 665.7153f), true),

                    new SpawnPosition(-1, 3, new Vector3(66.52621f, 344.7068f, -124.1811f), true),
                    new SpawnPosition(-1, 3, new Vector3(902.4611f, 119.2579f, -197.3053f), true),
                    new SpawnPosition(-1, 3, new Vector3(-6.261037f, 1107.311f, -696.9537f), true),
                    new SpawnPosition(-1, 3, new Vector3(762.1552f, 277.693f, -247.9444f), true),
                    new SpawnPosition(-1, 3, new Vector3(759.8855f, 194.6766f, -11.52165f), true),
                    new SpawnPosition(-1, 3, new Vector3(310.0338f, 39.31672f, -453.4357f), true),
                    new SpawnPosition(-1, 3, new Vector3(177.0442f, 596.0308f, -225.0157f), true),
                    new SpawnPosition(-1, 3, new Vector3(404.1505f, 706.8624f, -337.4031f), true),
                    new SpawnPosition(-1, 3, new Vector3(208.4408f, 73.26236f, -47.96101f), true),
                    new SpawnPosition(-1, 3, new Vector3(245.9203f, 1614.349f, -309.4014f), true),
                    new SpawnPosition(-1, 3, new Vector3(1068.903f, 585.4482f, -120.1098f), true),
                    new SpawnPosition(-1, 3, new Vector3(-224.6306f, 202.7909f, -350.0081f), true),
                    new SpawnPosition(-1, 3, new Vector3(-237.4292f, 119.3763f, -98.16976f), true),
                    new SpawnPosition(-1, 3, new Vector3(-19.29092f, 361.5598f, -659.2577f), true),
                    new SpawnPosition(-1, 3, new Vector3(-342.8996f, -372.492f, -480.982f), true),
                    new SpawnPosition(-1, 3, new Vector3(353.4088f, 418.8934f, -471.1526f), true),
                    new SpawnPosition(-1, 3, new Vector3(351.1833f, 756.1593f, -120.1127f), true),
                    new SpawnPosition(-1, 3, new Vector3(345.1763f, -283.2171f, -159.576f), true),
                    new SpawnPosition(-1, 3, new Vector3(589.7322f, 412.1567f, -235.6822f), true),
                    new SpawnPosition(-1, 3, new Vector3(724.2565f, 471.249f, 474.7719f), true),
                    new SpawnPosition(-1, 3, new Vector3(1112.794f, 588.2429f, 190.3096f), true),
                    new SpawnPosition(-1, 3, new Vector3(1096.544f, -58.89241f, -297.3959f), true),
                    new SpawnPosition(-1, 3, new Vector3(751.674f, 151.1598f, 236.0292f), true),
                    new SpawnPosition(-1, 3, new Vector3(341.5702f, 306.2902f, -71.57842f), true),
                    new SpawnPosition(-1, 3, new Vector3(-117.5368f, 480.7219f, 92.27978f), true),
                    new SpawnPosition(-1, 3, new Vector3(630.2641f, 482.8031f, 56.95986f), true),
                    new SpawnPosition(-1, 3, new Vector3(40.9693f, 256.0342f, -845.0898f), true),
                    new SpawnPosition(-1, 3, new Vector3(188.3634f, 108.4306f, -1066.697f), true),
                    new SpawnPosition(-1, 3, new Vector3(-222.716f, 403.8434f, 349.3382f), true),
                    new SpawnPosition(-1, 3, new Vector3(598.1288f, 579.4419f, -574.433f), true),
                    new SpawnPosition(-1, 3, new Vector3(231.5495f, 84.64506f, 199.9934f), true),
                    new SpawnPosition(-1, 3, new Vector3(1040.366f, 121.8043f, 136.2752f), true),
                    new SpawnPosition(-1, 3, new Vector3(-20.18546f, 675.3707f, -1081.298f), true),
                    new SpawnPosition(-1, 3, new Vector3(-433.1821f, 196.979f, -446.0078f), true),
                    new SpawnPosition(-1, 3, new Vector3(794.347f, 689.0414f, -479.2292f), true),
                    new SpawnPosition(-1, 3, new Vector3(624.0236f, -210.4919f, -841.5332f), true),
                    new SpawnPosition(-1, 3, new Vector3(1064.127f, 328.999f, -437.5404f), true),
                    new SpawnPosition(-1, 3, new Vector3(1026.616f, 46.46128f, -501.8424f), true),
                    new SpawnPosition(-1, 3, new Vector3(-139.5323f, 459.3898f, -422.0219f), true),
                    new SpawnPosition(-1, 3, new Vector3(109.9826f, 241.8353f, 298.3226f), true),
                    new SpawnPosition(-1, 3, new Vector3(148.1371f, 865.1763f, -1103.135f), true),
                    new SpawnPosition(-1, 3, new Vector3(-321.3315f, 209.2894f, 563.564f), true),
                    new SpawnPosition(-1, 3, new Vector3(900.7777f, 508.5437f, 194.977f), true),
                    new SpawnPosition(-1, 3, new Vector3(1357.382f, 623.27f, 116.987f), true),
                    new SpawnPosition(-1, 3, new Vector3(-574.8651f, -44.00782f, -12.9772f), true),
                    new SpawnPosition(-1, 3, new Vector3(32.50301f, 736.6962f, -705.3567f), true),
                    new SpawnPosition(-1, 3, new Vector3(236.7891f, 992.9246f, -1398.97f), true),
                    new SpawnPosition(-1, 3, new Vector3(-469.5162f, -46.18139f, 251.5355f), true),
                    new SpawnPosition(-1, 3, new Vector3(388.3432f, 37.93598f, -220.923f), true),
                    new SpawnPosition(-1, 3, new Vector3(1246.77f, 523.3533f, 354.8305f), true),
                    new SpawnPosition(-1, 3, new Vector3(293.4777f, 314.4861f, -892.5325f), true),
                    new SpawnPosition(-1, 3, new Vector3(511.8694f, 34.54394f, 41.58015f), true),
                    new SpawnPosition(-1, 3, new Vector3(-260.6211f, -92.00238f, -326.7312f), true),
                    new SpawnPosition(-1, 3, new Vector3(1345.124f, 186.8785f, -453.3906f), true),
                    new SpawnPosition(-1, 3, new Vector3(779.9138f, 865.5527f, -226.8633f), true),
                    new SpawnPosition(-1, 3, new Vector3(-357.0085f, -60.77274f, -102.2028f), true),
                    new SpawnPosition(-1, 3, new Vector3(560.041f, 826.5521f, -491.0344f), true),
                    new SpawnPosition(-1, 3, new Vector3(-484.7029f, 278.3284f, -154.565f), true),
                    new SpawnPosition(-1, 3, new Vector3(782.8173f, 6.288943f, -509.8281f), true),
                    new SpawnPosition(-1, 3, new Vector3(732.5734f, 939.1155f, 53.08685f), true),
                    new SpawnPosition(-1, 3, new Vector3(432.0785f, 44.66936f, -1105.483f), true),
                    new SpawnPosition(-1, 3, new Vector3(1268.31f, -56.53527f, 264.0412f), true),
                    new SpawnPosition(-1, 3, new Vector3(339.0525f, 669.5115f, -771.692f), true),
                    new SpawnPosition(-1, 3, new Vector3(592.726f, 707.4434f, -67.9258f), true),
                    new SpawnPosition(-1, 3, new Vector3(229.4966f, 612.8245f, -477.8711f), true),
                    new SpawnPosition(-1, 3, new Vector3(-444.7256f, 394.7026f, 438.2795f), true),
                    new SpawnPosition(-1, 3, new Vector3(365.8359f, 422.4816f, -693.8076f), true),
                    new SpawnPosition(-1, 3, new Vector3(383.417f, 1305.686f, -186.3826f), true),
                    new SpawnPosition(-1, 3, new Vector3(429.0953f, -149.9601f, -956.5889f), true),
                    new SpawnPosition(-1, 3, new Vector3(932.093f, 803.3441f, 140.1947f), true),
                    new SpawnPosition(-1, 3, new Vector3(-58.66167f, 278.4809f, 607.6392f), true),
                    new SpawnPosition(-1, 3, new Vector3(-434.6553f, 416.0206f, -314.8358f), true),
                    new SpawnPosition(-1, 3, new Vector3(-45.16882f, 30.14772f, -184.791f), true),
                    new SpawnPosition(-1, 3, new Vector3(146.5722f, 1205.345f, -832.9425f), true),
                    new SpawnPosition(-1, 3, new Vector3(-828.8816f, 157.4851f, 601.2539f), true),
                    new SpawnPosition(-1, 3, new Vector3(700.5497f, 570.8682f, 281.0902f), true),
                    new SpawnPosition(-1, 3, new Vector3(-13.42631f, 1029.346f, -1221.794f), true),
                    new SpawnPosition(-1, 3, new Vector3(861.972f, 448.7966f, -13.87148f), true),
                    new SpawnPosition(-1, 3, new Vector3(-545.3039f, 181.1527f, 417.5064f), true),
                    new SpawnPosition(-1, 3, new Vector3(-330.2762f, 77.299f, 119.2826f), true),
                    new SpawnPosition(-1, 3, new Vector3(-28.82888f, 510.6975f, -850.2529f), true),
                    new SpawnPosition(-1, 3, new Vector3(608.101f, 654.9077f, -807.2219f), true),
                    new SpawnPosition(-1, 3, new Vector3(273.3955f, 929.4017f, -427.5284f), true),
                    new SpawnPosition(-1, 3, new Vector3(557.5061f, 172.0582f, -249.4908f), true),
                    new SpawnPosition(-1, 3, new Vector3(-351.2457f, 350.9946f, 21.79653f), true),
                    new SpawnPosition(-1, 3, new Vector3(666.0992f, 662.3604f, -286.834f), true),
                    new SpawnPosition(-1, 3, new Vector3(1157.22f, 385.7124f, 519.6675f), true),
                    new SpawnPosition(-1, 3, new Vector3(856.79f, 558.5178f, -235.6344f), true),
                    new SpawnPosition(-1, 3, new Vector3(364.0314f, 1774.837f, -176.2466f), true),
                    new SpawnPosition(-1, 3, new Vector3(761.762f, -148.41f, -659.3221f), true),
                    new SpawnPosition(-1, 3, new Vector3(390.6744f, 1020.682f, -137.2852f), true),
                    new SpawnPosition(-1, 3, new Vector3(130.9252f, 144.5555f, -275.3308f), true),
                    new SpawnPosition(-1, 3, new Vector3(66.27699f, 562.8895f, -14.03691f), true),
                    new SpawnPosition(-1, 3, new Vector3(70.15136f, 90.96896f, -97.95467f), true),
                    new SpawnPosition(-1, 3, new Vector3(60.96652f, 437.5942f, -330.4101f), true),
                    new SpawnPosition(-1, 3, new Vector3(1118.024f, 160.6071f, -288.5839f), true),
                    new SpawnPosition(-1, 3, new Vector3(-183.5222f, -485.7363f, -573.801f), true),
                    new SpawnPosition(-1, 3, new Vector3(59.51961f, -60.34425f, -1140.89f), true),
                    new SpawnPosition(-1, 3, new Vector3(306.8838f, 107.2465f, -133.5034f), true),
                    new SpawnPosition(-1, 3, new Vector3(1219.486f, 714.4138f, -29.53409f), true),
                    new SpawnPosition(-1, 3, new Vector3(384.1921f, 500.6797f, -212.7006f), true),
                    new SpawnPosition(-1, 3, new Vector3(21.24978f, 369.6671f, -187.5081f), true),
                    new SpawnPosition(-1, 3, new Vector3(-494.3975f, -527.4003f, -464.4348f), true),
                    new SpawnPosition(-1, 3, new Vector3(83.10141f, 0.8844933f, 8.751897f), true),
                    new SpawnPosition(-1, 3, new Vector3(-464.5262f, -15.43832f, -485.1725f), true),
                    new SpawnPosition(-1, 3, new Vector3(106.0405f, 714.3638f, -1066.986f), true),
                    new SpawnPosition(-1, 3, new Vector3(538.1787f, 486.5967f, -34.55362f), true),
                    new SpawnPosition(-1, 3, new Vector3(-897.2032f, 219.8097f, 691.9454f), true),
                    new SpawnPosition(-1, 3, new Vector3(-563.9619f, 393.8324f, -301.0625f), true),
                    new SpawnPosition(-1, 3, new Vector3(62.86637f, 641.533f, -958.6876f), true),
                    new SpawnPosition(-1, 3, new Vector3(235.0525f, 257.6709f, -409.3488f), true),
                    new SpawnPosition(-1, 3, new Vector3(564.895f, 583.5654f, 217.8382f), true),
                    new SpawnPosition(-1, 3, new Vector3(-119.3899f, 241.9879f, -130.599f), true),
                    new SpawnPosition(-1, 3, new Vector3(488.5407f, 265.5989f, -37.51007f), true),
                    new SpawnPosition(-1, 3, new Vector3(914.0886f, 199.7476f, -327.941f), true),
                    new SpawnPosition(-1, 3, new Vector3(904.2785f, 663.4536f, 209.1693f), true),
                    new SpawnPosition(-1, 3, new Vector3(-260.7096f, 294.0045f, -100.9215f), true),
                    new SpawnPosition(-1, 3, new Vector3(-66.96233f, 304.7334f, -32.29406f), true),
                    new SpawnPosition(-1, 3, new Vector3(275.0769f, 420.0854f, -227.04f), true),
                    new SpawnPosition(-1, 3, new Vector3(797.3164f, 734.8611f, 130.1566f), true),
                    new SpawnPosition(-1, 3, new Vector3(-239.2178f, 395.1736f, 141.3715f), true),
                    new SpawnPosition(-1, 3, new Vector3(453.5695f, 713.3385f, -488.2863f), true),
                    new SpawnPosition(-1, 3, new Vector3(352.2032f, -35.16915f, 6.190167f), true),
                    new SpawnPosition(-1, 3, new Vector3(-353.5888f, 290.9354f, -352.478f), true),
                    new SpawnPosition(-1, 3, new Vector3(416.1968f, 849.0252f, -198.3011f), true),
                    new SpawnPosition(-1, 3, new Vector3(681.2476f, 412.1236f, -26.43055f), true),
                    new SpawnPosition(-1, 3, new Vector3(770.3947f, 128.97f, 105.3654f), true),
                    new SpawnPosition(-1, 3, new Vector3(51.03825f, 224.0232f, -978.9093f), true),
                    new SpawnPosition(-1, 3, new Vector3(1092.915f, 715.3918f, 44.08158f), true),
                    new SpawnPosition(-1, 3, new Vector3(-301.6937f, 360.8724f, -260.6662f), true),
                    new SpawnPosition(-1, 3, new Vector3(498.4231f, 876.7739f, -377.59f), true),
                    new SpawnPosition(-1, 3, new Vector3(465.2121f, 349.9833f, -418.553f), true),
                    new SpawnPosition(-1, 3, new Vector3(783.9858f, 152.5498f, -147.0805f), true),
                    new SpawnPosition(-1, 3, new Vector3(11.00611f, 490.5934f, -709.7847f), true),
                    new SpawnPosition(-1, 3, new Vector3(573.393f, 422.7571f, -488.1796f), true),
                    new SpawnPosition(-1, 3, new Vector3(3.952841f, 889.4045f, -634.564f), true),
                    new SpawnPosition(-1, 3, new Vector3(-333.6981f, 108.1013f, -252.3583f), true),
                    new SpawnPosition(-1, 3, new Vector3(87.84618f, 208.1846f, -125.9666f), true),
                    new SpawnPosition(-1, 3, new Vector3(199.705f, 912.1128f, -1215.302f), true),
                    new SpawnPosition(-1, 3, new Vector3(-338.3479f, 144.7895f, -369.4378f), true),
                    new SpawnPosition(-1, 3, new Vector3(-157.2798f, 228.4454f, -485.8726f), true),
                    new SpawnPosition(-1, 3, new Vector3(-49.38631f, 387.9228f, -504.5783f), true),
                    new SpawnPosition(-1, 3, new Vector3(755.5905f, -245.9872f, -763.656f), true),
                    new SpawnPosition(-1, 3, new Vector3(680.1867f, 336.2988f, 120.9249f), true),
                    new SpawnPosition(-1, 3, new Vector3(701.2908f, 608.6155f, 57.71605f), true),
                    new SpawnPosition(-1, 3, new Vector3(-128.5409f, 213.202f, -649.6678f), true),
                    new SpawnPosition(-1, 3, new Vector3(417.6841f, 199.9192f, 125.1679f), true),
                    new SpawnPosition(-1, 3, new Vector3(751.5622f, 43.82387f, 330.9797f), true),
                    new SpawnPosition(-1, 3, new Vector3(686.0782f, 263.2773f, -357.7827f), true),
                    new SpawnPosition(-1, 3, new Vector3(448.7758f, 128.7466f, -73.43969f), true),
                    new SpawnPosition(-1, 3, new Vector3(248.7095f, 1158.68f, -992.272f), true),
                    new SpawnPosition(-1, 3, new Vector3(506.2981f, 708.0222f, -180.1108f), true),
                    new SpawnPosition(-1, 3, new Vector3(234.5953f, 205.8289f, -980.8856f), true),
                    new SpawnPosition(-1, 3, new Vector3(629.0692f, 451.1003f, -377.4084f), true),
                    new SpawnPosition(-1, 3, new Vector3(1245.145f, 73.16483f, -286.2401f), true),
                    new SpawnPosition(-1, 3, new Vector3(888.8708f, 161.6079f, -14.09551f), true),
                    new SpawnPosition(-1, 3, new Vector3(268.3934f, 1411.483f, -249.1882f), true),
                    new SpawnPosition(-1, 3, new Vector3(-473.0503f, 88.65443f, 85.01194f), true),
                    new SpawnPosition(-1, 3, new Vector3(767.5121f, 860.2664f, -529.9179f), true),
                    new SpawnPosition(-1, 3, new Vector3(300.5005f, 820.6887f, -346.6177f), true),
                    new SpawnPosition(-1, 3, new Vector3(192.5981f, 323.9529f, -187.9704f), true),
                    new SpawnPosition(-1, 3, new Vector3(226.1295f, 22.26081f, 87.36709f), true),
                    new SpawnPosition(-1, 3, new Vector3(-329.1571f, -221.6136f, -385.6192f), true),
                    new SpawnPosition(-1, 3, new Vector3(-169.8541f, 355.8477f, -480.0579f), true),
                    new SpawnPosition(-1, 3, new Vector3(951.0154f, 615.0251f, 323.1792f), true),
                    new SpawnPosition(-1, 3, new Vector3(78.923f, 301.4409f, 451.2339f), true),
                    new SpawnPosition(-1, 3, new Vector3(333.5475f, 445.4219f, -14.87366f), true),
                    new SpawnPosition(-1, 3, new Vector3(1495.577f, 167.9784f, -475.1637f), true),
                    new SpawnPosition(-1, 3, new Vector3(311.7559f, 535.3636f, -318.0045f), true),
                    new SpawnPosition(-1, 3, new Vector3(768.7234f, 122.2482f, -391.242f), true),
                    new SpawnPosition(-1, 3, new Vector3(836.9271f, 16.72009f, -353.8325f), true),
                    new SpawnPosition(-1, 3, new Vector3(120.9133f, 45.53975f, -202.6087f), true),
                    new SpawnPosition(-1, 3, new Vector3(-195.7281f, 46.72126f, -260.4604f), true),
                    new SpawnPosition(-1, 3, new Vector3(407.3148f, 626.3131f, -246.5012f), true),
                    new SpawnPosition(-1, 3, new Vector3(985.5051f, 20.00634f, -285.7697f), true),
                    new SpawnPosition(-1, 3, new Vector3(1116.502f, 403.1285f, 240.2896f), true),
                    new SpawnPosition(-1, 3, new Vector3(282.549f, 797.9462f, -225.9477f), true),
                    new SpawnPosition(-1, 3, new Vector3(93.70002f, 468.223f, -115.884f), true),
                    new SpawnPosition(-1, 3, new Vector3(730.8646f, 474.1626f, -291.5532f), true),
                    new SpawnPosition(-1, 3, new Vector3(2.23913f, 545.3101f, 115.5005f), true),
                    new SpawnPosition(-1, 3, new Vector3(841.2211f, 880.0291f, -2.16099f), true),
                    new SpawnPosition(-1, 3, new Vector3(108.6408f, 972.7963f, -1165.034f), true),
                    new SpawnPosition(-1, 3, new Vector3(331.7022f, -169.5667f, -110.9971f), true),
                    new SpawnPosition(-1, 3, new Vector3(503.489f, -27.75295f, -1028.056f), true),
                    new SpawnPosition(-1, 3, new Vector3(822.7331f, 587.5067f, 140.2518f), true),
                    new SpawnPosition(-1, 3, new Vector3(-553.2106f, 261.6331f, -427.782f), true),
                    new SpawnPosition(-1, 3, new Vector3(-451.2822f, 21.60453f, -99.21844f), true),
                    new SpawnPosition(-1, 3, new Vector3(989.8787f, 526.2977f, -48.05133f), true),
                    new SpawnPosition(-1, 3, new Vector3(399.9087f, 819.4768f, -517.9694f), true),
                    new SpawnPosition(-1, 3, new Vector3(790.189f, 439.9482f, 155.7812f), true),
                    new SpawnPosition(-1, 3, new Vector3(361.0179f, 337.4526f, -312.0571f), true),
                    new SpawnPosition(-1, 3, new Vector3(-169.7782f, 342.3371f, -282.8f), true),
                    new SpawnPosition(-1, 3, new Vector3(583.2789f, 638.6541f, 76.50439f), true),
                    new SpawnPosition(-1, 3, new Vector3(847.1166f, 210.0845f, 183.5066f), true),
                    new SpawnPosition(-1, 3, new Vector3(750.9102f, 453.8562f, 293.1735f), true),
                    new SpawnPosition(-1, 3, new Vector3(1204.289f, 77.36224f, 246.139f), true),
                    new SpawnPosition(-1, 3, new Vector3(-41.96531f, 261.825f, -540.7933f), true),
                    new SpawnPosition(-1, 3, new Vector3(197.779f, 458.7397f, -311.0866f), true),
                    new SpawnPosition(-1, 3, new Vector3(273.7057f, 738.4818f, -481.7864f), true),
                    new SpawnPosition(-1, 3, new Vector3(1204.662f, 580.4487f, -49.92147f), true),
                    new SpawnPosition(-1, 3, new Vector3(-52.43046f, 136.7866f, -112.8533f), true),
                    new SpawnPosition(-1, 3, new Vector3(475.752f, 751.6583f, -29.67559f), true),
                    new SpawnPosition(-1, 3, new Vector3(1132.055f, 477.8775f, 445.1578f), true),
                    new SpawnPosition(-1, 3, new Vector3(196.558f, 1514.328f, -354.7713f), true),
                    new SpawnPosition(-1, 3, new Vector3(1062.098f, 414.1834f, -527.46f), true),
                    new SpawnPosition(-1, 3, new Vector3(-6.199141f, 1022.945f, -596.2406f), true),
                    new SpawnPosition(-1, 3, new Vector3(698.6637f, 852.7889f, -27.42107f), true),
                    new SpawnPosition(-1, 3, new Vector3(625.785f, 596.6511f, -382.1231f), true),
                    new SpawnPosition(-1, 3, new Vector3(809.2845f, 700.7981f, -247.4546f), true),
                    new SpawnPosition(-1, 3, new Vector3(720.0936f, 597.5909f, -576.3166f), true),
                    new SpawnPosition(-1, 3, new Vector3(420.0517f, 738.2855f, -654.6455f), true),
                    new SpawnPosition(-1, 3, new Vector3(-676.3381f, 108.8734f, 513.7548f), true),
                    new SpawnPosition(-1, 3, new Vector3(271.9756f, 673.2366f, -252.4578f), true),
                    new SpawnPosition(-1, 3, new Vector3(1078.133f, 600.1579f, 348.3812f), true),
                    new SpawnPosition(-1, 3, new Vector3(227.1804f, 680.2585f, -377.8764f), true)
                },
                events: new List<GameEvent>()
                {
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] {true, true, true, true, true}),
                    new DelayEvent(8f),
                    new LockEvent(new bool[5] {false, false, false, false, false}),
                    new SetEnergyEvent(150, 0),
                    new SetEnergyEvent(150, 1),
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] {false, false, false, false, false}),
                    new DelayEvent(0.5f),
                    new InfoEvent("The white Sentinels scattered throughout this area are hostile to both you and your enemy.\n\nYou will need to clear some space before you can attack the enemy base.", 20f)
                },
                skybox: 3,
                colorShift: 0f,
                songName: "song4",
                numTips: 0
            );

            // Side 0 begins with a clustered base at one point, and several of those entries share
            // exactly the same position. Side 1 gets zero energy, and its type 1 structures appear
            // in pairs around the map, which matches the hint about attacks from all sides. The
            // index 4 setting of the AIEvent lasts for the 360-second delay and is then cleared by
            // the final all-false AIEvent. The cameraAdjustment value is negative here, unlike every
            // other level that sets it.
            level10 = new Level(
                id: 10,
                levelName: "Onslaught",
                seed: 755536468,
                isSkirmish: false,
                standardSpawns: false,
                aiDifficulty: HeuristicAIplayer.Difficulty.Easy,
                levelData: new List<SpawnPosition>()
                {
                    new SpawnPosition(0, 5, new Vector3(1738.322f, -702.0815f, -89.20051f), true),
                    new SpawnPosition(0, 3, new Vector3(1733.729f, -696.935f, -93.42847f), true),
                    new SpawnPosition(0, 0, new Vector3(1733.729f, -696.935f, -93.42847f), true),
                    new SpawnPosition(0, 0, new Vector3(1733.729f, -696.935f, -93.42847f), true),
                    new SpawnPosition(0, 0, new Vector3(1720.524f, -699.5193f, -75.75966f), true),
                    new SpawnPosition(0, 0, new Vector3(1718.674f, -697.1304f, -79.77985f), true),
                    new SpawnPosition(0, 0, new Vector3(1726.612f, -694.4666f, -81.68472f), true),
                    new SpawnPosition(0, 0, new Vector3(1748.885f, -703.3859f, -98.6317f), true),
                    new SpawnPosition(0, 0, new Vector3(1736.777f, -691.1442f, -83.57698f), true),
                    new SpawnPosition(0, 0, new Vector3(1740.205f, -693.0413f, -96.56497f), true),
                    new SpawnPosition(0, 0, new Vector3(1732.47f, -701.8766f, -84.70483f), true),
                    new SpawnPosition(0, 0, new Vector3(1741.643f, -699.1069f, -107.4619f), true),
                    new SpawnPosition(0, 0, new Vector3(1750.57f, -701.177f, -118.0002f), true),
                    new SpawnPosition(0, 0, new Vector3(1720.213f, -696.2322f, -61.47533f), true),

                    new SpawnPosition(1, 3, new Vector3(-7.015703f, 562.952f, 334.8498f), true),
                    new SpawnPosition(1, 0, new Vector3(-7.015703f, 562.952f, 334.8498f), true),
                    new SpawnPosition(1, 1, new Vector3(1993.298f, -664.4461f, -696.3979f), true),
                    new SpawnPosition(1, 1, new Vector3(1998.919f, -567.3115f, -696.2499f), true),
                    new SpawnPosition(1, 1, new Vector3(1454.048f, 189.9494f, 285.3054f), true),
                    new SpawnPosition(1, 1, new Vector3(1463.269f, 183.4523f, 284.6018f), true),
                    new SpawnPosition(1, 1, new Vector3(1081.434f, -449.164f, -559.6904f), true),
                    new SpawnPosition(1, 1, new Vector3(1101.545f, -435.5445f, -466.4214f), true),
                    new SpawnPosition(1, 1, new Vector3(1807.678f, -886.6147f, -1253.811f), true),
                    new SpawnPosition(1, 1, new Vector3(1638.168f, -282.8089f, -1026.341f), true),
                    new SpawnPosition(1, 1, new Vector3(747.3434f, -64.13119f, 313.903f), true),
                    new SpawnPosition(1, 1, new Vector3(738.0912f, -39.7152f, 326.022f), true),
                    new SpawnPosition(1, 1, new Vector3(1412.49f, -1205.736f, -1226.966f), true),
                    new SpawnPosition(1, 1, new Vector3(84.9193f, 436.0276f, 89.64248f), true),
                    new SpawnPosition(1, 1, new Vector3(11.6208f, 461.2793f, 201.4327f), true),
                    new SpawnPosition(1, 1, new Vector3(-75.44453f, 824.9739f, 116.9372f), true),
                    new SpawnPosition(1, 1, new Vector3(249.6685f, 921.8486f, 268.8274f), true)
                },
                events: new List<GameEvent>()
                {
                    new AIEvent(HeuristicAIplayer.Difficulty.VeryEasy, false, new bool[5] {true, true, true, true, true}),
                    new DelayEvent(8f),
                    new LockEvent(new bool[5] {false, false, false, false, false}),
                    new SetEnergyEvent(300, 0),
                    new SetEnergyEvent(0, 1),
                    new DelayEvent(0.5f),
                    new InfoEvent("You are being attacked from all sides! Try to fortify your base with Black Holes before launching a counter-attack.", 20f),
                    new AIEvent(HeuristicAIplayer.Difficulty.VeryEasy, false, new bool[5] {false, false, false, false, true}),
                    new DelayEvent(360f),
                    new AIEvent(HeuristicAIplayer.Difficulty.VeryEasy, false, new bool[5] {false, false, false, false, false}),
                },
                skybox: 0,
                colorShift: 0f,
                songName: "song2",
                numTips: 0,
                cameraAdjustment: -0.5f
            );

            // The 34 -1 entries are all type 2 and lie within about 130 units of (490, -270,
            // -790). That cluster sits roughly between side 0's stack at (755.64, 80.12, -732.60)
            // and side 1's at (249.27, -664.82, -674.57), and the message calls them neutral Black
            // Holes. Side 0's type 5, 3 and 0 entries share one position, as do side 1's type 3
            // and 0 entries. Both sides get 150 energy, and AI slot 3 stays set through the
            // 0.5-second and 10-second delays around the message before every slot is cleared.
            level9 = new Level(
                id: 9,
                levelName: "Supermassive",
                seed: 1581207305,
                isSkirmish: false,
                standardSpawns: false,
                aiDifficulty: HeuristicAIplayer.Difficulty.Easy,
                levelData: new List<SpawnPosition>()
                {
                    new SpawnPosition(0, 5, new Vector3(755.6427f, 80.12324f, -732.6002f), true),
                    new SpawnPosition(0, 3, new Vector3(755.6427f, 80.12324f, -732.6002f), true),
                    new SpawnPosition(0, 0, new Vector3(755.6427f, 80.12324f, -732.6002f), true),
                    new SpawnPosition(1, 3, new Vector3(249.2678f, -664.8174f, -674.5734f), true),
                    new SpawnPosition(1, 0, new Vector3(249.2678f, -664.8174f, -674.5734f), true),
                    new SpawnPosition(-1, 2, new Vector3(490.6234f, -251.3702f, -775.545f), true),
                    new SpawnPosition(-1, 2, new Vector3(501.6673f, -252.3964f, -762.4905f), true),
                    new SpawnPosition(-1, 2, new Vector3(488.3926f, -276.8897f, -755.5386f), true),
                    new SpawnPosition(-1, 2, new Vector3(505.2164f, -256.8444f, -756.3156f), true),
                    new SpawnPosition(-1, 2, new Vector3(500.5239f, -267.6639f, -789.6317f), true),
                    new SpawnPosition(-1, 2, new Vector3(503.8879f, -256.5902f, -797.6226f), true),
                    new SpawnPosition(-1, 2, new Vector3(494.3087f, -281.5649f, -779.9567f), true),
                    new SpawnPosition(-1, 2, new Vector3(477.5601f, -296.1966f, -772.8757f), true),
                    new SpawnPosition(-1, 2, new Vector3(441.2793f, -255.5943f, -745.7854f), true),
                    new SpawnPosition(-1, 2, new Vector3(498.0932f, -265.7831f, -727.3875f), true),
                    new SpawnPosition(-1, 2, new Vector3(446.22f, -312.5854f, -758.9731f), true),
                    new SpawnPosition(-1, 2, new Vector3(457.7154f, -281.2617f, -743.7188f), true),
                    new SpawnPosition(-1, 2, new Vector3(518.9142f, -360.2875f, -764.118f), true),
                    new SpawnPosition(-1, 2, new Vector3(540.7591f, -322.4481f, -716.0663f), true),
                    new SpawnPosition(-1, 2, new Vector3(479.6807f, -314.483f, -817.275f), true),
                    new SpawnPosition(-1, 2, new Vector3(458.9644f, -323.1682f, -798.8314f), true),
                    new SpawnPosition(-1, 2, new Vector3(499.5549f, -277.097f, -879.8144f), true),
                    new SpawnPosition(-1, 2, new Vector3(492.597f, -242.8445f, -865.1041f), true),
                    new SpawnPosition(-1, 2, new Vector3(473.3848f, -259.6256f, -845.5477f), true),
                    new SpawnPosition(-1, 2, new Vector3(426.2582f, -276.5934f, -849.8182f), true),
                    new SpawnPosition(-1, 2, new Vector3(484.3144f, -188.06f, -814.0526f), true),
                    new SpawnPosition(-1, 2, new Vector3(428.278f, -206.0486f, -731.5485f), true),
                    new SpawnPosition(-1, 2, new Vector3(476.426f, -185.1319f, -768.0315f), true),
                    new SpawnPosition(-1, 2, new Vector3(523.857f, -177.8838f, -797.5109f), true),
                    new SpawnPosition(-1, 2, new Vector3(540.912f, -233.2584f, -802.487f), true),
                    new SpawnPosition(-1, 2, new Vector3(553.6737f, -321.9322f, -827.2892f), true),
                    new SpawnPosition(-1, 2, new Vector3(515.0637f, -344.2121f, -838.2144f), true),
                    new SpawnPosition(-1, 2, new Vector3(505.7746f, -385.4962f, -838.6129f), true),
                    new SpawnPosition(-1, 2, new Vector3(578.1257f, -290.2408f, -842.6628f), true),
                    new SpawnPosition(-1, 2, new Vector3(542.4149f, -270.894f, -816.5497f), true),
                    new SpawnPosition(-1, 2, new Vector3(541.1002f, -270.0445f, -800.3406f), true),
                    new SpawnPosition(-1, 2, new Vector3(524.6434f, -281.4632f, -795.8777f), true),
                    new SpawnPosition(-1, 2, new Vector3(401.9086f, -307.3708f, -746.3802f), true),
                    new SpawnPosition(-1, 2, new Vector3(533.7761f, -180.5108f, -742.6812f), true)
                },
                events: new List<GameEvent>()
                {
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] {true, true, true, true, true}),
                    new DelayEvent(8f),
                    new LockEvent(new bool[5] {false, false, false, false, false}),
                    new SetEnergyEvent(150, 0),
                    new SetEnergyEvent(150, 1),
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] {false, false, false, true, false}),
                    new DelayEvent(0.5f),
                    new InfoEvent("There is a cluster of neutral Black Holes here. Your Sentinels won't harm them, but they can still be destroyed if they are caught in a Missile Launchers's blast.\n\nTry to use them to your advantage.", 20f),
                    new DelayEvent(10f),
                    new AIEvent(HeuristicAIplayer.Difficulty.Medium, false, new bool[5] {false, false, false, false, false}),
                },
                skybox: 0,
                colorShift: 0f,
                songName: "song1",
                numTips: 0
            );

            // Side 0 has a type 5, a type 3 and two type 0 entries, and one of the type 0 entries
            // sits exactly at the type 5 position (-568.1373, 311.1784, -1034.014). Side 1's type
            // 3 and type 0 entries are about 3.8 units apart. After the 8-second delay every lock
            // slot is cleared, each side gets 150 energy and the AI runs Easy with every slot
            // false. No message or objective follows, so the script ends there.
            level8 = new Level(
                id: 8,
                levelName: "Showdown",
                seed: 940998459,
                isSkirmish: false,
                standardSpawns: false,
                aiDifficulty: HeuristicAIplayer.Difficulty.Easy,
                levelData: new List<SpawnPosition>()
                {
                    new SpawnPosition(0, 5, new Vector3(-568.1373f, 311.1784f, -1034.014f), true),
                    new SpawnPosition(0, 3, new Vector3(-575.0538f, 319.9884f, -1029.379f), true),
                    new SpawnPosition(1, 3, new Vector3(352.4642f, -711.3468f, -642.7153f), true),
                    new SpawnPosition(0, 0, new Vector3(-573.6159f, 316.272f, -1030.491f), true),
                    new SpawnPosition(1, 0, new Vector3(354.4793f, -708.9567f, -640.5781f), true),
                    new SpawnPosition(0, 0, new Vector3(-568.1373f, 311.1784f, -1034.014f), true)
                },
                events: new List<GameEvent>()
                {
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] {true, true, true, true, true}),
                    new DelayEvent(8f),
                    new LockEvent(new bool[5] {false, false, false, false, false}),
                    new SetEnergyEvent(150, 0),
                    new SetEnergyEvent(150, 1),
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] {false, false, false, false, false}),
                },
                skybox: 2,
                colorShift: 0f,
                songName: "song2",
                numTips: 0
            );

            // Side 0's type 0 structures are stacked at one point, and several of side 1's are
            // stacked the same way. The script gates on a Sentinel build at one fixed target, with
            // only index 3 unlocked, before easing the locks. The SpawnEvent then places a side-1
            // type 4 structure, and the KillObjective waits for that same type and side.
            // Change the spawned type or side and the objective no longer matches anything.
            // SetEnergyEvent(0, 1) right after the spawn keeps side 1 at zero energy at that
            // point. The final AIEvent and LockEvent, both all false, run only after that kill, so
            // the last stage is fully open.
            level7 = new Level(
                id: 7,
                levelName: "Missile Defence",
                seed: 666314845,
                isSkirmish: false,
                standardSpawns: false,
                aiDifficulty: HeuristicAIplayer.Difficulty.Easy,
                levelData: new List<SpawnPosition>()
                {
                    new SpawnPosition(0, 5, new Vector3(-463.9368f, -1383.787f, -2246.432f), true),
                    new SpawnPosition(0, 3, new Vector3(-467.3164f, -1385.149f, -2248.312f), true),
                    new SpawnPosition(1, 3, new Vector3(966.5619f, -403.766f, -684.345f), true),
                    new SpawnPosition(0, 0, new Vector3(-464.438f, -1383.964f, -2246.506f), true),
                    new SpawnPosition(0, 0, new Vector3(-461.3788f, -1382.702f, -2244.379f), true),
                    new SpawnPosition(0, 0, new Vector3(-458.766f, -1381.623f, -2242.564f), true),
                    new SpawnPosition(0, 0, new Vector3(-455.7751f, -1380.38f, -2240.58f), true),
                    new SpawnPosition(0, 0, new Vector3(-464.438f, -1383.964f, -2246.506f), true),
                    new SpawnPosition(0, 0, new Vector3(-464.438f, -1383.964f, -2246.506f), true),
                    new SpawnPosition(0, 0, new Vector3(-464.438f, -1383.964f, -2246.506f), true),
                    new SpawnPosition(0, 0, new Vector3(-464.438f, -1383.964f, -2246.506f), true),
                    new SpawnPosition(0, 0, new Vector3(-464.438f, -1383.964f, -2246.506f), true),
                    new SpawnPosition(0, 0, new Vector3(-464.438f, -1383.964f, -2246.506f), true),
                    new SpawnPosition(0, 0, new Vector3(-464.438f, -1383.964f, -2246.506f), true),
                    new SpawnPosition(1, 0, new Vector3(962.0954f,-404.0679f,-684.3419f), true),
                    new SpawnPosition(1, 0, new Vector3(958.4377f,-404.47f,-684.3459f), true),
                    new SpawnPosition(1, 0, new Vector3(921.4799f,-417.0747f,-682.1269f), true),
                    new SpawnPosition(1, 0, new Vector3(931.0134f,-412.0732f,-683.0479f), true),
                    new SpawnPosition(1, 0, new Vector3(931.0134f,-412.0732f,-683.0479f), true),
                    new SpawnPosition(1, 0, new Vector3(931.0134f,-412.0732f,-683.0479f), true),
                    new SpawnPosition(1, 0, new Vector3(931.0134f,-412.0732f,-683.0479f), true),
                    new SpawnPosition(1, 0, new Vector3(931.0134f,-412.0732f,-683.0479f), true),
                    new SpawnPosition(1, 0, new Vector3(931.0134f,-412.0732f,-683.0479f), true),
                    new SpawnPosition(1, 0, new Vector3(931.0134f,-412.0732f,-683.0479f), true)
                },
                events: new List<GameEvent>()
                {
                    new AIEvent(HeuristicAIplayer.Difficulty.VeryEasy, false, new bool[5] {true, true, true, true, true}),
                    new DelayEvent(8f),
                    new SetEnergyEvent(0, 0),
                    new SetEnergyEvent(0, 1),
                    new AIEvent(HeuristicAIplayer.Difficulty.VeryEasy, false, new bool[5] {true, true, true, true, false}),
                    new LockEvent(new bool[5] {true, true, true, false, true}),
                    new InfoEvent("Your Energy Nodes are currently vulnerable to a Missile Launcher attack.\n\nIf the enemy attacks from their base, the Missile Launcher will be protected and you won't be able to destroy it in time.\n\nBuild a Sentinel at the target so that the enemy can't attack you from their base."),
                    new BuildObjective(Entity.DEFENDER, new List<Vector3>() { new Vector3(553.0886f, -890.4989f, -1560.99f) }),
                    new LockEvent(new bool[5] {true, true, false, true, true}),
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] {true, true, true, true, true}),
                    new LockEvent(new bool[5] {true, false, false, false, false}),
                    new InfoEvent(""),
                    new DelayEvent(1.5f),
                    new InfoEvent("The enemy could still attack you with a Missile Launcher, but it would have to be from an unprotected location.\n\nIf a Missile Launcher is built, you will need to quickly fly over to it and attack it with Turrets point blank."),
                    new DelayEvent(14f),
                    new InfoEvent(""),
                    new SpawnEvent(new List<SpawnPosition>
                    {
                        new SpawnPosition(1, 4, new Vector3(203.426f, -1741.803f, -2510.328f), true)
                    }, false, false, false),
                    new SetEnergyEvent(0, 1),
                    new DelayEvent(0.5f),
                    new InfoEvent("A Missile Launcher is targeting you!\n\nDestroy it before it activates!"),
                    new KillObjective(Entity.MISSILE_TURRET, 1, false, false),
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] {false, false, false, false, false}),
                    new LockEvent(new bool[5] {false, false, false, false, false}),
                    new InfoEvent(""),
                    new DelayEvent(2f),
                    new InfoEvent("Finish off the enemy.\n\nIt may be a good idea to build Energy Nodes in other locations as a safeguard against further Missile Launcher attacks.", 20f)
                },
                skybox: 3,
                colorShift: 0f,
                songName: "song3",
                numTips: 0
            );

            // The ShowLocationsEvent targets (1185.622, -1019.044, 1308.411), the first side-1
            // type 0 entry, and passes 5.25 for both timings where level2 uses the class
            // constants. The four Black Hole targets cluster near (1334, -990, 1069), and the
            // Sentinel target (1337.15, -992.2165, 1062.227) sits among them. Slot 4 stays locked
            // through every lesson until the Missile Launcher step opens all slots, after the
            // 90-second delay. The final AIEvent sets slots 1 and 4.
            level6 = new Level(
                id: 6,
                levelName: "Deadlock",
                seed: 2076207056,
                isSkirmish: false,
                standardSpawns: false,
                aiDifficulty: HeuristicAIplayer.Difficulty.Easy,
                levelData: new List<SpawnPosition>()
                {
                    new SpawnPosition(0, 5, new Vector3(702.654f, 60.78151f, 359.2259f), true),
                    new SpawnPosition(0, 2, new Vector3(709.7098f, 42.07356f, 395.1936f), true),
                    new SpawnPosition(0, 2, new Vector3(722.1362f, 53.52532f, 357.8462f), true),
                    new SpawnPosition(0, 2, new Vector3(694.4981f, 37.83237f, 403.8361f), true),
                    new SpawnPosition(0, 2, new Vector3(764.3431f, 28.78552f, 391.3817f), true),
                    new SpawnPosition(0, 2, new Vector3(737.6296f, 43.64085f, 361.5867f), true),
                    new SpawnPosition(0, 1, new Vector3(778.1257f, 33.2569f, 357.543f), true),
                    new SpawnPosition(0, 1, new Vector3(778.2014f, 38.20818f, 357.5674f), true),
                    new SpawnPosition(0, 1, new Vector3(775.6948f, 30.93864f, 361.8414f), true),
                    new SpawnPosition(0, 1, new Vector3(769.7787f, 35.30003f, 396.7477f), true),
                    new SpawnPosition(0, 1, new Vector3(767.2932f, 33.52223f, 395.8446f), true),
                    new SpawnPosition(0, 1, new Vector3(695.0669f, 11.97147f, 408.8354f), true),
                    new SpawnPosition(0, 1, new Vector3(704.0358f, 7.718358f, 416.8161f), true),
                    new SpawnPosition(0, 1, new Vector3(707.4438f, 6.110425f, 419.8365f), true),
                    new SpawnPosition(0, 1, new Vector3(690.2698f, 14.21168f, 404.6103f), true),
                    new SpawnPosition(0, 1, new Vector3(783.2999f, 22.8618f, 336.8571f), true),
                    new SpawnPosition(0, 1, new Vector3(781.4531f, 25.32544f, 338.1676f), true),
                    new SpawnPosition(0, 3, new Vector3(713.7662f, 42.41277f, 390.7792f), true),
                    new SpawnPosition(0, 3, new Vector3(743.9771f, 47.08826f, 357.2989f), true),
                    new SpawnPosition(0, 3, new Vector3(682.265f, 31.65342f, 403.4484f), true),
                    new SpawnPosition(0, 3, new Vector3(766.2075f, 22.15736f, 378.5756f), true),
                    new SpawnPosition(0, 3, new Vector3(700.3207f, 9.47122f, 413.5234f), true),
                    new SpawnPosition(0, 3, new Vector3(697.5513f, 10.78077f, 411.0647f), true),
                    new SpawnPosition(0, 0, new Vector3(719.9844f, 42.93275f, 384.0124f), true),
                    new SpawnPosition(0, 0, new Vector3(727.4337f, 43.64545f, 376.0439f), true),
                    new SpawnPosition(0, 0, new Vector3(732.4242f, 43.67214f, 369.0939f), true),
                    new SpawnPosition(0, 0, new Vector3(724.3139f, 43.34988f, 379.4354f), true),
                    new SpawnPosition(0, 0, new Vector3(705.6062f, 41.7453f, 399.6946f), true),
                    new SpawnPosition(0, 0, new Vector3(716.0801f, 42.60626f, 388.2612f), true),
                    new SpawnPosition(0, 0, new Vector3(722.1744f, 43.11589f, 381.6291f), true),
                    new SpawnPosition(1, 2, new Vector3(1206.007f, -1012.237f, 1315.785f), true),
                    new SpawnPosition(1, 2, new Vector3(1162.455f, -1025.277f, 1295.642f), true),
                    new SpawnPosition(1, 2, new Vector3(1171.048f, -1054.387f, 1325.356f), true),
                    new SpawnPosition(1, 2, new Vector3(1204.847f, -978.0989f, 1320.957f), true),
                    new SpawnPosition(1, 2, new Vector3(1153.822f, -1027.552f, 1298.127f), true),
                    new SpawnPosition(1, 2, new Vector3(1181.981f, -1018.845f, 1331.523f), true),
                    new SpawnPosition(1, 1, new Vector3(1216.576f, -1010.096f, 1283.36f), true),
                    new SpawnPosition(1, 1, new Vector3(1220.566f, -1008.333f, 1282.075f), true),
                    new SpawnPosition(1, 1, new Vector3(1220.607f, -1016.504f, 1280.826f), true),
                    new SpawnPosition(1, 1, new Vector3(1213.601f, -1011.162f, 1285.039f), true),
                    new SpawnPosition(1, 1, new Vector3(1210.116f, -1012.412f, 1287.006f), true),
                    new SpawnPosition(1, 1, new Vector3(1109.796f, -1030.6f, 1307.927f), true),
                    new SpawnPosition(1, 1, new Vector3(1112.88f, -1029.926f, 1307.168f), true),
                    new SpawnPosition(1, 1, new Vector3(1106.76f, -1031.264f, 1308.674f), true),
                    new SpawnPosition(1, 1, new Vector3(1103.324f, -1031.665f, 1309.441f), true),
                    new SpawnPosition(1, 1, new Vector3(1099.36f, -1031.162f, 1310.105f), true),
                    new SpawnPosition(1, 1, new Vector3(1156.646f, -1009.64f, 1351.945f), true),
                    new SpawnPosition(1, 1, new Vector3(1157.254f, -1012.659f, 1350.185f), true),
                    new SpawnPosition(1, 1, new Vector3(1124.218f, -1033.308f, 1363.505f), true),
                    new SpawnPosition(1, 1, new Vector3(1121.578f, -1034.16f, 1364.811f), true),
                    new SpawnPosition(1, 1, new Vector3(1127.541f, -1032.235f, 1361.86f), true),
                    new SpawnPosition(1, 1, new Vector3(1221.031f, -985.282f, 1300.131f), true),
                    new SpawnPosition(1, 1, new Vector3(1218.632f, -984.2363f, 1303.194f), true),
                    new SpawnPosition(1, 3, new Vector3(1200.953f, -1015.529f, 1292.725f), true),
                    new SpawnPosition(1, 3, new Vector3(1187.485f, -1017.528f, 1329.903f), true),
                    new SpawnPosition(1, 3, new Vector3(1172.307f, -1020.87f, 1326.552f), true),
                    new SpawnPosition(1, 3, new Vector3(1168.488f, -1025.087f, 1294.316f), true),
                    new SpawnPosition(1, 3, new Vector3(1138.505f, -1030.043f, 1302.04f), true),
                    new SpawnPosition(1, 3, new Vector3(1134.444f, -1030.04f, 1302.873f), true),
                    new SpawnPosition(1, 3, new Vector3(1169.931f, -1047.197f, 1329.511f), true),
                    new SpawnPosition(1, 3, new Vector3(1208.86f, -979.9167f, 1315.747f), true),
                    new SpawnPosition(1, 0, new Vector3(1185.622f, -1019.044f, 1308.411f), true),
                    new SpawnPosition(1, 0, new Vector3(1179.39f, -1019.995f, 1316.535f), true),
                    new SpawnPosition(1, 0, new Vector3(1176.447f, -1020.441f, 1320.376f), true),
                    new SpawnPosition(1, 0, new Vector3(1182.909f, -1019.46f, 1311.939f), true),
                    new SpawnPosition(1, 0, new Vector3(1212.475f, -1009.838f, 1304.775f), true)
                },
                events: new List<GameEvent>()
                {
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] {true, true, true, true, true}),
                    new DelayEvent(3f),
                    new ShowLocationsEvent(new List<Vector3>()
                    {
                        new Vector3(1185.622f, -1019.044f, 1308.411f)
                    }, 5.25f, 5.25f, true, true),
                    new LockEvent(new bool[5] {false, false, false, false, true}),

                    new SetEnergyEvent(0, 0),
                    new SetEnergyEvent(0, 1),
                    new AIEvent(HeuristicAIplayer.Difficulty.VeryEasy, false, new bool[5] {false, false, false, false, true}),
                    new InfoEvent("You are stuck in a deadlock with the enemy.\n\nYou will need a plan of attack -- for now, increase your income and save up some energy."),
                    new BuildObjective(Entity.ENERGY_NODE),
                    new BuildObjective(Entity.ENERGY_NODE),
                    new BuildObjective(Entity.ENERGY_NODE),
                    new SaveObjective(400),
                    new InfoEvent("Let's try to draw the enemy fire to a location closer to their base. This way, we will have a better position to attack from.\n\nBuild a Black Hole at each of the targets."),
                    new LockEvent(new bool[5] {true, true, false, true, true}),
                    new BuildObjective(Entity.BLACK_HOLE, new List<Vector3>()
                    {
                        new Vector3(1327.642f, -984.0627f, 1069.3f),
                        new Vector3(1341.286f, -1000.443f, 1071.404f),
                        new Vector3(1338.684f, -991.2031f, 1073.964f),
                        new Vector3(1328.032f, -983.4143f, 1061.121f)
                    }),
                    new LockEvent(new bool[5] {true, true, true, true, true}),
                    new InfoEvent(""),
                    new DelayEvent(3f),
                    new InfoEvent("To draw fire to your Black Holes, build a Sentinel at the target."),
                    new LockEvent(new bool[5] {true, true, true, false, true}),
                    new BuildObjective(Entity.DEFENDER, new List<Vector3>()
                    {
                        new Vector3(1337.15f, -992.2165f, 1062.227f)
                    }),
                    new LockEvent(new bool[5] {false, false, false, false, true}),
                    new DelayEvent(8f),
                    new InfoEvent("You can now attack from a closer position without drawing enemy fire.\n\nBuild some Turrets at the target."),
                    new BuildObjective(Entity.TURRET, new List<Vector3>()
                    {
                        new Vector3(1439.187f, -1019.667f, 1124.319f)
                    }),
                    new DelayEvent(8f),
                    new InfoEvent(""),
                    new DelayEvent(2f),
                    new InfoEvent("Keep pressing the attack. If your Sentinel is destroyed, you can rebuild it.", 20f),
                    new DelayEvent(90f),
                    new InfoEvent(""),
                    new DelayEvent(2f),
                    new InfoEvent("There is another tool at your disposal for dealing with deadlocks: Missile Launchers.\n\nWhen you build a Missile Launcher, it locks on to the closest enemy structure. Once it reaches full health, it will launch itself at the target, destroying everything nearby."),
                    new LockEvent(new bool[5] {false, false, false, false, false}),
                    new BuildObjective(Entity.MISSILE_TURRET),
                    new AIEvent(HeuristicAIplayer.Difficulty.VeryEasy, false, new bool[5] {false, true, false, false, true}),
                    new DelayEvent(1f),
                    new InfoEvent("")
                },
                skybox: 0,
                colorShift: 0f,
                songName: "song4",
                numTips: 0
            );

            // After the opening delay every lock slot except slot 4 is cleared, both sides get 150
            // energy and the AI runs VeryEasy with only slot 4 set. The single message carries 5
            // as its extra value, the smallest passed to any InfoEvent here, and no objective
            // follows it. numTips 13 matches level4, and cameraAdjustment 0f is passed explicitly,
            // as in levels 2 to 4.
            level5 = new Level(
                id: 5,
                levelName: "Hive",
                seed: 663229693,
                isSkirmish: false,
                standardSpawns: false,
                aiDifficulty: HeuristicAIplayer.Difficulty.Easy,
                levelData: new List<SpawnPosition>()
                {
                    new SpawnPosition(0, 5, new Vector3(87.92818f, -97.98776f, 185.5861f), true),
                    new SpawnPosition(0, 3, new Vector3(88.5517f, -109.7914f, 185.8159f), true),
                    new SpawnPosition(1, 3, new Vector3(75.89914f, 496.8691f, -237.2122f), true),
                    new SpawnPosition(0, 0, new Vector3(88.52355f, -105.2917f, 185.8731f), true),
                    new SpawnPosition(1, 0, new Vector3(75.3356f, 495.9502f, -232.9873f), true)
                },
                events: new List<GameEvent>()
                {
                    new AIEvent(HeuristicAIplayer.Difficulty.VeryEasy, false, new bool[5] {true, true, true, true, true}),
                    new DelayEvent(8f),
                    new LockEvent(new bool[5] {false, false, false, false, true}),
                    new SetEnergyEvent(150, 0),
                    new SetEnergyEvent(150, 1),
                    new AIEvent(HeuristicAIplayer.Difficulty.VeryEasy, false, new bool[5] {false, false, false, false, true}),
                    new InfoEvent("Destroy the enemy Energy Nodes.", 5f)
                },
                skybox: 2,
                colorShift: 0f,
                songName: "song5",
                numTips: 13,
                cameraAdjustment: 0f
            );

            // Sentinel tutorial. Only slot 3 is open at first, and side 0 starts with 40 energy
            // against side 1's 0. The first Sentinel target is exactly the side-0 type 5 position.
            // The SpawnEvent adds eleven side-1 type 0 entries and one type 3 entry. The
            // MoveObjective uses MoveToHidden with 170 as its distance, centred on that type 3
            // entry at (1123.897, -78.60239, 746.1064). The KillObjective names the type 0 entry
            // at (1118.79, -107.6223, 727.5559), about 35 units from it. The last lock also opens
            // slot 1, matching the closing hint about Turrets.
            level4 = new Level(
                id: 4,
                levelName: "Sentinels",
                seed: 627408403,
                isSkirmish: false,
                standardSpawns: false,
                aiDifficulty: HeuristicAIplayer.Difficulty.Easy,
                levelData: new List<SpawnPosition>()
                {
                    new SpawnPosition(0, 5, new Vector3(291.1264f, 203.6984f, -144.6259f), true),
                    new SpawnPosition(0, 0, new Vector3(279.4908f, 204.2964f, -152.2338f), true),
                    new SpawnPosition(0, 0, new Vector3(282.8188f, 204.1254f, -150.0578f), true),
                    new SpawnPosition(0, 0, new Vector3(286.0694f, 203.9583f, -147.9324f), true)
                },
                events: new List<GameEvent>()
                {
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] {true, true, true, true, true}),
                    new DelayEvent(8f),
                    new LockEvent(new bool[5] {true, true, true, false, true}),
                    new SetEnergyEvent(40, 0),
                    new SetEnergyEvent(0, 1),
                    new InfoEvent("Sentinels are used to claim territory. They activate when they reach full health.\n\nBuild a Sentinel at the target."),
                    new BuildObjective(Entity.DEFENDER, new List<Vector3>()
                    {
                        new Vector3(291.1264f, 203.6984f, -144.6259f)
                    }),
                    new DelayEvent(15),
                    new InfoEvent(""),
                    new LockEvent(new bool[5] {false, true, true, false, true}),

                    new DelayEvent(2f),

                    new SpawnEvent(new List<SpawnPosition>
                    {
                        new SpawnPosition(1, 0, new Vector3(673.3033f, 132.7497f, 177.4591f), true),
                        new SpawnPosition(1, 0, new Vector3(940.8868f, -165.4341f, 161.3454f), true),
                        new SpawnPosition(1, 0, new Vector3(639.1495f, 32.99575f, 487.0906f), true),
                        new SpawnPosition(1, 0, new Vector3(632.5011f, 29.29792f, 502.3392f), true),
                        new SpawnPosition(1, 0, new Vector3(643.9675f, 13.1144f, 504.562f), true),
                        new SpawnPosition(1, 0, new Vector3(287.4532f, 47.22834f, 977.3282f), true),
                        new SpawnPosition(1, 0, new Vector3(25.27871f, 279.8811f, 963.0951f), true),
                        new SpawnPosition(1, 0, new Vector3(1127.696f, -56.64266f, 759.9329f), true),
                        new SpawnPosition(1, 0, new Vector3(1072.434f, -144.8397f, 669.5272f), true),
                        new SpawnPosition(1, 0, new Vector3(1107.725f, -128.0083f, 698.709f), true),
                        new SpawnPosition(1, 0, new Vector3(1118.79f, -107.6223f, 727.5559f), true),
                        new SpawnPosition(1, 3, new Vector3(1123.897f, -78.60239f, 746.1064f), true)
                    }, false, false, false),
                    new InfoEvent("Sentinels destroy all nearby enemy structures. Notice that the twine has changed colour to indicate the Sentinel's range.\n\nDestroy the enemy Energy Nodes using Sentinels."),
                    new MoveObjective(new Vector3(1123.897f, -78.60239f, 746.1064f), MoveObjective.MoveType.MoveToHidden, 170),
                    new InfoEvent("Make sure not to build in the enemy Sentinel's range.\n\nBy building just outside of the range, you can push it back."),
                    new KillObjective(Entity.ENERGY_NODE, new Vector3(1118.79f, -107.6223f, 727.5559f)),
                    new InfoEvent(""),
                    new DelayEvent(1f),
                    new InfoEvent("You can't destroy the Energy Node that is behind the enemy Sentinel using Sentinels alone. You will need to use Turrets here."),
                    new LockEvent(new bool[5] {false, false, true, false, true}),
                },
                skybox: 3,
                colorShift: 0f,
                songName: "song3",
                numTips: 13,
                cameraAdjustment: 0f
            );

            // Both sides get 150 energy. The lock and the VeryEasy AIEvent use the same pattern,
            // with slots 3 and 4 set and the rest false. Three Energy Node BuildObjectives in a
            // row ask for three builds one after another, and a 0.5-second delay follows them
            // before the second message. That message carries 20 as its extra value and is the
            // last event, so nothing in the script waits on the enemy Energy Nodes it mentions.
            level3 = new Level(
                id: 3,
                levelName: "Parity",
                seed: 398352450,
                isSkirmish: false,
                standardSpawns: false,
                aiDifficulty: HeuristicAIplayer.Difficulty.Easy,
                levelData: new List<SpawnPosition>()
                {
                    new SpawnPosition(0, 5, new Vector3(256.0206f, -2.715399f, -957.7402f), true),
                    new SpawnPosition(0, 0, new Vector3(260.0296f,-6.544637f,-965.1362f), true),
                    new SpawnPosition(1, 0, new Vector3(286.551f, 776.2888f, -79.37713f), true)
                },
                events: new List<GameEvent>()
                {
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] {true, true, true, true, true}),
                    new DelayEvent(8f),
                    new LockEvent(new bool[5] {false, false, false, true, true}),
                    new SetEnergyEvent(150, 0),
                    new SetEnergyEvent(150, 1),
                    new AIEvent(HeuristicAIplayer.Difficulty.VeryEasy, false, new bool[5] {false, false, false, true, true}),
                    new InfoEvent("When starting from the basics, it's usually a good idea to build Energy Nodes as fast as possible.\n\nYou can click the left mouse button repeatedly to build quickly.\n\nBuild some Energy Nodes."),
                    new BuildObjective(Entity.ENERGY_NODE),
                    new BuildObjective(Entity.ENERGY_NODE),
                    new BuildObjective(Entity.ENERGY_NODE),
                    new DelayEvent(0.5f),
                    new InfoEvent("When you click to build, you build the currently selected structure type, shown at the top left.\n\nYou can change the currently selected type by building through the build menu, or by using the number keys.\n\nKeep building up income and destroy the enemy Energy Nodes.", 20f),
                },
                skybox: 2,
                colorShift: 0f,
                songName: "song2",
                numTips: 11,
                cameraAdjustment: 0f
            );


            // Black Hole tutorial. Each side starts with three type 0 entries stacked at one
            // point, and the ShowLocationsEvent points at side 1's stack (326.4516, -865.6801,
            // 945.1292). The same type 1 entry at (-293.2328, -732.8415, 395.4555) is spawned
            // twice: first with flags (true, false, true), and later, after the Black Hole build,
            // with all three false. Side 1's energy is set to 0 before the KillObjective and to
            // 275 afterwards, while the AI steps from VeryEasy to Easy. The last SpawnEvents put a
            // type 2 entry about 8.5 units from side 1's stack and two more type 0 entries on it.
            level2 = new Level(
                id: 2,
                levelName: "Singularity",
                seed: 1052827782,
                isSkirmish: false,
                standardSpawns: false,
                aiDifficulty: HeuristicAIplayer.Difficulty.Easy,
                levelData: new List<SpawnPosition>()
                {
                    new SpawnPosition(0, 5, new Vector3(-658.108f,-659.393f,74.26762f), true),
                    new SpawnPosition(0, 0, new Vector3(-661.8989f,-663.7736f,82.96049f), true),
                    new SpawnPosition(0, 0, new Vector3(-661.8989f,-663.7736f,82.96049f), true),
                    new SpawnPosition(0, 0, new Vector3(-661.8989f,-663.7736f,82.96049f), true),
                    new SpawnPosition(1, 0, new Vector3(326.4516f, -865.6801f, 945.1292f), true),
                    new SpawnPosition(1, 0, new Vector3(326.4516f, -865.6801f, 945.1292f), true),
                    new SpawnPosition(1, 0, new Vector3(326.4516f, -865.6801f, 945.1292f), true)
                },
                events: new List<GameEvent>()
                {
                    new LockEvent(new bool[5] {true, true, true, true, true}),

                    new AIEvent(HeuristicAIplayer.Difficulty.VeryEasy, false, new bool[5] {true, true, true, true, true}),
                    new DelayEvent(3f),
                    new ShowLocationsEvent(new List<Vector3>()
                    {
                        new Vector3(326.4516f, -865.6801f, 945.1292f)
                    }, ShowLocationsEvent.WAIT_TIME, ShowLocationsEvent.TRANSITION_TIME, true, false),

                    new SpawnEvent(new List<SpawnPosition>
                    {
                        new SpawnPosition(1, 1, new Vector3(-293.2328f, -732.8415f, 395.4555f), false),
                    }, true, false, true),
                    new SetEnergyEvent(150, 0),
                    new DelayEvent(2.5f),

                    new InfoEvent("Your Energy Nodes are in danger!\n\nBuild a Black Hole at the target to absorb the projectiles."),
                    new LockEvent(new bool[5] {true, true, false, true, true}),
                    new BuildObjective(Entity.BLACK_HOLE, new List<Vector3>()
                    {
                        new Vector3(-665.0632f, -667.8639f, 92.46405f)
                    }),
                    new InfoEvent(""),
                    new DelayEvent(1),

                    new SpawnEvent(new List<SpawnPosition>
                    {
                        new SpawnPosition(1, 1, new Vector3(-293.2328f, -732.8415f, 395.4555f), false),
                    }, false, false, false),

                    new DelayEvent(3f),
                    
                    new InfoEvent("Though Black Holes don't get targeted by Turrets directly, their gravitational pull allows them to protect nearby structures.\n\nA Black Hole's gravitational pull gets stronger as it gains health.\n\nBuild Energy Nodes at the targets to increase your income."),
                    new LockEvent(new bool[5] {false, true, true, true, true}),
                    new BuildObjective(Entity.ENERGY_NODE, new List<Vector3>()
                    {
                        new Vector3(-658.6154f,-659.9932f,75.7001f),
                        new Vector3(-657.3818f,-658.4272f,71.47078f),
                        new Vector3(-656.4943f,-657.1921f,66.99054f)
                    }),

                    new DelayEvent(0.5f),

                    new InfoEvent("Now it's time to launch a counter-attack!\n\nTry to build your Turrets further away from the enemy Turrets than your existing structures. That way, the enemy Turrets will keep firing into your Black Hole instead of targetting your newly built Turrets."),
                    new LockEvent(new bool[5] {false, false, false, true, true}),
                    new BuildObjective(Entity.TURRET),
                    new AIEvent(HeuristicAIplayer.Difficulty.VeryEasy, false, new bool[5] { true, false, false, true, true}),
                    new SetEnergyEvent(0, 1),
                    new KillObjective(Entity.ENERGY_NODE, 1, false, false),

                    new InfoEvent(""),
                    new DelayEvent(0.5f),
                    new SpawnEvent(new List<SpawnPosition>
                    {
                        new SpawnPosition(1, 2, new Vector3(319.5194f, -860.741f, 945.207f), false)
                    }, true, false, false),

                    new DelayEvent(0.4f),

                    new SpawnEvent(new List<SpawnPosition>
                    {
                        new SpawnPosition(1, 0, new Vector3(326.4516f, -865.6801f, 945.1292f), false),
                        new SpawnPosition(1, 0, new Vector3(326.4516f, -865.6801f, 945.1292f), false)
                    }, false, false, false),
                    
                    new AIEvent(HeuristicAIplayer.Difficulty.Easy, false, new bool[5] { true, false, false, true, true}),
                    new SetEnergyEvent(275, 1),
                    new DelayEvent(0.5f),

                    new InfoEvent("The enemy has built a Black Hole of his own!\n\nFortunately, if enough turrets fire on a Black Hole, they can weaken it and overcome its gravitational pull.\n\nDestroy the remaining Energy Nodes.")
                },
                skybox: 2,
                colorShift: 0f,
                songName: "song4",
                numTips: 11,
                cameraAdjustment: 0f
            );

        }
    }
}
