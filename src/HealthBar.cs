/*
 * Draws a health bar quad at a StrongEntity's position through the "HealthBar" shader pass, and
 * only while that entity is damaged and the game is not over. The constructor sizes the quad from
 * the entity's radius and takes its colour from the entity, with fixed overrides for black holes
 * and turrets. Update moves the quad to the entity every frame, fades it in while the entity's
 * build effect is running, and marks itself destroyed together with the entity. Draw reads the
 * float health fields in single player and the fHealth fields in multiplayer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    public class HealthBar : Entity
    {
        private VertexPoint[] vertices;
        
        private StrongEntity entity;
        
        public HealthBar(StrongEntity entity)
            :base(new VertexPoint(Vector3.Zero, Color.White, 0), null)
        {
            this.entity = entity;
            whichEntity = Entity.EFFECT;
            Vector2[] texcoords = new Vector2[]
                {
                    new Vector2(0,0),
                    new Vector2(1,0),
                    new Vector2(0,1),
                    new Vector2(1,1)
                };

            vertices = new VertexPoint[4];
            for (int i = 0; i < 4; i++)
            {
                vertices[i] = new VertexPoint(Vector3.Zero, Color.White, 0);
                // Example: radius 10 gives size 11. For a Turret the later *1.25 makes it 13.75.
                vertices[i].size = entity.radius * 1.1f;
                vertices[i].Color = LogMessage.BlendColor(entity.vertex.Color);
                // The BlackHole check runs after the blended colour is set, so its fixed blue
                // replaces that colour.
                if (entity is BlackHole)
                {
                    vertices[i].Color = new Color(37, 70, 190);
                }
                if (entity is Turret)
                {
                    vertices[i].size *= 1.25f;
                }
                vertices[i].Texcoord = texcoords[i];
            }

            drawOnlyOnce = true;
        }

        public override void Draw(float deltaT)
        {
            // An entity at full health draws nothing. In multiplayer the fHealth pair is compared,
            // and its ratio needs ToFloat before the shader can take it.
            bool healthBarApplies = LSystemGame.instance.multiplayerMode ? entity.fHealth < entity.fMaxHealth : entity.health < entity.maxHealth;
            if (healthBarApplies && !LSystemGame.instance.gameOver)
            {
                Renderer.Instance.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
                // Depth testing is turned off as well, so geometry in front of the entity cannot
                // hide the bar.
                Renderer.Instance.GraphicsDevice.RenderState.DepthBufferEnable = false;
                Renderer.Instance.GraphicsDevice.RenderState.DestinationBlend = Blend.One;
                Renderer.Instance.GraphicsDevice.RenderState.SourceBlend = Blend.One;
                Renderer.Instance.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                Renderer.Instance.GraphicsDevice.RenderState.AlphaTestEnable = false;
                Renderer.Instance.GraphicsDevice.RenderState.PointSpriteEnable = false;
                Renderer.Instance.pointEffect.Parameters["SpriteTexture"].SetValue(Renderer.Instance.healthBarTex);

                Renderer.Instance.pointEffect.Parameters["constantScale"].SetValue(0.032f);
                if (!LSystemGame.instance.multiplayerMode)
                {
                    // The shader receives the fraction of health left. For example, 30 of 40 gives
                    // 0.75.
                    Renderer.Instance.pointEffect.Parameters["health"].SetValue(entity.health / entity.maxHealth);
                }
                else
                {
                    Renderer.Instance.pointEffect.Parameters["health"].SetValue((entity.fHealth / entity.fMaxHealth).ToFloat());
                }
                Renderer.Instance.pointEffect.CommitChanges();
                Renderer.Instance.pointEffect.CurrentTechnique.Passes["HealthBar"].Begin();
                Renderer.Instance.GraphicsDevice.DrawUserPrimitives<VertexPoint>(PrimitiveType.TriangleStrip, vertices, 0, 2);
                Renderer.Instance.pointEffect.CurrentTechnique.Passes["HealthBar"].End();
            }
        }

        public override void Update(float deltaT)
        {
            if (entity.destroyed)
            {
                destroyed = true;
            }

            for (int i = 0; i < vertices.Length; i++)
            {
                // The position is copied every frame so the bar follows a moving entity.
                vertices[i].Position = entity.Position;
                if (entity.buildEffect != null)
                {
                    // The bar fades in as the build effect ends. With a lifetimeFraction of 0.75
                    // the alpha is 255*0.25 = 63.75, which the byte cast truncates to 63.
                    vertices[i].Color.A = (byte)(255 * (1 - entity.buildEffect.lifetimeFraction));
                }
                else
                {
                    vertices[i].Color.A = 255;
                }
            }
            base.Update(deltaT);
        }
    }
}
