// Stand-in for XNA Game Studio 3.1 (not the real framework): only the members the game calls.
using System;
using Microsoft.Xna.Framework;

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

    public struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat format, VertexElementMethod method, VertexElementUsage usage, byte usageIndex)
        {
        }
    }

    public struct VertexPositionTexture
    {
        public VertexPositionTexture(Vector3 p, Vector2 t)
        {
        }

        public static readonly VertexElement[] VertexElements = null;
    }

    public abstract class GraphicsResource
    {
    }

    public class VertexDeclaration : GraphicsResource
    {
        public VertexDeclaration(GraphicsDevice d, VertexElement[] e)
        {
        }
    }

    public class VertexBuffer : GraphicsResource
    {
        public VertexBuffer(GraphicsDevice d, int sizeInBytes, BufferUsage u)
        {
        }

        public void SetData<T>(T[] data)
            where T : struct
        {
        }
    }

    public class IndexBuffer : GraphicsResource
    {
        public IndexBuffer(GraphicsDevice d, int sizeInBytes, BufferUsage u, IndexElementSize s)
        {
        }

        public void SetData<T>(T[] data)
            where T : struct
        {
        }
    }

    public abstract class Texture : GraphicsResource
    {
    }

    public class Texture2D : Texture
    {
        public int Width => 0;
        public int Height => 0;
    }

    public abstract class RenderTarget : GraphicsResource
    {
        public int Width => 0;
        public int Height => 0;
    }

    public class RenderTarget2D : RenderTarget
    {
        public RenderTarget2D(GraphicsDevice d, int w, int h, int levels, SurfaceFormat f)
        {
        }

        public Texture2D GetTexture() => null;
    }

    public class EffectPool
    {
    }

    public class Effect : GraphicsResource
    {
        public EffectParameterCollection Parameters => null;
        public EffectTechniqueCollection Techniques => null;

        public EffectTechnique CurrentTechnique
        {
            get => null;
            set
            {
            }
        }

        public void Begin()
        {
        }

        public void End()
        {
        }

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
        public EffectParameter this[string name] => null;
    }

    public class EffectTechniqueCollection
    {
        public EffectTechnique this[string name] => null;
        public EffectTechnique this[int i] => null;
    }

    public class EffectPassCollection
    {
        public EffectPass this[string name] => null;
        public EffectPass this[int i] => null;
    }

    public class EffectTechnique
    {
        public EffectPassCollection Passes => null;
    }

    public class EffectPass
    {
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class EffectParameter
    {
        public void SetValue(bool v)
        {
        }

        public void SetValue(int v)
        {
        }

        public void SetValue(float v)
        {
        }

        public void SetValue(Vector2 v)
        {
        }

        public void SetValue(Vector3 v)
        {
        }

        public void SetValue(Vector4 v)
        {
        }

        public void SetValue(Matrix v)
        {
        }

        public void SetValue(Texture v)
        {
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
        public int Width => 0;
        public int Height => 0;
        public int RefreshRate => 0;
    }

    public class DisplayModeCollection : System.Collections.Generic.IEnumerable<DisplayMode>
    {
        public System.Collections.Generic.IEnumerator<DisplayMode> GetEnumerator() => null;
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => null;
    }

    public class GraphicsAdapter
    {
        public static GraphicsAdapter DefaultAdapter => null;
        public DisplayModeCollection SupportedDisplayModes => null;
    }

    public class GraphicsDeviceCapabilities
    {
        public PrimitiveCaps PrimitiveCapabilities => default;

        public struct PrimitiveCaps
        {
            public bool SupportsMultipleRenderTargetsIndependentBitDepths => false;
        }
    }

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
        public void SetSource(VertexBuffer vb, int offset, int stride)
        {
        }
    }

    public class VertexStreamCollection
    {
        public VertexStream this[int i] => null;
    }

    public class GammaRamp
    {
        public GammaRamp()
        {
        }

        public void SetRed(short[] v)
        {
        }

        public void SetGreen(short[] v)
        {
        }

        public void SetBlue(short[] v)
        {
        }
    }

    public class GraphicsDevice
    {
        public RenderState RenderState => null;
        public VertexDeclaration VertexDeclaration { get; set; }
        public VertexStreamCollection Vertices => null;
        public IndexBuffer Indices { get; set; }
        public Viewport Viewport { get; set; }
        public PresentationParameters PresentationParameters => null;
        public DisplayMode DisplayMode => null;
        public GraphicsDeviceCapabilities GraphicsDeviceCapabilities => null;

        public void Clear(Color c)
        {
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
        }

        public void SetGammaRamp(bool calibrate, GammaRamp ramp)
        {
        }
    }

    public class SpriteFont
    {
        public Vector2 MeasureString(string s) => default;
    }

    public class SpriteBatch : GraphicsResource
    {
        public SpriteBatch(GraphicsDevice d)
        {
        }

        public void Begin(SpriteBlendMode b, SpriteSortMode s, SaveStateMode st)
        {
        }

        public void End()
        {
        }

        public void Draw(Texture2D t, Rectangle dest, Color c)
        {
        }
    }
}