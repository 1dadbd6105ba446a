/*
 * Renders a level's line model from its seed into an offscreen thumbnail and shows it inside a
 * selectable button. LoadTexture builds the level, draws it into the render target chosen by
 * renderTargetIndex, and keeps the resulting texture. Draw paints the button, then stretches that
 * texture over the inner placeholder's area. Clicking sends the seed to LevelBrowser, and
 * mouse-over switches all three button images to the selected style when this seed is the
 * browser's selected one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
	public class LevelThumbnail : Button
	{
        private const string REGULAR_BUTTON_TEX = "thumbnailbox";
        private const string MOUSE_OVER_TEX = "thumbnailboxmouseover";
	    private const string PRESSED_TEX = "thumbnailbox";
	    private const string SELECTED_TEX = "thumbnailboxselected";

		/// <summary>
		/// Holds the rendered thumbnail, filled by LoadTexture; hasLoadedTexture records that this
		/// has happened.
		/// </summary>
		Texture2D texture;
		public bool hasLoadedTexture = false;
		public int seed;
	    public bool selected = false;
	    /// <summary>
	    /// Index into Renderer.thumbnailTargets that this thumbnail draws into.
	    /// </summary>
	    public int renderTargetIndex;

		public LevelThumbnail (Vector2 pos, Vector2 buttonSize, Vector2 thumbSize, HAlign hAlign, VAlign vAlign, int seed, int renderTargetIndex)
			: base(pos, buttonSize, hAlign, vAlign, UIID.ID.None, REGULAR_BUTTON_TEX, MOUSE_OVER_TEX, REGULAR_BUTTON_TEX)
		{
			this.seed = seed;
		    this.renderTargetIndex = renderTargetIndex;

			// the label will always be the thumbnail image itself...
			InnerElements.Add(new UIObject(Vector2.Zero, thumbSize, HAlign.Center, VAlign.Center, false, ContentType.Structural, ""));
		}

        public override void OnMouseOver(MouseState mouseState, MouseState lastMouseState, bool isMouseOver)
        {
            // The images are re-chosen on every mouse-over call, so a change of selection shows up
            // on the next call.
            if (this.seed == LevelBrowser.Instance.selectedSeed)
            {
                mouseOverImageID = SELECTED_TEX;
                regularImageID = SELECTED_TEX;
                clickImageID = SELECTED_TEX;
            }
            else
            {
                mouseOverImageID = MOUSE_OVER_TEX;
                regularImageID = REGULAR_BUTTON_TEX;
                clickImageID = REGULAR_BUTTON_TEX;
            }
            
            base.OnMouseOver(mouseState, lastMouseState, isMouseOver);
        }

		public override void Draw (SpriteBatch sb, Vector2 origin, Vector2 containerSize, float scale, float cumulativeOpacity)
		{
            base.Draw(sb, origin, containerSize, scale, cumulativeOpacity);

			// Expected to be the placeholder added in the constructor.
			UIObject label = InnerElements[0];

		    // for some reason scaledSize is returning the actual size when it should really be returning the origSize. bizarre.
		    // it works fine anyway
            sb.Draw(texture, new Rectangle((int)label.topLeft.X, (int)label.topLeft.Y, (int)label.scaledSize.X, (int)label.scaledSize.Y), Color.White);
		}

		public override void DoAction ()
		{
            LevelBrowser.Instance.SetSelectedSeed(seed);
		}

		public void LoadTexture()
		{
			LSystemParameters parameters = new LSystemParameters();
			parameters.seed = seed;
			LSystemWorld world = new LSystemWorld(parameters, false, false, true, false);

			// Looks along +Z at the level's center of mass from 1.75 times its furthest extent.
			// For example, a center of (0,0,0) and a maximum distance of 100 put the eye at
			// (0,0,-175), so the whole model fits in view.
			Matrix viewMatrix = Matrix.CreateLookAt(world.getCenterOfMass() - new Vector3(0f, 0f, world.getMaxDistanceFromCenter() * 1.75f), world.getCenterOfMass(), Vector3.Up);

			Renderer.Instance.GraphicsDevice.SetRenderTarget(0, Renderer.Instance.thumbnailTargets[renderTargetIndex]);
			Renderer.Instance.GraphicsDevice.Clear(Color.Black);
			Renderer.Instance.drawLineModel(viewMatrix, LSystemGame.instance.camera.thumbnailProjection, world, false);
			// Switching back to the back buffer finishes the offscreen draw, so GetTexture below
			// returns the rendered image.
			Renderer.Instance.GraphicsDevice.SetRenderTarget(0, null);

			texture = Renderer.Instance.thumbnailTargets[renderTargetIndex].GetTexture();

			hasLoadedTexture = true;
		}
	}
}
