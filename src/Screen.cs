/*
 * Holds one screen's top-level UI elements and passes mouse testing, Update, Init and Draw to each
 * of them in list order. Draw wraps every element in a single SpriteBatch Begin/End pair. It
 * scales the elements by the back-buffer height relative to 1080 and fades all of them by opacity,
 * except the chat area.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    public class Screen
    {
        public const int BASE_HEIGHT = 1080;
        public List<UIObject> elements;
        public float opacity = 1.0f;
        public Screen(List<UIObject> elements)
        {
            this.elements = elements;
        }
        public void TestMouse(MouseState mouseState,MouseState lastMouseState)
        {
            foreach (UIObject element in elements)
            {
                element.TestMouse(mouseState,lastMouseState);
            }
        }
        public void Draw(GraphicsDevice g,SpriteBatch sb)
        {
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // For example, a 720-pixel-high back buffer gives a scale of 720 / 1080 ≈ 0.667.
            float scale = g.PresentationParameters.BackBufferHeight / (float)BASE_HEIGHT;
            foreach (UIObject element in elements)
            {
                // The chat area ignores the screen's opacity and is always drawn at 1.
                element.Draw(sb, Vector2.Zero, new Vector2(g.PresentationParameters.BackBufferWidth, g.PresentationParameters.BackBufferHeight), scale,element == ChatArea.Instance ? 1f : opacity);
            }
            sb.End();
        }

        public void Update(float deltaT)
        {
            foreach (UIObject element in elements)
            {
                element.Update(deltaT);
            }
        }

        public virtual void Init()
        {
            foreach (UIObject element in elements)
            {
                element.Init();
            }
        }
    }
}
