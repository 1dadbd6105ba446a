/*
 * Creates a white point effect entity at a given position and registers an on-screen indicator for
 * it on construction.
 */
using LSystemSpace;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public class ObjectiveTarget : Entity
    {
        public ObjectiveTarget(Vector3 position)
            : base(new VertexPoint(position, Color.White, 0.0f), null)
        {
            this.whichEntity = EFFECT;
            OnScreenIndicatorManager.instance.Add(new OnScreenIndicator(this), true);
        }
    }
}
