/*
 * Moves an entity each update using constant-acceleration motion. The player avatar, and every
 * entity in single player, uses float vectors scaled by deltaT. Other entities in multiplayer use
 * fixed-point vectors advanced by the fixed simulation step, and then copy the result into
 * Position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    public class DynamicEntity : Entity
    {
        public Vector3 velocity; 
        public Vector3 acceleration;
        public FVector3 fSpeed;
        public FVector3 fAcceleration;

        public DynamicEntity(VertexPoint position, Player owner)
            : base(position, owner)
        {
            velocity = Vector3.Zero;
            acceleration = Vector3.Zero;
        }

        public override void Update(float deltaT)
        {
            // The avatar always uses float physics, even in multiplayer; every other type switches to
            // the fixed-point path so networked peers stay in step.
            if (whichEntity == AVATAR || !LSystemGame.instance.multiplayerMode)
            {
                // The position change uses the starting velocity plus half the acceleration times
                // the step squared. With velocity 10, acceleration 2 and deltaT 0.5, the entity
                // moves 5 + 0.25 = 5.25, and velocity becomes 11.
                Vector3 newVelocity = velocity + acceleration * deltaT;
                Vector3 posAdd = velocity * deltaT + acceleration * deltaT * deltaT * 0.5f;
                Position += posAdd;

                velocity = newVelocity;
            }
            else
            {
                // This path ignores deltaT and always advances by the fixed simulation step, so
                // fPos and fSpeed are the authoritative state.
                FVector3 newVelocity = new FVector3();
                newVelocity.X = fSpeed.X + fAcceleration.X * LSystemGame.F_INT_SIMULATION_TIMESTEP;
                newVelocity.Y = fSpeed.Y + fAcceleration.Y * LSystemGame.F_INT_SIMULATION_TIMESTEP;
                newVelocity.Z = fSpeed.Z + fAcceleration.Z * LSystemGame.F_INT_SIMULATION_TIMESTEP;

                fPos.X += fSpeed.X * LSystemGame.F_INT_SIMULATION_TIMESTEP +
                    fAcceleration.X * LSystemGame.F_INT_SIMULATION_TIMESTEP *
                    LSystemGame.F_INT_SIMULATION_TIMESTEP / FInt.Create(2);
                fPos.Y += fSpeed.Y * LSystemGame.F_INT_SIMULATION_TIMESTEP +
                    fAcceleration.Y * LSystemGame.F_INT_SIMULATION_TIMESTEP *
                    LSystemGame.F_INT_SIMULATION_TIMESTEP / FInt.Create(2);
                fPos.Z += fSpeed.Z * LSystemGame.F_INT_SIMULATION_TIMESTEP +
                    fAcceleration.Z * LSystemGame.F_INT_SIMULATION_TIMESTEP *
                    LSystemGame.F_INT_SIMULATION_TIMESTEP / FInt.Create(2);

                fSpeed = newVelocity;
                // Position is overwritten from the fixed-point position, so anything that reads
                // Position sees the fixed-point result.
                Position = fPos.toVector3();
            }
        }
    }
}
