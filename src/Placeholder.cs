using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    public class Placeholder : StrongEntity
    {
        private int turnCreated;
        
        public Placeholder(Vector3 pos, int whichEntity, Player owner)
            :base(new VertexPoint(pos, Color.White, 1), 1, whichEntity == BLACK_HOLE ? 4 : 1, 1, 1, owner, true)
        {
            // The type is overwritten after construction, so the whichEntity argument only affects
            // the build radius passed to base.
            this.whichEntity = EFFECT;
            turnCreated = NetworkManager.Instance.currentTurn;
        }

        public override void Update(float deltaT)
        {
            if (NetworkManager.Instance.currentTurn >= turnCreated + 2)
            {
                destroyed = true;
            }
        }
    }
}
