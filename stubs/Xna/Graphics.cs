// Stand-in for XNA Game Studio 3.1 (not the real framework): only the members the game calls.
// Not a rebuilt renderer: sprites and text are drawn with System.Drawing into bitmaps shown on the
// game form; the 3D calls keep their state and draw nothing.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Drawing = System.Drawing;
using Drawing2D = System.Drawing.Drawing2D;
using Imaging = System.Drawing.Imaging;
using WinForms = System.Windows.Forms;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum PrimitiveType
    {
        PointList = 1,
        LineList = 2,
        TriangleList = 4,
        TriangleStrip = 5
    }

    public enum Blend
    {
        One,
        SourceColor,
        InverseSourceColor,
        SourceAlpha,
        InverseSourceAlpha,
        DestinationColor,
        InverseDestinationColor
    }

    public enum BlendFunction
    {
        Add = 1
    }

    public enum CullMode
    {
        None = 1
    }

    public enum CompareFunction
    {
        LessEqual,
        Greater,
        Always
    }

    public enum SurfaceFormat
    {
        Color = 1,
        Bgr32,
        Single
    }

    public enum BufferUsage
    {
        WriteOnly = 8
    }

    public enum SpriteBlendMode
    {
        None,
        AlphaBlend
    }

    public enum SpriteSortMode
    {
        Deferred
    }

    public enum SaveStateMode
    {
        SaveState
    }

    public enum IndexElementSize
    {
        SixteenBits
    }

    public enum VertexElementFormat
    {
        Single,
        Vector2,
        Vector3,
        Color
    }

    public enum VertexElementMethod
    {
        Default
    }

    public enum VertexElementUsage
    {
        Position,
        Normal,
        PointSize,
        TextureCoordinate,
        Tangent,
        Binormal,
        Color = 10
    }

    public enum SpriteEffects
    {
        None,
        FlipHorizontally,
        FlipVertically
    }

    public struct VertexElement
    {
        public short Stream;
        public short Offset;
        public VertexElementFormat VertexElementFormat;
        public VertexElementMethod VertexElementMethod;
        public VertexElementUsage VertexElementUsage;
        public byte UsageIndex;

        public VertexElement(short stream, short offset, VertexElementFormat format, VertexElementMethod method, VertexElementUsage usage, byte usageIndex)
        {
            Stream = stream;
            Offset = offset;
            VertexElementFormat = format;
            VertexElementMethod = method;
            VertexElementUsage = usage;
            UsageIndex = usageIndex;
        }
    }

    public struct VertexPositionTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;

        public VertexPositionTexture(Vector3 p, Vector2 t)
        {
            Position = p;
            TextureCoordinate = t;
        }

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
        };
    }

    public abstract class GraphicsResource
    {
    }

    public class VertexDeclaration : GraphicsResource
    {
        internal readonly VertexElement[] elements;

        public VertexDeclaration(GraphicsDevice d, VertexElement[] e)
        {
            elements = (VertexElement[])e.Clone();
        }
    }

    public class VertexBuffer : GraphicsResource
    {
        internal readonly int sizeInBytes;
        internal Array data;

        public VertexBuffer(GraphicsDevice d, int sizeInBytes, BufferUsage u)
        {
            this.sizeInBytes = sizeInBytes;
        }

        public void SetData<T>(T[] data)
            where T : struct
        {
            this.data = (T[])data.Clone();
        }
    }

    public class IndexBuffer : GraphicsResource
    {
        internal readonly int sizeInBytes;
        internal Array data;

        public IndexBuffer(GraphicsDevice d, int sizeInBytes, BufferUsage u, IndexElementSize s)
        {
            this.sizeInBytes = sizeInBytes;
        }

        public void SetData<T>(T[] data)
            where T : struct
        {
            this.data = (T[])data.Clone();
        }
    }

    public abstract class Texture : GraphicsResource
    {
    }

    /// <summary>A texture: blank placeholder art (content), or the pixels of a render target.</summary>
    public class Texture2D : Texture
    {
        internal const int PlaceholderSize = 64;
        readonly int width, height;
        internal readonly Drawing.Bitmap pixels;

        internal Texture2D(int width, int height, Drawing.Bitmap pixels = null)
        {
            this.width = width;
            this.height = height;
            this.pixels = pixels;
        }

        public int Width => width;
        public int Height => height;
    }

    public abstract class RenderTarget : GraphicsResource
    {
        internal readonly Drawing.Bitmap surface;

        internal RenderTarget(int w, int h)
        {
            surface = new Drawing.Bitmap(Math.Max(1, w), Math.Max(1, h), Imaging.PixelFormat.Format32bppArgb);
        }

        public int Width => surface.Width;
        public int Height => surface.Height;
    }

    public class RenderTarget2D : RenderTarget
    {
        readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice d, int w, int h, int levels, SurfaceFormat f)
            : base(w, h)
        {
            texture = new Texture2D(Width, Height, surface);
        }

        // As in XNA 3.1, the texture shows what was last drawn into the target.
        public Texture2D GetTexture() => texture;
    }

    public class EffectPool
    {
    }

    /// <summary>A shader effect: its parameters, techniques and passes exist for any name asked for
    /// and keep what is set on them; nothing is drawn in 3D.</summary>
    public class Effect : GraphicsResource
    {
        readonly EffectParameterCollection parameters = new EffectParameterCollection();
        readonly EffectTechniqueCollection techniques = new EffectTechniqueCollection();
        EffectTechnique currentTechnique;
        internal bool begun;

        internal Effect()
        {
            currentTechnique = techniques[0];
        }

        public EffectParameterCollection Parameters => parameters;
        public EffectTechniqueCollection Techniques => techniques;

        public EffectTechnique CurrentTechnique
        {
            get => currentTechnique;
            set => currentTechnique = value;
        }

        public void Begin()
        {
            begun = true;
        }

        public void End()
        {
            begun = false;
        }

        // Parameter values are taken as they are set; there is nothing further to commit.
        public void CommitChanges()
        {
        }
    }

    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice d, EffectPool p)
        {
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public bool TextureEnabled { get; set; }
        public Texture2D Texture { get; set; }
        public bool VertexColorEnabled { get; set; }
        public bool LightingEnabled { get; set; }
    }

    public class EffectParameterCollection
    {
        readonly Dictionary<string, EffectParameter> byName = new Dictionary<string, EffectParameter>();

        /// <summary>
        /// An unknown name makes and keeps a new, empty parameter here, unlike XNA, where an
        /// effect's Parameters collection gives null for a name the effect does not have.
        /// </summary>
        public EffectParameter this[string name]
        {
            get
            {
                if (!byName.TryGetValue(name, out EffectParameter p))
                {
                    byName[name] = p = new EffectParameter();
                }
                return p;
            }
        }
    }

    /// <summary>Techniques or passes, made on demand by name or by index, so none is ever null.</summary>
    public class EffectItemCollection<T> where T : new()
    {
        readonly List<T> list = new List<T>();
        readonly Dictionary<string, T> byName = new Dictionary<string, T>();

        /// <summary>
        /// A technique or pass name that was never defined still gives a new item, kept for later
        /// lookups, where XNA gives null.
        /// </summary>
        public T this[string name]
        {
            get
            {
                if (!byName.TryGetValue(name, out T item))
                {
                    byName[name] = item = new T();
                }
                return item;
            }
        }

        public T this[int i]
        {
            get
            {
                while (list.Count <= i)
                {
                    list.Add(new T());
                }
                return list[i];
            }
        }
    }

    public class EffectTechniqueCollection : EffectItemCollection<EffectTechnique>
    {
    }

    public class EffectPassCollection : EffectItemCollection<EffectPass>
    {
    }

    public class EffectTechnique
    {
        readonly EffectPassCollection passes = new EffectPassCollection();

        public EffectPassCollection Passes => passes;
    }

    public class EffectPass
    {
        internal bool begun;

        public void Begin()
        {
            begun = true;
        }

        public void End()
        {
            begun = false;
        }
    }

    public class EffectParameter
    {
        internal object value;

        public void SetValue(bool v)
        {
            value = v;
        }

        public void SetValue(int v)
        {
            value = v;
        }

        public void SetValue(float v)
        {
            value = v;
        }

        public void SetValue(Vector2 v)
        {
            value = v;
        }

        public void SetValue(Vector3 v)
        {
            value = v;
        }

        public void SetValue(Vector4 v)
        {
            value = v;
        }

        public void SetValue(Matrix v)
        {
            value = v;
        }

        public void SetValue(Texture v)
        {
            value = v;
        }
    }

    public struct Viewport
    {
        public int Height { get; set; }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
    }

    public class DisplayMode
    {
        readonly int width, height;

        internal DisplayMode(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int Width => width;
        public int Height => height;
        // WinForms does not tell the refresh rate; the desktop's usual 60 Hz is reported.
        public int RefreshRate => 60;
    }

    public class DisplayModeCollection : IEnumerable<DisplayMode>
    {
        readonly List<DisplayMode> modes;

        internal DisplayModeCollection(List<DisplayMode> modes)
        {
            this.modes = modes;
        }

        public IEnumerator<DisplayMode> GetEnumerator() => modes.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => modes.GetEnumerator();
    }

    /// <summary>The primary screen: its own size and the common sizes that fit on it.</summary>
    public class GraphicsAdapter
    {
        static readonly GraphicsAdapter defaultAdapter = new GraphicsAdapter();
        static readonly int[,] commonSizes = { { 640, 480 }, { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1280, 1024 }, { 1366, 768 }, { 1440, 900 }, { 1600, 900 }, { 1680, 1050 }, { 1920, 1080 }, { 1920, 1200 }, { 2560, 1440 } };

        public static GraphicsAdapter DefaultAdapter => defaultAdapter;

        internal static DisplayMode CurrentDisplayMode
        {
            get
            {
                Drawing.Rectangle screen = WinForms.Screen.PrimaryScreen.Bounds;
                return new DisplayMode(screen.Width, screen.Height);
            }
        }

        /// <summary>
        /// The list is a fixed set of common sizes that fit the primary screen, plus the screen's
        /// own size last, and not the modes the display driver reports, as XNA lists them with
        /// their formats.
        /// </summary>
        public DisplayModeCollection SupportedDisplayModes
        {
            get
            {
                DisplayMode current = CurrentDisplayMode;
                List<DisplayMode> modes = new List<DisplayMode>();
                for (int i = 0; i < commonSizes.GetLength(0); i++)
                {
                    if (commonSizes[i, 0] <= current.Width && commonSizes[i, 1] <= current.Height
                        && !(commonSizes[i, 0] == current.Width && commonSizes[i, 1] == current.Height))
                    {
                        modes.Add(new DisplayMode(commonSizes[i, 0], commonSizes[i, 1]));
                    }
                }
                modes.Add(current);
                return new DisplayModeCollection(modes);
            }
        }
    }

    public class GraphicsDeviceCapabilities
    {
        // Render targets here are plain bitmaps, so several of any format can be bound at once.
        public PrimitiveCaps PrimitiveCapabilities => new PrimitiveCaps();

        public struct PrimitiveCaps
        {
            public bool SupportsMultipleRenderTargetsIndependentBitDepths => true;
        }
    }

    /// <summary>
    /// Every state starts at its type's default, so CullMode starts at zero, which names no member
    /// here, while XNA's new device culls counterclockwise. Values set here are only stored and
    /// change nothing drawn.
    /// </summary>
    public class RenderState
    {
        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
        public BlendFunction BlendFunction { get; set; }
        public bool AlphaTestEnable { get; set; }
        public CompareFunction AlphaFunction { get; set; }
        public bool DepthBufferEnable { get; set; }
        public bool DepthBufferWriteEnable { get; set; }
        public CompareFunction DepthBufferFunction { get; set; }
        public float DepthBias { get; set; }
        public CullMode CullMode { get; set; }
        public bool PointSpriteEnable { get; set; }
    }

    public class VertexStream
    {
        internal VertexBuffer source;
        internal int offset, stride;

        public void SetSource(VertexBuffer vb, int offset, int stride)
        {
            source = vb;
            this.offset = offset;
            this.stride = stride;
        }
    }

    public class VertexStreamCollection
    {
        readonly List<VertexStream> streams = new List<VertexStream>();

        public VertexStream this[int i]
        {
            get
            {
                while (streams.Count <= i)
                {
                    streams.Add(new VertexStream());
                }
                return streams[i];
            }
        }
    }

    public class GammaRamp
    {
        internal short[] red, green, blue;

        public GammaRamp()
        {
        }

        public void SetRed(short[] v)
        {
            red = (short[])v.Clone();
        }

        public void SetGreen(short[] v)
        {
            green = (short[])v.Clone();
        }

        public void SetBlue(short[] v)
        {
            blue = (short[])v.Clone();
        }
    }

    /// <summary>The device draws 2D only: Clear and SpriteBatch paint the current render target or
    /// the back buffer (a bitmap the size of the window's client area), which is shown on the game
    /// form after each Draw. The 3D calls keep their state and draw nothing.</summary>
    public class GraphicsDevice
    {
        readonly WinForms.Control window;
        readonly RenderState renderState = new RenderState();
        readonly VertexStreamCollection vertices = new VertexStreamCollection();
        readonly PresentationParameters presentationParameters = new PresentationParameters();
        readonly GraphicsDeviceCapabilities capabilities = new GraphicsDeviceCapabilities();
        readonly RenderTarget2D[] renderTargets = new RenderTarget2D[4];
        Drawing.Bitmap backBuffer;
        internal GammaRamp gammaRamp;

        internal GraphicsDevice(WinForms.Control window)
        {
            this.window = window;
        }

        public RenderState RenderState => renderState;
        public VertexDeclaration VertexDeclaration { get; set; }
        public VertexStreamCollection Vertices => vertices;
        public IndexBuffer Indices { get; set; }
        public Viewport Viewport { get; set; }
        public PresentationParameters PresentationParameters => presentationParameters;
        public DisplayMode DisplayMode => GraphicsAdapter.CurrentDisplayMode;
        public GraphicsDeviceCapabilities GraphicsDeviceCapabilities => capabilities;

        // What Clear and SpriteBatch draw into: render target 0, else the back buffer.
        internal Drawing.Bitmap Surface => renderTargets[0]?.surface ?? backBuffer;

        internal void Reset(int width, int height)
        {
            Drawing.Bitmap old = backBuffer;
            backBuffer = new Drawing.Bitmap(width, height, Imaging.PixelFormat.Format32bppRgb);
            old?.Dispose();
            presentationParameters.BackBufferWidth = width;
            presentationParameters.BackBufferHeight = height;
            Viewport = new Viewport { Height = height };
        }

        internal void Present()
        {
            if (window.IsDisposed || !window.IsHandleCreated)
            {
                return;
            }
            using (Drawing.Graphics g = window.CreateGraphics())
            {
                Present(g);
            }
        }

        internal void Present(Drawing.Graphics g)
        {
            if (backBuffer != null)
            {
                g.CompositingMode = Drawing2D.CompositingMode.SourceCopy;
                g.DrawImageUnscaled(backBuffer, 0, 0);
            }
        }

        public void Clear(Color c)
        {
            using (Drawing.Graphics g = Drawing.Graphics.FromImage(Surface))
            {
                g.Clear(SpriteBatch.ToDrawing(c));
            }
        }

        public void DrawIndexedPrimitives(PrimitiveType t, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType t, T[] data, int offset, int primitiveCount)
            where T : struct
        {
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType t, T[] data, int vertexOffset, int numVertices, short[] idx, int idxOffset, int primitiveCount)
            where T : struct
        {
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType t, T[] data, int vertexOffset, int numVertices, int[] idx, int idxOffset, int primitiveCount)
            where T : struct
        {
        }

        public void SetRenderTarget(int index, RenderTarget2D rt)
        {
            renderTargets[index] = rt;
            if (index == 0)
            {
                Viewport = new Viewport { Height = rt?.Height ?? presentationParameters.BackBufferHeight };
            }
        }

        /// <summary>
        /// The ramp is only kept. Nothing on screen changes, whereas XNA applies the ramp to the
        /// display's gamma.
        /// </summary>
        public void SetGammaRamp(bool calibrate, GammaRamp ramp)
        {
            gammaRamp = ramp;
        }
    }

    /// <summary>A placeholder font: fixed-width characters (<see cref="CharWidth"/> wide, lines
    /// <see cref="LineSpacing"/> apart), drawn with the system's monospaced font.</summary>
    public class SpriteFont
    {
        internal const float CharWidth = 12, LineSpacing = 24;
        static Drawing.Font face;

        // A monospaced face whose em is sized so that its advance is CharWidth.
        internal static Drawing.Font Face
        {
            get
            {
                if (face == null)
                {
                    face = new Drawing.Font(Drawing.FontFamily.GenericMonospace, CharWidth / 0.6f, Drawing.GraphicsUnit.Pixel);
                }
                return face;
            }
        }

        /// <summary>
        /// Every character counts CharWidth wide, whatever it is, where XNA adds up each glyph's
        /// own width from the font.
        /// </summary>
        public Vector2 MeasureString(string s)
        {
            string[] lines = s.Replace("\r\n", "\n").Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Math.Max(longest, line.Length);
            }
            return new Vector2(longest * CharWidth, lines.Length * LineSpacing);
        }
    }

    /// <summary>Draws sprites and text with System.Drawing into the device's current surface. A
    /// sprite of placeholder art shows as a rectangle of its tint: filled at a quarter of the tint's
    /// alpha and outlined at its full alpha, so that what lies under it stays readable.</summary>
    public class SpriteBatch : GraphicsResource
    {
        readonly GraphicsDevice device;
        Drawing.Graphics canvas;

        public SpriteBatch(GraphicsDevice d)
        {
            device = d;
        }

        internal static Drawing.Color ToDrawing(Color c) => Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);

        /// <summary>
        /// Each Draw and DrawString paints into the surface at once, while XNA's Deferred mode
        /// queues sprites and draws them at End. The sort and save-state arguments are ignored, and
        /// Begin changes no device state.
        /// </summary>
        public void Begin(SpriteBlendMode b, SpriteSortMode s, SaveStateMode st)
        {
            if (canvas != null)
            {
                throw new InvalidOperationException("Begin cannot be called again until End has been called.");
            }
            canvas = Drawing.Graphics.FromImage(device.Surface);
            canvas.CompositingMode = b == SpriteBlendMode.None ? Drawing2D.CompositingMode.SourceCopy : Drawing2D.CompositingMode.SourceOver;
            canvas.TextRenderingHint = Drawing.Text.TextRenderingHint.AntiAlias;
        }

        public void End()
        {
            if (canvas == null)
            {
                throw new InvalidOperationException("Begin must be called before End.");
            }
            canvas.Dispose();
            canvas = null;
        }

        public void Draw(Texture2D t, Rectangle dest, Color c)
        {
            Draw(t, dest, null, c, 0, new Vector2(0, 0), SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            // The origin is in texture pixels; it moves with the source rectangle's scale.
            float sx = source.Width == 0 ? 0 : destinationRectangle.Width / (float)source.Width;
            float sy = source.Height == 0 ? 0 : destinationRectangle.Height / (float)source.Height;
            DrawSprite(texture, destinationRectangle.X, destinationRectangle.Y, destinationRectangle.Width, destinationRectangle.Height,
                source, color, rotation, origin.X * sx, origin.Y * sy, effects);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            DrawSprite(texture, position.X, position.Y, source.Width * scale.X, source.Height * scale.Y,
                source, color, rotation, origin.X * scale.X, origin.Y * scale.Y, effects);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            DrawString(spriteFont, text, position, color, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            CheckBegun();
            Vector2 size = spriteFont.MeasureString(text);
            Drawing2D.GraphicsState saved = canvas.Save();
            Place(position.X, position.Y, rotation, origin.X * scale, origin.Y * scale, size.X * scale, size.Y * scale, effects);
            canvas.ScaleTransform(scale, scale);
            Drawing2D.CompositingMode mode = canvas.CompositingMode;
            canvas.CompositingMode = Drawing2D.CompositingMode.SourceOver;
            using (Drawing.SolidBrush brush = new Drawing.SolidBrush(ToDrawing(color)))
            {
                string[] lines = text.Replace("\r\n", "\n").Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    canvas.DrawString(lines[i], SpriteFont.Face, brush, 0, i * SpriteFont.LineSpacing, Drawing.StringFormat.GenericTypographic);
                }
            }
            canvas.CompositingMode = mode;
            canvas.Restore(saved);
        }

        void CheckBegun()
        {
            if (canvas == null)
            {
                throw new InvalidOperationException("Begin must be called before Draw or DrawString.");
            }
        }

        // Moves the canvas so that (0,0)-(width,height) is the sprite: at (x,y), turned about its
        // origin (already in destination units), mirrored as asked.
        void Place(float x, float y, float rotation, float originX, float originY, float width, float height, SpriteEffects effects)
        {
            canvas.TranslateTransform(x, y);
            if (rotation != 0)
            {
                canvas.RotateTransform(rotation * 180f / (float)Math.PI);
            }
            canvas.TranslateTransform(-originX, -originY);
            if ((effects & SpriteEffects.FlipHorizontally) != 0)
            {
                canvas.TranslateTransform(width, 0);
                canvas.ScaleTransform(-1, 1);
            }
            if ((effects & SpriteEffects.FlipVertically) != 0)
            {
                canvas.TranslateTransform(0, height);
                canvas.ScaleTransform(1, -1);
            }
        }

        void DrawSprite(Texture2D texture, float x, float y, float width, float height, Rectangle source, Color color, float rotation, float originX, float originY, SpriteEffects effects)
        {
            CheckBegun();
            if (width == 0 || height == 0 || color.A == 0 && canvas.CompositingMode == Drawing2D.CompositingMode.SourceOver)
            {
                return;
            }
            Drawing2D.GraphicsState saved = canvas.Save();
            Place(x, y, rotation, originX, originY, width, height, effects);
            Drawing.RectangleF area = new Drawing.RectangleF(0, 0, width, height);
            if (texture.pixels != null)
            {
                Drawing.Rectangle src = new Drawing.Rectangle(source.X, source.Y, source.Width, source.Height);
                if (color.R == 255 && color.G == 255 && color.B == 255 && color.A == 255)
                {
                    canvas.DrawImage(texture.pixels, area, src, Drawing.GraphicsUnit.Pixel);
                }
                else
                {
                    Imaging.ColorMatrix tint = new Imaging.ColorMatrix();
                    tint.Matrix00 = color.R / 255f;
                    tint.Matrix11 = color.G / 255f;
                    tint.Matrix22 = color.B / 255f;
                    tint.Matrix33 = color.A / 255f;
                    using (Imaging.ImageAttributes attributes = new Imaging.ImageAttributes())
                    {
                        attributes.SetColorMatrix(tint);
                        canvas.DrawImage(texture.pixels, Drawing.Rectangle.Round(area), src.X, src.Y, src.Width, src.Height, Drawing.GraphicsUnit.Pixel, attributes);
                    }
                }
            }
            else
            {
                using (Drawing.SolidBrush fill = new Drawing.SolidBrush(Drawing.Color.FromArgb(color.A / 4, color.R, color.G, color.B)))
                using (Drawing.Pen outline = new Drawing.Pen(ToDrawing(color)))
                {
                    canvas.FillRectangle(fill, area);
                    canvas.DrawRectangle(outline, 0, 0, width - 1, height - 1);
                }
            }
            canvas.Restore(saved);
        }
    }
}
