using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    /// <summary>
    /// One node of the 2-D interface tree. Positions and sizes are in 1080p units; Draw scales
    /// them to the back buffer and works out topLeft and scaledSize in screen pixels, which the
    /// mouse tests read.
    /// </summary>
    public class UIObject
    {
        /// <summary>
        /// Left, Center and Right anchor the element to that side of its container, pos moving it
        /// right. Fill stretches it from pos to the far side of the container, Full covers the
        /// whole container, and Relative reads pos as a 0..1 fraction of the container.
        /// </summary>
        public enum HAlign { Left, Center, Right, Fill, Full, Relative }
        /// <summary>
        /// The vertical twin of HAlign, in the same order; pos moves the element down.
        /// </summary>
        public enum VAlign { Top, Center, Bottom, Fill, Full, Relative }
        /// <summary>
        /// Structural draws nothing itself. Image and Rectangle stretch the texture named by param
        /// over the element; Text draws param with font.
        /// </summary>
        public enum ContentType { Structural, Image, Rectangle, Text }

        /// <summary>
        /// Default font of every new element; the renderer sets it when it loads its fonts.
        /// </summary>
        public static SpriteFont font1;
        public static Color fontColor2 = new Color(200, 200, 200);
        public static Color HUDFontColor = new Color(255, 255, 255, 192);

        public Vector2 pos;
        public Vector2 size;
        /// <summary>
        /// Screen-pixel rectangle from the last Draw.
        /// </summary>
        public Vector2 topLeft;
        public Vector2 scaledSize;
        public HAlign hAlign;
        public VAlign vAlign;
        /// <summary>
        /// A hidden element and its children are neither drawn nor tested against the mouse, but
        /// still update, so that they can show themselves again.
        /// </summary>
        public bool hidden = false;
        public float opacity = 1f;
        public ContentType contentType;
        public string param;
        public Color color = Color.White;
        public SpriteFont font;
        public float rotation = 0f;
        /// <summary>
        /// The point an image turns about, in this element's own units.
        /// </summary>
        public Vector2 rotationorigin;
        public bool drawWithFloats = false;
        public UIObject parent;
        public List<UIObject> InnerElements;

        /// <summary>
        /// When set, TestMouse calls OnMouseOver on this element every frame.
        /// </summary>
        private bool mouseInteractive;

        public UIObject(Vector2 pos, Vector2 size, HAlign hAlign, VAlign vAlign, bool mouseInteractive, ContentType contentType, string param)
            : this(pos, size, hAlign, vAlign, mouseInteractive, contentType, param, new List<UIObject>())
        {
        }

        public UIObject(Vector2 pos, Vector2 size, HAlign hAlign, VAlign vAlign, bool mouseInteractive, ContentType contentType, string param, List<UIObject> innerElements)
        {
            this.pos = pos;
            this.size = size;
            this.hAlign = hAlign;
            this.vAlign = vAlign;
            this.mouseInteractive = mouseInteractive;
            this.contentType = contentType;
            this.param = param;
            this.InnerElements = innerElements;
            font = font1;
        }

        public virtual void Init()
        {
            for (int i = 0; i < InnerElements.Count; i++)
            {
                InnerElements[i].Init();
            }
        }

        public virtual void Update(float deltaT)
        {
            // Indexed loops, because an action run from here may rebuild a child list.
            for (int i = 0; i < InnerElements.Count; i++)
            {
                InnerElements[i].Update(deltaT);
            }
        }

        public virtual void OnMouseOver(MouseState mouseState, MouseState lastMouseState, bool isMouseOver)
        {
        }

        public virtual void TestMouse(MouseState mouseState, MouseState lastMouseState)
        {
            if (hidden)
            {
                return;
            }
            if (mouseInteractive)
            {
                bool isMouseOver = mouseState.X >= topLeft.X && mouseState.X < topLeft.X + scaledSize.X &&
                                   mouseState.Y >= topLeft.Y && mouseState.Y < topLeft.Y + scaledSize.Y;
                OnMouseOver(mouseState, lastMouseState, isMouseOver);
            }
            for (int i = 0; i < InnerElements.Count; i++)
            {
                InnerElements[i].TestMouse(mouseState, lastMouseState);
            }
        }

        /// <summary>
        /// origin and containerSize are the parent's rectangle in screen pixels; scale turns 1080p
        /// units into pixels.
        /// </summary>
        public virtual void Draw(SpriteBatch sb, Vector2 origin, Vector2 containerSize, float scale, float cumulativeOpacity)
        {
            if (hidden)
            {
                return;
            }
            Place((int)hAlign, origin.X, containerSize.X, pos.X, size.X, scale, out topLeft.X, out scaledSize.X);
            Place((int)vAlign, origin.Y, containerSize.Y, pos.Y, size.Y, scale, out topLeft.Y, out scaledSize.Y);

            float alpha = Math.Max(0f, Math.Min(1f, cumulativeOpacity * opacity));
            Color drawColor = new Color(color.R, color.G, color.B, (byte)(color.A * alpha));

            if (contentType == ContentType.Image || contentType == ContentType.Rectangle)
            {
                Texture2D tex = TextureLoader.LoadTexture(param);
                if (drawWithFloats)
                {
                    sb.Draw(tex, topLeft, null, drawColor, rotation, Vector2.Zero, new Vector2(scaledSize.X / tex.Width, scaledSize.Y / tex.Height), SpriteEffects.None, 0f);
                }
                else if (rotation != 0f)
                {
                    // The destination is placed at the pivot, and the pivot is given in texture
                    // pixels.
                    Vector2 pivot = topLeft + rotationorigin * scale;
                    Vector2 texOrigin = new Vector2(rotationorigin.X / size.X * tex.Width, rotationorigin.Y / size.Y * tex.Height);
                    sb.Draw(tex, new Rectangle((int)pivot.X, (int)pivot.Y, (int)scaledSize.X, (int)scaledSize.Y), null, drawColor, rotation, texOrigin, SpriteEffects.None, 0f);
                }
                else
                {
                    sb.Draw(tex, new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)scaledSize.X, (int)scaledSize.Y), drawColor);
                }
            }
            else if (contentType == ContentType.Text)
            {
                sb.DrawString(font, param, topLeft, drawColor, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
            }

            for (int i = 0; i < InnerElements.Count; i++)
            {
                InnerElements[i].Draw(sb, topLeft, scaledSize, scale, cumulativeOpacity * opacity);
            }
        }

        /// <summary>
        /// Lays out one axis. align is an HAlign or VAlign value; both enums share one order.
        /// </summary>
        private static void Place(int align, float origin, float container, float pos, float size, float scale, out float start, out float length)
        {
            length = size * scale;
            switch (align)
            {
                case 0: // Left, Top
                    start = origin + pos * scale;
                    break;
                case 1: // Center
                    start = origin + (container - length) / 2f + pos * scale;
                    break;
                case 2: // Right, Bottom
                    start = origin + container - length + pos * scale;
                    break;
                case 3: // Fill
                    start = origin + pos * scale;
                    length = container - pos * scale;
                    break;
                case 4: // Full
                    start = origin;
                    length = container;
                    break;
                default: // Relative
                    start = origin + pos * container;
                    break;
            }
        }
    }
}
