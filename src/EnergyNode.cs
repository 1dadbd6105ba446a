/*
 * An energy-node structure: a StrongEntity built on a size-4 vertex and the ENERGY_NODE build
 * radius, tagged ENERGY_NODE and given the energy-node sounds as its constant sound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public class EnergyNode : StrongEntity
    {
        public EnergyNode(Vector3 position, Color color, Player owner, bool fullHealth)
            : base(new VertexPoint(position, color, 4.0f), 1.4f, BuildRadii[ENERGY_NODE], 5, 1, owner, fullHealth)
        {
            constantSound = SoundManager.Instance.energyNodeSounds;
            whichEntity = ENERGY_NODE;
            emitsSound = true;
        }

        public override void Update(float deltaT)
        {
            base.Update(deltaT);
        }
    }
}
