using System;
using Microsoft.Xna.Framework;

namespace LSystemSpace
{
	public class Entity
	{
		/// <summary>
		/// Shared by every entity; each constructor takes the current value and then increments it,
		/// so IDs follow creation order.
		/// </summary>
		public static int IDs = 0;
		public const int ENERGY_NODE = 0;
		public const int TURRET = 1;
		public const int BLACK_HOLE = 2;
		public const int DEFENDER = 3;
		public const int MISSILE_TURRET = 4;
		public const int AVATAR = 5;
		public const int PROJECTILE = 6;
		public const int MISSILE = 7;
		
		public const int ENTITY_MAX = 8;
		public const int EFFECT = 8; // effects live outside the per-type lists
		
		/// <summary>
		/// Types below this value are buildable. The per-type arrays below have exactly this many
		/// entries, so indexing them with AVATAR or a later constant throws.
		/// </summary>
		public const int ENTITY_BUILDABLE_MAX = 5;
		
		//Entities are built a little farther away than they are from the tree than we normally would test for
		public const float BUILD_TEST_OFFSET = 1.5f;
		
		public static string[] iconNames = {"energynodeicon", "turreticon", "blackholeicon", "defendericon", "missilelaunchericon"};
		public static int[] costs = {50, 100, 150, 50, 400};
		
		public static string[] Names = {"Energy Node", "Turret", "Black Hole", "Sentinel", "Missile Launcher"};
		public static string[] Articles = {"an", "a", "a", "a", "a"};
		
		public static string[] VariableNames = {"ENERGY_NODE", "TURRET", "BLACK_HOLE", "DEFENDER", "MISSILE_TURRET"};
		
		//Radii for build test - includes buffer for aesthetic reasons
		public static float[] BuildRadii = {BUILD_TEST_OFFSET,BUILD_TEST_OFFSET,4, 1.875f, BUILD_TEST_OFFSET};
		
		public int ID;
		public int whichEntity;
		
		public bool emitsSound;
		public SoundCollection constantSound;
		public int note; //The nth note currently playing in this sound collection
		
		public bool destroyed;
		
		public VertexPoint vertex;
		
		/// <summary>
		/// Stored on the vertex, so vertex must be non-null before this is read or written.
		/// </summary>
		public Vector3 Position
		{
			set { vertex.Position = value; }
			get { return vertex.Position; }
		}
		public Player owner;
		
		// If this entity should never be redrawn, the vertex does NOT depend on 
		// another vertex in the tree, and there is no need to track the ID
		public bool drawOnlyOnce;
		
		// Fixed precision valued position
		public FVector3 fPos = new FVector3();
		
		public Entity(VertexPoint vertex, Player owner)
		{
			this.vertex = vertex;
			this.owner = owner;
			
			ID = IDs++;
		}
		
		public Vector3 findClosestPoint()
		{
			return LSystemGame.instance.lsystem.kdTree.FindClosest(Position);
		}
		
		public float distanceSquared(Entity entity)
		{
			return Vector3.DistanceSquared(Position, entity.Position);
		}
		
		/// <summary>
		/// Reads only fPos, so the result can differ from distanceSquared unless fPos tracks
		/// Position. Example: (0,0,0) to (3,4,0) gives 25.
		/// </summary>
		public FInt fDistanceSquared(Entity entity)
		{
			FInt dx = entity.fPos.X - fPos.X;
			FInt dy = entity.fPos.Y - fPos.Y;
			FInt dz = entity.fPos.Z - fPos.Z;
			return dx*dx + dy*dy + dz*dz;
		}
		
		public Vector3 direction(Entity entity)
		{
			return Vector3.Normalize(entity.Position- Position);
		}
		
		public FVector3 fDirection(Entity entity)
		{
			FVector3 dPos = new FVector3();

			//Find direction
			dPos.X = entity.fPos.X - fPos.X;
			dPos.Y = entity.fPos.Y - fPos.Y;
			dPos.Z = entity.fPos.Z - fPos.Z;
			
			//Normalize the result
			FInt l = dPos.X*dPos.X + dPos.Y*dPos.Y + dPos.Z*dPos.Z;
			// Coincident positions give length zero; the zero vector is returned instead of
			// dividing by zero.
			if (l != FInt.Create(0))
			{
				l = FInt.Sqrt(l);
				dPos.X = dPos.X / l;
				dPos.Y = dPos.Y / l;
				dPos.Z = dPos.Z / l;
			}
			
			return dPos;
		}
		
		//Inherit all methods below
		
		public virtual void Update(float deltaT) {}
		
		public virtual void Draw(float deltaT) {}
		public virtual void DrawRefract(float deltaT) {}
		
		/*********************
		*       SOUND        *
		*********************/
		
		public virtual void checkIfShouldEmitSound()
		{
			// Entities stop driving their sound once the game is over.
			if (!LSystemGame.instance.gameOver && constantSound != null) {
				constantSound.CheckEntity(this);
			}
		}
	}
}
