using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LSystemSpace.Tests
{
    public class SimulationTests
    {
        static Entity At(float x, float y, float z)
        {
            Entity e = new Entity(new VertexPoint(Vector3.Zero, Color.White, 0), null);
            e.fPos = new FVector3(new Vector3(x, y, z));
            return e;
        }

        [Fact]
        public void FixedPointDistanceAndDirectionAreExact()
        {
            Entity a = At(0, 0, 0), b = At(3, 4, 0);

            Assert.Equal(FInt.Create(25), a.fDistanceSquared(b));
            FVector3 d = a.fDirection(b);
            Assert.Equal(0.6, d.X.ToDouble(), 4);
            Assert.Equal(0.8, d.Y.ToDouble(), 4);
            // Coincident entities give the zero vector instead of dividing by zero.
            Assert.Equal(new FVector3(), a.fDirection(At(0, 0, 0)));
            // Map-wide distances (turret target search) neither overflow nor lose the integer part.
            Assert.Equal(FInt.Create(3000), FInt.Sqrt(a.fDistanceSquared(At(0, 0, 3000))));
        }

        [Fact]
        public void FixedPointSteeringAndWireRoundTrip()
        {
            FVector3 speed = new FVector3(new Vector3(0, 75, 0));
            FVector3 target = new FVector3(new Vector3(75, 0, 0));

            // Projectile steering: the weight stays on the current speed.
            FVector3 next = Utility.interpolateVFixed(speed, target, Projectile.fixedacc);
            Assert.Equal(75 * (1 - 0.973532602), next.X.ToDouble(), 2);
            Assert.Equal(75 * 0.973532602, next.Y.ToDouble(), 2);

            // A build position read back from its raw bits (NetworkManager) is the same number.
            Assert.Equal(next.Y, FInt.Create(next.Y.RawValue, false));
        }

        [Fact]
        public void OneSeedGivesOneLevelLayout()
        {
            Vector3[] Layout(int seed)
            {
                LSystemParameters p = new LSystemParameters { seed = seed };
                return new LSystemWorld(p, false, true, false, false).edges.Select(e => e[1]).ToArray();
            }

            Assert.Equal(Layout(2131674212), Layout(2131674212));
            Assert.NotEqual(Layout(2131674212), Layout(12345));
            // MT19937's reference first output for seed 5489 is 3499211612; Next keeps its top 31
            // bits, whatever the runtime's own Random does.
            Assert.Equal(1749605806, new MersenneTwister(5489).Next());
        }

        [Fact]
        public void CampaignLevelsLoadWithEventsAndObjectives()
        {
            Assert.Equal(6, Level.CampaignLevels.Count);
            for (int i = 0; i < Level.CampaignLevels.Count; i++)
            {
                Assert.Equal(i + 1, Level.CampaignLevels[i].number);
                Assert.NotEmpty(Level.CampaignLevels[i].eventList);
            }

            Level first = Levels.level1;
            Assert.Contains(first.spawnPositions, s => s.whichEntity == Entity.AVATAR);
            Assert.Contains(first.eventList, e => e is WaitForInputEvent);
            Assert.Equal(4, first.eventList.OfType<BuildObjective>().Count());
        }
    }

    /// <summary>
    /// Needs the running game: a skirmish level with its standard spawns (stronghold, energy node
    /// and avatar for each side) and the camera.
    /// </summary>
    [Collection("Game")]
    public class SimulationGameTests
    {
        static LSystemGame Level()
        {
            if (LSystemGame.instance == null)
                new LSystemGame().RunOneFrame();
            LSystemGame.instance.InitializeLevel(false, false, null, 2131674212);
            return LSystemGame.instance;
        }

        [Fact]
        public void BuildObjectiveIsMetByANewStructureOnly()
        {
            LSystemGame game = Level();
            BuildObjective objective = new BuildObjective(Entity.ENERGY_NODE);
            objective.Init();
            objective.Update(0);
            // The stronghold's energy node was there before the objective began.
            Assert.False(objective.complete);

            game.UserPlayer.buildEntity(Entity.ENERGY_NODE, game.avatar.Position);
            objective.Update(0);
            Assert.True(objective.complete);
        }

        [Fact]
        public void AvatarFliesForwardOnTheForwardKeyButNotWhileChatting()
        {
            LSystemGame game = Level();
            Avatar avatar = game.avatar;
            Vector3 look = Vector3.Transform(new Vector3(0, 0, 1), game.camera.rotationMatrix);
            KeyboardState forward = new KeyboardState(Settings.Instance.FORWARD_KEY);
            Vector3 start = avatar.Position;

            avatar.HandleUserInput(forward, new KeyboardState(), new MouseState(), new MouseState(), true);
            avatar.Update(0.5f);
            Assert.Equal(start, avatar.Position);

            avatar.HandleUserInput(forward, new KeyboardState(), new MouseState(), new MouseState(), false);
            avatar.Update(0.5f);
            Assert.True(Vector3.Dot(avatar.Position - start, look) > 10);
        }
    }
}
