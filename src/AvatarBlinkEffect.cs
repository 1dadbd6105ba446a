/*
 * Draws a glow quad and an alert quad over the avatar each frame as an EFFECT entity. Update moves
 * both quads to the avatar's position and copies the blink alpha from the base entity's vertex.
 * The alert quad takes that same alpha only while the avatar's alert animation runs, and 0
 * otherwise. Draw then renders each quad as a two-triangle strip with its own texture and effect
 * pass, using additive blending.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public class AvatarBlinkEffect : Entity
    {
        /// <summary>
        /// The four corners of the blink quad, drawn with avatarBlinkEffectTex.
        /// </summary>
        VertexPoint[] vertices;
        /// <summary>
        /// The four corners of the alert quad, drawn with alertTex; it is larger than the blink
        /// quad.
        /// </summary>
        VertexPoint[] alertVertices;

        public AvatarBlinkEffect() : base(new VertexPoint(Vector3.Zero, Color.White, 0f), null)
        {
            whichEntity = EFFECT;

            vertices = new VertexPoint[4];
            alertVertices = new VertexPoint[4];

            // The zig-zag order (0,0),(1,0),(0,1),(1,1) is what a triangle strip needs to cover
            // the unit square with two triangles.
            Vector2[] points = { // for a drawprimitives
						new Vector2(0f, 0f),
						new Vector2(1f, 0f),
						new Vector2(0f, 1f),
						new Vector2(1f, 1f) };

            for (int i = 0; i < 4; i++)
            {
                vertices[i] = new VertexPoint(Vector3.Zero, Color.White, 0f);
                vertices[i].size = 2.5f;
                // Both quads start fully transparent and stay invisible until the first Update
                // copies an alpha in.
                vertices[i].Color.A = 0;
                vertices[i].Texcoord = points[i];

                alertVertices[i] = new VertexPoint(Vector3.Zero, Color.White, 0f);
                alertVertices[i].size = 4.75f;
                alertVertices[i].Color.A = 0;
                alertVertices[i].Texcoord = points[i];
            }
        }

        public override void Draw(float deltaT)
        {
            // this is it most other times
            Renderer.Instance.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            // With DestinationBlend One, the quad adds onto whatever is already drawn instead of
            // replacing it.
            Renderer.Instance.GraphicsDevice.RenderState.DestinationBlend = Blend.One;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaTestEnable = false;
            Renderer.Instance.GraphicsDevice.RenderState.PointSpriteEnable = false;
            Renderer.Instance.pointEffect.Parameters["SpriteTexture"].SetValue(Renderer.Instance.avatarBlinkEffectTex);
            Renderer.Instance.pointEffect.CommitChanges();
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["Enhanced"].Begin();
            // Four strip vertices give two triangles, hence the primitive count of 2.
            Renderer.Instance.GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, vertices, 0, 2);
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["Enhanced"].End();

            Renderer.Instance.pointEffect.Parameters["SpriteTexture"].SetValue(Renderer.Instance.alertTex);
            // constantScale is set only for the alert pass and stays set on the shared pointEffect
            // afterwards.
            Renderer.Instance.pointEffect.Parameters["constantScale"].SetValue(0.032f);
            Renderer.Instance.pointEffect.CommitChanges();
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["Quad"].Begin();
            Renderer.Instance.GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, alertVertices, 0, 2);
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["Quad"].End();
        }

        public override void Update(float deltaT)
        { 
            for(int i = 0; i < vertices.Length; i++)
            {
                vertices[i].Position = LSystemGame.instance.avatar.Position;
                // Both quads follow the avatar's position. The blink alpha is taken from the base
                // entity's vertex, which the avatar animates.
                vertices[i].Color.A = vertex.Color.A;
                alertVertices[i].Position = vertices[i].Position;

                // Outside the alert animation the alert alpha is forced to 0, so the alert quad is
                // still drawn but adds nothing.
                if (LSystemGame.instance.avatar.doingAlertAnimation)
                {
                    alertVertices[i].Color.A = vertices[i].Color.A;
                }
                else
                {
                    alertVertices[i].Color.A = 0;
                }
            }
            base.Update(deltaT);
        }
    }
}
