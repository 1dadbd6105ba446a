/*
 * One entity placement: the owning player's index, the entity type constant, a world position and
 * a fullHealth flag, stored in lists by Level and SpawnEvent.
 */
using Microsoft.Xna.Framework;

namespace LSystemSpace
{
    public struct SpawnPosition
    {
        public int playerIndex;
        public int whichEntity;
        public Vector3 position;
        public bool fullHealth;
        public SpawnPosition(int playerIndex, int whichEntity, Vector3 position, bool fullHealth)
        {
            this.playerIndex = playerIndex;
            this.whichEntity = whichEntity;
            this.position = position;
            this.fullHealth = fullHealth;
        }
    }
}
