using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    /// <summary>
    /// Slowly spinning preview of a level, built from a seed.
    /// </summary>
    public class LevelPreview
    {
        public LSystemWorld lsystem;
        public float rotationAngle;
        private const float ROTATION_RATE = 0.075f;

        public LevelPreview() { }

        public void SetSeed(int seed)
        {
            LSystemParameters parameters = new LSystemParameters();
            parameters.seed = seed;
            lsystem = new LSystemWorld(parameters, false, false, true, true);
            // Loads the new level's geometry into the renderer's buffers, replacing whatever was
            // there before.
            Renderer.Instance.copyToBuffers(lsystem);
            // the camera is not updated every frame seemingly, and this makes it so the (incorrect) camera position isn't used
            // to draw an entity for the first frame.
            LSystemGame.instance.camera.Update(LSystemGame.instance.noSlowmoDeltaT);
        }

        public void Update(float deltaT)
        {
            // Uses the game's deltaT rather than the parameter. Wrapping at TwoPi keeps the angle
            // small so float precision holds over long sessions.
            rotationAngle = (rotationAngle + LSystemGame.instance.deltaT * ROTATION_RATE) % MathHelper.TwoPi;
        }
    }
}
