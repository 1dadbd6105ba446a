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

        class ZeroRandom : System.Random
        {
            protected override double Sample() { return 0; }
        }

        [Fact]
        public void GrowthRulesAndTrailParticlesCoverTheirWholeRange()
        {
            // A draw of zero picks the first rule set.
            LSystemRule rule = new LSystemRule(Quaternion.Identity, 1f, Color.White);
            var first = new System.Collections.Generic.List<LSystemRule> { rule };
            rule.addRuleSet(first, 1f);
            rule.addRuleSet(new System.Collections.Generic.List<LSystemRule>(), 1f);
            Assert.Same(first, rule.generateFollowingRules(new ZeroRandom()));

            // Each trail head and its seven followers are set up, with none left out.
            ParticleSystem trails = new ParticleSystem(18);
            trails.Initialize(Vector3.Zero, null, 1f, 1f, 1f, 1f, 1f, ParticleSystem.Type.Trails, Color.White, Vector3.Zero, 0f);
            Assert.All(trails.particles, p => Assert.True(p.size > 0f));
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
        public void WorldPastHalfTheShortRangeBuildsItsFullModel()
        {
            Level();
            LSystemWorld world = new LSystemWorld(new LSystemParameters { seed = 7, maxVertices = 20000 }, false, false, false, true);
            Assert.True(world.numVertices > 16384);
            Assert.All(world.getIndices(), i => Assert.True((ushort)i < world.getVertices().Length));
        }

        [Fact]
        public void DefenderAndTurretKeepTheirCountsAndFiringRate()
        {
            LSystemGame game = Level();
            StrongEntity node = (StrongEntity)game.players[1].entities[Entity.ENERGY_NODE][0];

            // A multiplayer defender that recomputes its targets counts each of them once.
            int before = node.numTimesTargetedByDefenders;
            game.multiplayerMode = true;
            try
            {
                foreach (Player p in game.players)
                    foreach (System.Collections.Generic.List<Entity> list in p.entities)
                        foreach (Entity e in list)
                            e.fPos = new FVector3(e.Position);
                game.spawnEntity(game.UserPlayer, Entity.DEFENDER, node.Position, false);
                Defender defender = (Defender)game.UserPlayer.entities[Entity.DEFENDER].Last();
                defender.updateTargets();
                defender.updateTargets();
            }
            finally
            {
                game.multiplayerMode = false;
            }
            Assert.Equal(before + 1, node.numTimesTargetedByDefenders);

            // A turret that waited ten seconds without a target fires once when it finds one.
            game.spawnEntity(game.UserPlayer, Entity.TURRET, node.Position + new Vector3(5, 0, 0), true);
            Turret turret = (Turret)game.UserPlayer.entities[Entity.TURRET].Last();
            turret.currentTarget = null;
            for (int i = 0; i < 100; i++)
                turret.Update(0.1f);
            turret.findNewTarget(true);
            int shots = game.UserPlayer.entities[6].Count;
            for (int i = 0; i < 3; i++)
                turret.Update(0.1f);
            Assert.Equal(shots + 1, game.UserPlayer.entities[6].Count);

            // An entity may be built with no owner.
            new EnergyNode(node.Position, Color.White, null, true);
        }

        [Fact]
        public void KillObjectiveCompletesWhenFewerThanTheRemainingNumberAreLeft()
        {
            LSystemGame game = Level();
            System.Collections.Generic.List<Entity> nodes = game.players[1].entities[Entity.ENERGY_NODE];
            int count = nodes.Count;
            game.spawnEntity(game.players[1], Entity.ENERGY_NODE, nodes[0].Position, true);
            game.spawnEntity(game.players[1], Entity.ENERGY_NODE, nodes[0].Position, true);
            KillObjective objective = new KillObjective(Entity.ENERGY_NODE, count + 1, true, false);
            objective.Init();
            objective.Update(0);
            Assert.False(objective.complete);

            // Both new nodes go in one frame, so the count jumps past count + 1.
            nodes.RemoveRange(count, 2);
            objective.Update(0);
            Assert.True(objective.complete);
        }

        [Fact]
        public void CameraAndCinematicMovesKeepTheirProportions()
        {
            LSystemGame game = Level();
            // Camera and time scale ease alike when both follow the standard curve.
            CameraTransition transition = new CameraTransition(game.avatar.Position, null, 50f, 0f, 1f, false, 10f, 0f, 1f, CameraTransition.Curve.Standard, CameraTransition.Curve.Standard);
            transition.Update(0.1f);
            Assert.Equal(transition.cameraSpin, transition.timeMultiplier);

            // A cinematic's pan shrinks with its image on a screen narrower than 2.35:1.
            PannableCinematicImage image = new PannableCinematicImage(0f, 10f, 0f, 0f, "pan", 1f, 1f, new Vector2(100, 0), new Vector2(100, 0));
            image.Update(0f);
            float aspect = (float)game.GraphicsDevice.PresentationParameters.BackBufferWidth / game.GraphicsDevice.PresentationParameters.BackBufferHeight;
            Assert.Equal(-100f * System.Math.Min(1f, aspect / 2.35f), image.pos.X, 3);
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
