/*
 * Defines the black-hole structure as a StrongEntity, plus two plain data structs. BuildCommand
 * pairs a turn number with an entity type and a position. Choice holds a score with a position, an
 * entity type, a count and a protect flag.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LSystemSpace
{
    /// <summary>
    /// Pulls plain shots toward it and absorbs them (Projectile); entities within its safe range
    /// count as protected (StrongEntity.checkIfSafe).
    /// </summary>
    public class BlackHole : StrongEntity
    {
        /// <summary>
        /// Stored already squared (1406.25), so it can be compared with squared distances without
        /// taking a square root.
        /// </summary>
        public const float BLACK_HOLE_SAFE_RANGE_SQUARED = 37.5f * 37.5f;
        public bool hasBeenHit = false;

        public BlackHole(Vector3 position, Player owner, bool fullHealth)
            : base(new VertexPoint(position, Color.White, 10f), 2.5f, Entity.BuildRadii[BLACK_HOLE], 60f, 2, owner, fullHealth)
        {
            // Set after the base constructor has already used Entity.BuildRadii[BLACK_HOLE] for
            // this entity's radii.
            whichEntity = BLACK_HOLE;

            // Emits a constant looping sound from the shared SoundManager.
            constantSound = SoundManager.Instance.blackHoleSounds;
            emitsSound = true;
        }

        /// <summary>
        /// Adds no behaviour beyond the base update.
        /// </summary>
        public override void Update(float deltaT)
        {
            base.Update(deltaT);
        }
    }

    public struct BuildCommand
    {
        public int turn;
        public int whichEntity;
        public FVector3 fPos;
    }

    public struct Choice
    {
        public float score;
        public Vector3 pos;
        public int toBuild;
        public int numToBuild;
        public bool protect;
    }
}
