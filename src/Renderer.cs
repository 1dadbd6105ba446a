/*
 * Renders every frame of the game with XNA: one shared Renderer loads textures, effects and fonts,
 * builds the render targets, keeps the world mesh buffers and the point-sprite arrays current, and
 * draws the scene in layers. Draw picks the first target from the settings, then drawGeometry
 * draws the mesh, an optional refraction pass, the sky, further mesh passes, line models and point
 * sprites, after which applyPostProcessingEffects runs the bloom chain and drawOverlays draws the
 * screens. LoadContent must run before any drawing, CreateGeometry before updatePointLists, and
 * copyToBuffers before updateBuffers or drawGeometry, since each later method uses arrays or
 * buffers the earlier one creates. Each pass sets the render states it relies on rather than
 * trusting what the previous pass left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using System.Windows.Forms;


namespace LSystemSpace
{
    /// <summary>
    /// Holds the single renderer shared by the game; the static instance is made by CreateInstance
    /// and read through Instance.
    /// </summary>
    public class Renderer
    {
        /// <summary>
        /// Returns null until CreateInstance has been called once.
        /// </summary>
        public static Renderer Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Builds the renderer on the first call; later calls return that same object without
        /// creating another.
        /// </summary>
        public static Renderer CreateInstance()
        {
            if (instance == null)
                instance = new Renderer();

            return instance;
        }

        /// <summary>
        /// Null until LoadContent or SetGammaRamp copies the device from the game object.
        /// </summary>
        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDevice; }
        }

        #region private fields

        private static Renderer instance;

        /// <summary>
        /// Direction the light travels, of length about one, pointing down and towards negative x;
        /// it feeds both lighting shaders and the sun quad, and its negation places the sun point
        /// sprite.
        /// </summary>
        private static Vector3 LIGHT_DIRECTION = new Vector3(-.7071f, -.7071f, 0);

        /// <summary>
        /// Ambient, diffuse and specular colors reach pplEffect; pointEffect gets the same ambient
        /// and diffuse but its own white specular color.
        /// </summary>
        private static Vector4 AMBIENT_COLOR = new Vector4(.135f, .18f, .225f, 1);
        private static Vector4 DIFFUSE_COLOR = new Vector4(.74f, .71f, .68f, 1);
        private static Vector4 SPECULAR_COLOR = new Vector4(1.25f, 1.25f, 1.25f, 1f);
        /// <summary>
        /// Specular exponent for the mesh shader only; point sprites are lit with an exponent of 5
        /// set in setupEffects.
        /// </summary>
        public const float SPECULAR_POWER = 20f;

        /// <summary>
        /// Growth step counted in sprites: each step adds 4 vertices and 6 indices per sprite, so
        /// 100 sprites means 400 vertices and 600 indices.
        /// </summary>
        private const int VERTEX_ARRAY_INCREMENT = 100;

        #region render targets
        /// <summary>
        /// Full back-buffer-size target that holds the lit scene when refraction or post processing
        /// is on; its size also sets the rectangle of every full-screen sprite draw.
        /// </summary>
        private RenderTarget2D sceneTarget;
        /// <summary>
        /// Bound only so that sceneTarget is released before its texture is read in the refraction
        /// composite.
        /// </summary>
        private RenderTarget2D tempTarget;
        /// <summary>
        /// First target of a frame when refraction is on; the mesh and the refracting sprites land
        /// here and are later sampled as the refraction background.
        /// </summary>
        private RenderTarget2D refractTarget;
        /// <summary>
        /// Single-float target bound as the second output during the first mesh pass, so soft
        /// particles can read scene depth.
        /// </summary>
        private RenderTarget2D depthTarget;
        /// <summary>
        /// Smaller target used for the bright pass and blur of bloom.
        /// </summary>
        private RenderTarget2D preBloomTarget;

        /// <summary>
        /// Bloom size cap; a 1920 by 1080 back buffer gives a 512 by 512 target, while a 400 by 300
        /// back buffer gives 400 by 300.
        /// </summary>
        private const int PRE_BLOOM_WIDTH = 512;
        private const int PRE_BLOOM_HEIGHT = 512;

        /// <summary>
        /// One target per level-browser thumbnail, sized in SetupRenderTargets.
        /// </summary>
        public RenderTarget2D[] thumbnailTargets;
        #endregion

        #region buffers
        /// <summary>
        /// Sky triangles and the sun quad built once in CreateGeometry and drawn from memory each
        /// frame.
        /// </summary>
        private VertexPositionTexture[] skyboxTriangles;
        private VertexPositionTexture[] sunTriangles;
        /// <summary>
        /// Mesh buffers filled by copyToBuffers; updateBuffers later rewrites only the vertex data.
        /// </summary>
        private VertexBuffer vbuffer;
        private IndexBuffer ibuffer;
        /// <summary>
        /// Line-model buffers, created only when the lsystem supplies line vertices.
        /// </summary>
        private VertexBuffer lineVBuffer;
        private IndexBuffer lineIBuffer;
        /// <summary>
        /// Packed sprite quads, 4 vertices and 6 indices per entity; null until CreateGeometry, and
        /// the index pattern is written for the full capacity whenever the array grows, so
        /// per-frame updates only touch vertices.
        /// </summary>
        private VertexPoint[] pointVertices = null;
        private short[] pointIndices = null;
        /// <summary>
        /// Single sprite at the sun's position, used for the lens flare and for locating the sun on
        /// screen during bloom.
        /// </summary>
        private VertexPoint[] sunPoint = new VertexPoint[] {
            new VertexPoint(-LIGHT_DIRECTION, Color.White, .176775f) };
        #endregion

        #region geometry offsets
        /// <summary>
        /// No method here changes it, so avatar sprites are read from the first vertex of
        /// pointVertices.
        /// </summary>
        private int avatarOffset = 0;
        /// <summary>
        /// Vertex counts are 4 per entity, recomputed in updatePointLists; each offset marks where
        /// player 0's list of that type starts in pointVertices.
        /// </summary>
        private int avatarNumVertices = 4;
        private int blackHoleNumVertices = 0;
        private int blackHoleOffset = 4;
        private int turretOffset = 0;
        private int turretNumVertices = 0;
        private int energyNodeOffset = 0;
        private int energyNodeNumVertices = 0;
        private int defenderNumVertices = 0;
        private int defenderOffset = 0;
        private int missileTurretNumVertices = 0;
        private int missileTurretOffset = 0;
        #endregion

        /// <summary>
        /// Fonts loaded in LoadContent; the first is also handed to UIObject.font1.
        /// </summary>
        public SpriteFont font;
        public SpriteFont fontBig;
        public SpriteFont fontHUD;
        public SpriteFont infoFont;

        #region render inputs
        private SpriteBatch spriteBatch;

        /// <summary>
        /// Noise texture bound to pplEffect as its "perlin" parameter.
        /// </summary>
        private Texture2D LSystemTex;
        /// <summary>
        /// Sky currently drawn; TransitionToSkybox swaps it for one of skyboxTextures and starts a
        /// blend.
        /// </summary>
        public Texture2D skyboxTex;
        /// <summary>
        /// Four skies loaded in LoadContent; TransitionToSkybox indexes this array, so valid sky
        /// numbers are 0 to 3.
        /// </summary>
        public Texture2D[] skyboxTextures;
        /// <summary>
        /// The sun quad uses sunTex when post processing is on and sunTexNoBloom otherwise.
        /// </summary>
        private Texture2D sunTex;
        private Texture2D sunTexNoBloom;
        /// <summary>
        /// Lens flare sprite drawn into the bloom bright pass.
        /// </summary>
        private Texture2D sunPostTex;
        private Texture2D avatarTex;
        private Texture2D avatarGlowTex;
        private Texture2D energyNodeTex;
        private Texture2D energyNodeGlowTex;
        private Texture2D blackHoleTex;
        private Texture2D turretTex;
        private Texture2D defenderTex;
        private Texture2D defenderGlowTex;
        private Texture2D missileTurretTex;
        private Texture2D projectileTex;
        private Texture2D missileTex;

        private Texture2D vignetteTex;
        /// <summary>
        /// Refreshed from depthTarget each frame while soft particles are on, then bound to
        /// pointEffect as DepthTexture.
        /// </summary>
        private Texture2D depthTex;
        #endregion

        #region particle systems

        /// <summary>
        /// Public textures for particle systems and effects drawn outside this class through their
        /// Draw and DrawRefract methods.
        /// </summary>
        public Texture2D shockwaveTex;

        public Texture2D defenderShockwaveTex;
        public Texture2D defenderShockwaveRefractTex;

        public Texture2D buildEffectTex;
        public Texture2D avatarBlinkEffectTex;

        public Texture2D avatarParticleTex;
        public Texture2D alertTex;

        public Texture2D debrisTex;
        public Texture2D vortexTex;
        public Texture2D flashTex;

        public Texture2D mistTex;

        public Texture2D explosionRefractTex;

        public Texture2D healthBarTex;
        public Texture2D hitTex;

        /// <summary>
        /// Rebuilt by copyProjectiles: 8 vertices and 18 indices per projectile, and one vertex per
        /// missile; drawPointSprites reads their lengths, so updatePointLists must have run first.
        /// </summary>
        public VertexPointVelocity[] projectilePoints = null;
        public int[] projectileIndices = null;
        public VertexPoint[] missilePoints = null;
        #endregion

        public GraphicsDeviceManager graphics;
        private GraphicsDevice graphicsDevice;

        /// <summary>
        /// Textured BasicEffect without lighting, used only for the sun quad.
        /// </summary>
        private BasicEffect effect;
        /// <summary>
        /// Mesh shader; techniques 1 and 2 and passes 0 to 2 are chosen by index in drawGeometry.
        /// </summary>
        private Effect pplEffect;
        /// <summary>
        /// Bloom shader; technique 0 serves play and technique 1 the menus, with passes 0 to 2
        /// forming the chain.
        /// </summary>
        private Effect bloomEffect;
        private Effect refractEffect;
        /// <summary>
        /// Public because effects drawn elsewhere share its parameters while its Begin is active in
        /// drawPointSprites.
        /// </summary>
        public Effect pointEffect;
        private Effect clearEffect;
        private Effect lineModelEffect;
        private Effect skyboxEffect ;

        /// <summary>
        /// Vertex layouts created in setupEffects; each draw sets the one matching its vertex type
        /// before drawing.
        /// </summary>
        private VertexDeclaration effectVertexDeclaration;
        public VertexDeclaration skyboxVertexDeclaration;
        public VertexDeclaration pointSpriteVertexDeclaration;
        public VertexDeclaration lineModelVertexDeclaration;
        public VertexDeclaration velocityPointSpriteVertexDeclaration;

        #region skybox state
        /// <summary>
        /// True while two skies are blended; Update clears it once the transition time has passed.
        /// </summary>
        public bool isInSkyboxTransition = false;
        private float timeSinceSkyboxTransition = 0;
        /// <summary>
        /// Length of a sky blend in seconds; drawSky's blend ratio is elapsed time divided by this.
        /// </summary>
        private const float SKYBOX_TRANSITION_TIME = 1.5f; //in seconds
		/// <summary>
		/// Index into skyboxTextures of the sky being blended away from.
		/// </summary>
		private int skyboxTextureIndexFrom = 0; //transitioning from this skybox texture index towards the destination
        #endregion

        private Camera camera;
        private ContentManager content;
        /// <summary>
        /// Recomputed at the start of each applyPostProcessingEffects; true only in the build and
        /// pause menus.
        /// </summary>
        public bool blurScreen = false;

        public bool needsDisplayRefresh = false;
        #endregion

        #region small utility functions

        /// <summary>
        /// Takes camera, content manager, graphics manager and device from LSystemGame.instance, so
        /// the game must have created them before this call.
        /// </summary>
        public void LoadContent()
        {
            camera = LSystemGame.instance.camera;
            content = LSystemGame.instance.Content;
            graphics = LSystemGame.instance.graphics;
            graphicsDevice = LSystemGame.instance.GraphicsDevice;
            spriteBatch = new SpriteBatch(GraphicsDevice);

            LSystemTex = content.Load<Texture2D>("Content\\perlin");

            // Sized for four skies; TransitionToSkybox and drawSky index into it.
            skyboxTextures = new Texture2D[4];
            skyboxTextures[0] = content.Load<Texture2D>("Content\\sky1");
            skyboxTextures[1] = content.Load<Texture2D>("Content\\sky2");

            skyboxTextures[2] = content.Load<Texture2D>("Content\\sky3");
            skyboxTextures[3] = content.Load<Texture2D>("Content\\sky4");

            sunTex = content.Load<Texture2D>("Content\\sunalpha");
            sunTexNoBloom = content.Load<Texture2D>("Content\\sunalphanobloom");
            sunPostTex = content.Load<Texture2D>("Content\\sunpost");

            avatarTex = content.Load<Texture2D>("Content\\avatarfull");
            avatarGlowTex = content.Load<Texture2D>("Content\\avatarglow");
            avatarParticleTex = content.Load<Texture2D>("Content\\avatarparticle");

            turretTex = content.Load<Texture2D>("Content\\turretfull");

            blackHoleTex = content.Load<Texture2D>("Content\\blackholefull");

            energyNodeTex = content.Load<Texture2D>("Content\\energynodefull");
            energyNodeGlowTex = content.Load<Texture2D>("Content\\energynodeglow");

            defenderTex = content.Load<Texture2D>("Content\\defenderfull");
            defenderGlowTex = content.Load<Texture2D>("Content\\defenderglow");

            missileTurretTex = content.Load<Texture2D>("Content\\missilelauncherfull");
            projectileTex = content.Load<Texture2D>("Content\\projectile");
            missileTex = content.Load<Texture2D>("Content\\missile");
            shockwaveTex = content.Load<Texture2D>("Content\\shockwave");

            defenderShockwaveTex = content.Load<Texture2D>("Content\\defendershockwave");
            defenderShockwaveRefractTex = content.Load<Texture2D>("Content\\defendershockwaverefract");

            buildEffectTex = content.Load<Texture2D>("Content\\buildeffect");
            avatarBlinkEffectTex = content.Load<Texture2D>("Content\\avatarflash");

            healthBarTex = content.Load<Texture2D>("Content\\healthbar");
            alertTex = content.Load<Texture2D>("Content\\alert");
            debrisTex = content.Load<Texture2D>("Content\\explosionparticle");
            vortexTex = content.Load<Texture2D>("Content\\vortexparticle");
            flashTex = content.Load<Texture2D>("Content\\flash");
            explosionRefractTex = content.Load<Texture2D>("Content\\explosionrefract");

            mistTex = content.Load<Texture2D>("Content\\mist");

            hitTex = content.Load<Texture2D>("Content\\hitfull");

            vignetteTex = content.Load<Texture2D>("Content\\vignette");

            pplEffect = content.Load<Effect>("Content\\PerPixelLighting");
            bloomEffect = content.Load<Effect>("Content\\bloom");
            clearEffect = content.Load<Effect>("Content\\clear");
            lineModelEffect = content.Load<Effect>("Content\\linemodel");

            skyboxEffect = content.Load<Effect>("Content\\skybox");

            refractEffect = content.Load<Effect>("Content\\refract");
            pointEffect = content.Load<Effect>("Content\\pointsprites");

            font = content.Load<SpriteFont>("Content\\screenText");
            fontBig = content.Load<SpriteFont>("Content\\screenTextBig");
            fontHUD = content.Load<SpriteFont>("Content\\HUDfont");

            infoFont = content.Load<SpriteFont>("Content\\infoFont");
            UIObject.font1 = font;

            // BasicEffect created with no effect pool; setupEffects finishes configuring it.
            effect = new BasicEffect(graphicsDevice, null);

            // Order matters: setupEffects needs the loaded effects and noise texture, and
            // initializeDisplay then replaces some of the bloom and refraction gaps it set.
            setupEffects();
            SetupRenderTargets();
            initializeDisplay();

            // Particle systems are created last, after every texture and effect above is loaded.
            Explosion.CreateParticleSystems();

          

        }

        /// <summary>
        /// Advances a running sky blend by deltaT; the timer is only reset by TransitionToSkybox.
        /// </summary>
        public void Update(float deltaT)
        {
            // Advance a skybox transition in progress and end it once its time is up
            if (isInSkyboxTransition)
            {
                timeSinceSkyboxTransition += deltaT;
                // The blend ends once time strictly exceeds 1.5 s; at 0.016 s per frame that
                // happens on the 94th frame, when the time reaches 1.504.
                if (timeSinceSkyboxTransition > SKYBOX_TRANSITION_TIME)
                {
                    isInSkyboxTransition = false;
                }
            }
        }

        public void Draw(GameTime gameTime)
        {
            //if we're in the cinematic mode, skip all game rendering and render the cutscene
            if (LSystemGame.instance.uiMode == LSystemGame.UIMode.Cinematic){
                // Cinematic mode skips the world entirely and shows only the overlays on black.
                graphicsDevice.Clear(Color.Black);
                drawOverlays();
                return;
            } else if (LSystemGame.instance.uiMode == LSystemGame.UIMode.LevelBrowser)
            {
                // Browser thumbnails are resolved before this frame's targets are bound.
                LevelBrowser.Instance.ResolveThumbnails();
            }
            
            // The mesh vertex data is re-uploaded in these modes; InGame also requires an lsystem
            // to exist.
            if ((LSystemGame.instance.lsystem != null && LSystemGame.instance.uiMode == LSystemGame.UIMode.InGame)
                || LSystemGame.instance.uiMode == LSystemGame.UIMode.BuildMenu
                || LSystemGame.instance.uiMode == LSystemGame.UIMode.Cutscene
                || LSystemGame.instance.uiMode == LSystemGame.UIMode.PauseMenu)
                            updateBuffers(LSystemGame.instance.lsystem);

            // If the refraction shader is enabled we will draw to the refractTarget first
            // otherwise we draw to the scene target if post processing is enabled or the back buffer otherwise
            if (Settings.Instance.REFRACTION_ENABLED) // Render a pass to the render target for refractions
            {
                // With refraction on, the frame starts in refractTarget and drawGeometry moves on
                // to sceneTarget or the back buffer later.
                graphicsDevice.SetRenderTarget(0, refractTarget);
            }
            else if (Settings.Instance.POST_PROCESS_ENABLED)
            {
                graphicsDevice.SetRenderTarget(0, sceneTarget);
            }
            else
            {
                graphicsDevice.SetRenderTarget(0, null);
            }

            // The level browser draws the preview's lsystem instead of the game's.
            if (LSystemGame.instance.uiMode != LSystemGame.UIMode.LevelBrowser)
                drawGeometry(Settings.Instance.REFRACTION_ENABLED, Settings.Instance.POST_PROCESS_ENABLED, Settings.Instance.SOFT_PARTICLES_ENABLED, camera.view, camera.projection, LSystemGame.instance.lsystem);
            else
                drawGeometry(Settings.Instance.REFRACTION_ENABLED, Settings.Instance.POST_PROCESS_ENABLED, Settings.Instance.SOFT_PARTICLES_ENABLED, camera.view, camera.projection, LevelBrowser.Instance.levelPreview.lsystem);

            // The preview's line model is drawn here because drawGeometry skips the game line
            // model in the browser.
            if (LSystemGame.instance.uiMode == LSystemGame.UIMode.LevelBrowser)
                drawLineModel(camera.view, camera.projection, LevelBrowser.Instance.levelPreview.lsystem, true);

            // The vignette goes onto whatever target drawGeometry left bound: sceneTarget when
            // post processing is on, so bloom processes it too, or else the back buffer.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            {
                spriteBatch.Draw(vignetteTex, new Rectangle(0, 0, sceneTarget.Width, sceneTarget.Height), Color.White);
            }
            spriteBatch.End();

                // Binding preBloomTarget releases sceneTarget, so its texture can be read and then
                // fed to the bloom chain.
                if (Settings.Instance.POST_PROCESS_ENABLED)
                {
                    //sending the rendered scene to the target
                    graphicsDevice.SetRenderTarget(0, preBloomTarget);

                    Texture2D renderedScene = sceneTarget.GetTexture();

                    // Pass the rendered scene onto the post-processing shader to output to the back buffer
                    applyPostProcessingEffects(renderedScene, null);
                }

            drawOverlays();



        }

        /// <summary>
        /// Sets the gamma ramp of the display, raising each channel value to the given exponent.
        /// </summary>
        /// <param name="exponent">The gamma exponent</param>
        public void SetGammaRamp(float exponent)
        {
            //GammaRamp values are 256 variables, one for each red green and blue value
            short[] gammaArray = new short[256];
            // Builds a 256-entry power curve; with exponent 2.2, input 128 maps to (128/255)^2.2 ×
            // 65535, about 14385, and input 0 stays 0.
            for (int i = 0; i < 256; i++)
            {
                gammaArray[i] = (short)(Math.Pow(i / 255.0, exponent) * 65535.0);
            }
            // The same curve is applied to all three channels.
            GammaRamp gamma = new GammaRamp();
            gamma.SetBlue(gammaArray);
            gamma.SetGreen(gammaArray);
            gamma.SetRed(gammaArray);
            // The device and manager are fetched again so this works even before LoadContent has
            // stored them.
            graphicsDevice = LSystemGame.instance.GraphicsDevice;
            graphics = LSystemGame.instance.graphics;
            graphicsDevice.SetGammaRamp(true, gamma);
            graphics.ApplyChanges();
        }

        /// <summary>
        /// Draws FullScreenQuad's two triangles with the position-texture layout and restores the
        /// caller's layout; an effect pass must already be active.
        /// </summary>
        public void FullScreenBlit()
        {
            VertexDeclaration prevVertexDeclaration = GraphicsDevice.VertexDeclaration;
            GraphicsDevice.VertexDeclaration = skyboxVertexDeclaration;
            GraphicsDevice.DrawUserPrimitives<VertexPositionTexture>(PrimitiveType.TriangleStrip, FullScreenQuad.Vertices, 0, 2);
            GraphicsDevice.VertexDeclaration = prevVertexDeclaration;
        }

        #endregion


        #region initialization related functions

        /// <summary>
        /// Scales horizontal shader offsets by height/width; at 1920 by 1080 that factor is 0.5625,
        /// giving HGap 0.0031, HGapWide 0.018 and HRefract 0.169.
        /// </summary>
        public void initializeDisplay(){
            float screenRatio = (float)Settings.Instance.SCREEN_WIDTH / (float)Settings.Instance.SCREEN_HEIGHT;

            // The null checks let this run before the effects are loaded, and the bloom changes
            // are committed at once.
            if (bloomEffect != null)
            {
                bloomEffect.Parameters["HGap"]
                .SetValue(new Vector2(.0055f * (1f/screenRatio), 0));//value of... 0 to .0069 look reasonable?
                bloomEffect.Parameters["HGapWide"]
                .SetValue(new Vector2(.032f * (1f / screenRatio), 0));
                bloomEffect.CommitChanges();
            }
            if (refractEffect != null)
                refractEffect.Parameters["HRefract"]
                .SetValue(.3f * (1f / screenRatio));

            if (pointEffect != null)
            {
                // Point sprites receive the display refresh rate from the current display mode.
                pointEffect.Parameters["RefreshRate"]
                    .SetValue(GraphicsDevice.DisplayMode.RefreshRate);
            }
        }

        /// <summary>
        /// Creates every vertex layout and sets the fixed shader inputs that never change per
        /// frame.
        /// </summary>
        void setupEffects()
        {
            effectVertexDeclaration = new VertexDeclaration(graphicsDevice, VertexFull.VertexElements);
            skyboxVertexDeclaration = new VertexDeclaration(graphicsDevice, VertexPositionTexture.VertexElements);
            pointSpriteVertexDeclaration = new VertexDeclaration(graphicsDevice, VertexPoint.VertexElements);
            lineModelVertexDeclaration = new VertexDeclaration(graphicsDevice, VertexLineModel.VertexElements);
            velocityPointSpriteVertexDeclaration = new VertexDeclaration(graphicsDevice, VertexPointVelocity.VertexElements);

            // Culling is off, so both faces of every triangle are drawn.
            graphicsDevice.RenderState.CullMode = CullMode.None;

            effect.World = Matrix.Identity;
            effect.VertexColorEnabled = false;
            effect.LightingEnabled = false;
            effect.TextureEnabled = true;


            pplEffect.Parameters["lightDirection"].SetValue(LIGHT_DIRECTION);

            pplEffect.Parameters["ambientLightColor"].SetValue(AMBIENT_COLOR);
            pplEffect.Parameters["diffuseLightColor"].SetValue(DIFFUSE_COLOR);
            pplEffect.Parameters["specularLightColor"].SetValue(SPECULAR_COLOR);
            pplEffect.Parameters["specularPower"].SetValue(SPECULAR_POWER);
            pplEffect.Parameters["perlin"].SetValue(LSystemTex);



            // Horizontal blur gaps are multiplied by height/width so they match the vertical gap
            // in pixels: at 1920 by 1080, 0.0046 × 1080 / 1920 × 1920 = 0.0046 × 1080 pixels, the
            // same as VGap's.
            bloomEffect.Parameters["HGap"]
                .SetValue(new Vector2(
                    .0046f * Settings.Instance.SCREEN_HEIGHT / Settings.Instance.SCREEN_WIDTH
                    , 0));

            bloomEffect.Parameters["VGap"]
                .SetValue(new Vector2(0, .0046f));

            bloomEffect.Parameters["HGapWide"]
                .SetValue(new Vector2(
                    .032f * Settings.Instance.SCREEN_HEIGHT / Settings.Instance.SCREEN_WIDTH
                    , 0));
            // Refraction offset follows the same rule: vertical 0.3, horizontal 0.3 scaled by
            // height/width.
            refractEffect.Parameters["HRefract"]
                .SetValue(.3f * ((float)Settings.Instance.SCREEN_HEIGHT / (float)Settings.Instance.SCREEN_WIDTH));
            refractEffect.Parameters["VRefract"]
                .SetValue(.3f);

            pointEffect.Parameters["lightDirection"].SetValue(LIGHT_DIRECTION);
            pointEffect.Parameters["ambientLightColor"].SetValue(AMBIENT_COLOR);
            pointEffect.Parameters["diffuseLightColor"].SetValue(DIFFUSE_COLOR);
            // Point sprites use a white specular with exponent 5 instead of the mesh values.
            pointEffect.Parameters["specularLightColor"].SetValue(new Vector4(1f, 1f, 1f, 1f));
            // The camera's near plane is passed for the shader's depth work.
            pointEffect.Parameters["near"].SetValue(Camera.NEAR);
            pointEffect.Parameters["specularPower"].SetValue(5f);
        }

        /// <summary>
        /// Builds every off-screen target at back-buffer size; a failure for an optional target
        /// clears its feature setting instead of stopping the game.
        /// </summary>
        public void SetupRenderTargets()
        {
            // The scene target is made outside any try block, so a failure here propagates to the
            // caller.
            sceneTarget = new RenderTarget2D(
            graphicsDevice,
            graphicsDevice.PresentationParameters.BackBufferWidth,
            graphicsDevice.PresentationParameters.BackBufferHeight,
            1, SurfaceFormat.Bgr32);

            // If either refraction target fails, refraction is switched off in Settings;
            // tempTarget may already be assigned by then.
            try
            {
                tempTarget = new RenderTarget2D(
                graphicsDevice,
                graphicsDevice.PresentationParameters.BackBufferWidth,
                graphicsDevice.PresentationParameters.BackBufferHeight,
                1, SurfaceFormat.Bgr32);

                refractTarget = new RenderTarget2D(
                    graphicsDevice,
                    graphicsDevice.PresentationParameters.BackBufferWidth,
                    graphicsDevice.PresentationParameters.BackBufferHeight,
                    1, SurfaceFormat.Bgr32);
            }
            catch (Exception)
            {
                Settings.Instance.REFRACTION_ENABLED = false;
            }

            // A device that cannot create a single-float target loses soft particles.
            try
            {
                depthTarget = new RenderTarget2D(
                    graphicsDevice,
                    graphicsDevice.PresentationParameters.BackBufferWidth,
                    graphicsDevice.PresentationParameters.BackBufferHeight,
                    1, SurfaceFormat.Single);
            }
            catch (Exception)
            {
                Settings.Instance.SOFT_PARTICLES_ENABLED = false;
            }

            // Without the bloom target, post processing is switched off.
            try
            {
                preBloomTarget = new RenderTarget2D(
                    graphicsDevice,
                    Math.Min(PRE_BLOOM_WIDTH, graphicsDevice.PresentationParameters.BackBufferWidth),
                    Math.Min(PRE_BLOOM_HEIGHT, graphicsDevice.PresentationParameters.BackBufferHeight),
                    1, SurfaceFormat.Color);
            }
            catch(Exception)
            {
                Settings.Instance.POST_PROCESS_ENABLED = false;

            }
            

            // Thumbnails scale with back-buffer height against 1080; at 720 lines both sides are
            // two-thirds of the nominal size, keeping their aspect ratio.
            thumbnailTargets = new RenderTarget2D[LevelBrowser.NUM_THUMBNAILS];
            for (int i = 0; i < LevelBrowser.NUM_THUMBNAILS; i++)
            {
                thumbnailTargets[i] = new RenderTarget2D(
                    graphicsDevice,
                    (int)(LevelBrowser.THUMBNAIL_WIDTH * graphicsDevice.PresentationParameters.BackBufferHeight / 1080f),
                    (int)(LevelBrowser.THUMBNAIL_HEIGHT * graphicsDevice.PresentationParameters.BackBufferHeight / 1080f),
                    1, SurfaceFormat.Bgr32
                );
            }
        }
        #endregion

        #region 3D model rendering and buffer control

        /// <summary>
        /// Creates new vertex and index buffers and copies the lsystem data into them
        /// </summary>
        /// <param name="lsystem"></param>
        public void copyToBuffers(LSystemWorld lsystem)
        {
            // Fresh write-only buffers sized from the lsystem's arrays; indices are 16-bit, so the
            // index buffer takes 2 bytes each, and 3000 indices need 6000 bytes.
            vbuffer = new VertexBuffer(graphicsDevice, lsystem.getVertices().Length * VertexFull.SizeInBytes,
                            BufferUsage.WriteOnly);

            ibuffer = new IndexBuffer(graphicsDevice, 2 * lsystem.getIndices().Length, BufferUsage.WriteOnly,
                                    IndexElementSize.SixteenBits);

            // Line buffers are created and filled only when the lsystem has line vertices.
            if(lsystem.getLineVertices() != null){
                lineVBuffer = new VertexBuffer(graphicsDevice, lsystem.getLineVertices().Length * VertexLineModel.SizeInBytes,
                            BufferUsage.WriteOnly);

                lineIBuffer = new IndexBuffer(graphicsDevice, 2 * lsystem.getLineIndices().Length, BufferUsage.WriteOnly,
                                        IndexElementSize.SixteenBits);
            }
            vbuffer.SetData(lsystem.getVertices());
            ibuffer.SetData(lsystem.getIndices());
            if (lsystem.getLineVertices() != null)
            {
                lineVBuffer.SetData(lsystem.getLineVertices());
                lineIBuffer.SetData(lsystem.getLineIndices());
            }
        }

        /// <summary>
        /// Copies LSystem.getVertices() data into the current vertex buffer
        /// </summary>
        /// <param name="lsystem"></param>
        public void updateBuffers(LSystemWorld lsystem)
        {
            // Rewrites only vertex data, so the arrays must be no longer than those given to the
            // last copyToBuffers; the index buffers stay as they were.
            vbuffer.SetData(lsystem.getVertices());
            if(lsystem.getLineVertices() != null)
                lineVBuffer.SetData(lsystem.getLineVertices());
        }

        /// <summary>
        /// Appends each entity's vertex to the given list and returns that same list, so calls can
        /// chain across players.
        /// </summary>
        public List<VertexPoint> copyToPointList(List<Entity> entities,List<VertexPoint> vertices)
        {
            foreach (Entity e in entities)
            {
                vertices.Add(e.vertex);
            }
            return vertices;
        }

        public void copyProjectiles()
        {
            // Each projectile becomes three side-by-side quads: left over u 0 to 0.375, right over
            // u 0.625 to 1, and a middle one joining them; the 8 vertices differ only in texture
            // coordinate.
            Vector2[] texcoordsCorner = new Vector2[]{
                        new Vector2(0, 0),
                        new Vector2(.375f, 0),
                        new Vector2(0, 1),
                        new Vector2(.375f, 1),

                        new Vector2(.625f, 0),
                        new Vector2(1, 0),
                        new Vector2(.625f, 1),
                        new Vector2(1, 1)};
            List<VertexPointVelocity> vertexList = new List<VertexPointVelocity>();
            List<int> indicesList = new List<int>();

            // During a camera transition its time multiplier scales projectile velocity; otherwise
            // the factor stays 1.
            float deltaTMult = 1;
            Vector3 cameraVelocity = LSystemGame.instance.camera.velocity;
            if (LSystemGame.instance.camera.transition != null)
                deltaTMult = LSystemGame.instance.camera.transition.timeMultiplier;

            int vertI = 0;
            foreach (Player player in LSystemGame.instance.players)
            {
                foreach (Projectile projectile in player.entities[Entity.PROJECTILE])
                {
                    // Six triangles per projectile: (0,1,2),(1,2,3) on the left, (1,4,3),(4,3,6)
                    // in the middle and (4,5,6),(5,6,7) on the right, all offset by vertI.
                    indicesList.Add(vertI);
                    indicesList.Add(vertI + 1);
                    indicesList.Add(vertI + 2);

                    indicesList.Add(vertI + 1);
                    indicesList.Add(vertI + 2);
                    indicesList.Add(vertI + 3);

                    indicesList.Add(vertI + 1);
                    indicesList.Add(vertI + 4);
                    indicesList.Add(vertI + 3);

                    indicesList.Add(vertI + 4);
                    indicesList.Add(vertI + 3);
                    indicesList.Add(vertI + 6);

                    indicesList.Add(vertI + 4);
                    indicesList.Add(vertI + 5);
                    indicesList.Add(vertI + 6);

                    indicesList.Add(vertI + 5);
                    indicesList.Add(vertI + 6);
                    indicesList.Add(vertI + 7);

                    vertI += 8;

                    VertexPointVelocity vp = new VertexPointVelocity();

                    vp.Color = projectile.vertex.Color;
                    vp.Position = projectile.vertex.Position;
                    vp.size = projectile.vertex.size;
                    // Multiplayer reads velocity from the fixed-point speed, single player from
                    // the plain velocity.
                    Vector3 velocity = LSystemGame.instance.multiplayerMode ? projectile.fSpeed.toVector3() : projectile.velocity;
                    // Stretch velocity is relative to the moving camera; a velocity of (10,0,0)
                    // with multiplier 0.5 and camera velocity (1,0,0) gives (4,0,0), while
                    // unstretched projectiles get zero.
                    if (projectile.stretchVelocity)
                        vp.Velocity = velocity * deltaTMult - cameraVelocity;
                    else
                        vp.Velocity = Vector3.Zero;

                    for (int k = 0; k < 8; k++)
                    {
                        vp.Texcoord = texcoordsCorner[k];
                        vertexList.Add(vp);
                    }
                }
            }

            // Replaces the arrays each call, so their lengths always match the current projectile
            // count.
            projectilePoints = vertexList.ToArray();
            projectileIndices = indicesList.ToArray();
        }

        #endregion

        /// <summary>
        /// Draws the skybox and the sun
        /// </summary>
        private void drawSky()
        {
            // The sky is drawn with depth testing and writing off, so it covers whatever it
            // touches and leaves the mesh depth in place for the later passes.
            graphicsDevice.RenderState.AlphaBlendEnable = false;
            graphicsDevice.RenderState.AlphaTestEnable = false;
            graphicsDevice.VertexDeclaration = skyboxVertexDeclaration;

            graphicsDevice.RenderState.DepthBufferEnable = false;
            graphicsDevice.RenderState.DepthBufferWriteEnable = false;

            skyboxEffect.Parameters["skybox"].SetValue(skyboxTex);
            // The first sky draw combines the star view with the skybox view.
            skyboxEffect.Parameters["view"].SetValue(camera.starView * camera.skyboxView);
            skyboxEffect.Parameters["projection"].SetValue(camera.projection);


            // While blending, the BlendTexture technique mixes fromSkybox and skyboxTex at time
            // over 1.5 s; 0.75 s gives a ratio of 0.5.
            if (isInSkyboxTransition)
            {
                skyboxEffect.CurrentTechnique = skyboxEffect.Techniques["BlendTexture"];
				skyboxEffect.Parameters["fromSkybox"].SetValue(skyboxTextures[skyboxTextureIndexFrom]);
                skyboxEffect.Parameters["ratio"].SetValue(timeSinceSkyboxTransition / SKYBOX_TRANSITION_TIME);
            }
            else
            {
                skyboxEffect.CurrentTechnique = skyboxEffect.Techniques["SingleTexture"];
            }

            skyboxEffect.CommitChanges();
            skyboxEffect.Begin();
            skyboxEffect.CurrentTechnique.Passes[0].Begin();
            graphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleList, skyboxTriangles, 0, skyboxTriangles.Length / 3);
            skyboxEffect.CurrentTechnique.Passes[0].End();
            skyboxEffect.End();


            // The second draw uses only the skybox view and multiplies with what is already there:
            // DestinationColor times source plus SourceColor times destination equals 2 × source ×
            // destination.
            skyboxEffect.Parameters["view"].SetValue(camera.skyboxView);
            effect.CommitChanges();

            graphicsDevice.RenderState.AlphaBlendEnable = true;
            graphicsDevice.RenderState.AlphaTestEnable = true;
            graphicsDevice.RenderState.SourceBlend = Blend.DestinationColor;
            graphicsDevice.RenderState.DestinationBlend = Blend.SourceColor;
            skyboxEffect.Begin();
            skyboxEffect.CurrentTechnique.Passes[0].Begin();
            graphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleList, skyboxTriangles, 0, skyboxTriangles.Length / 3);
            skyboxEffect.CurrentTechnique.Passes[0].End();
            skyboxEffect.End();


            // The sun quad is then alpha-blended on top through the BasicEffect.
            graphicsDevice.RenderState.AlphaBlendEnable = true;
            graphicsDevice.RenderState.AlphaTestEnable = true;
            graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            if (Settings.Instance.POST_PROCESS_ENABLED)
                effect.Texture = sunTex;
            else
                effect.Texture = sunTexNoBloom;
            effect.View = camera.skyboxView;
            effect.Projection = camera.projection;
            effect.CommitChanges();
            effect.Begin();
            effect.CurrentTechnique.Passes[0].Begin();
            graphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, sunTriangles, 0, 2);
            effect.CurrentTechnique.Passes[0].End();
            effect.End();
        }

        #region drawing function
        /// <summary>
        /// Draws one frame of world geometry in order: clear, mesh pass 0 with depth writes,
        /// refracting sprites, sky, mesh pass 1 behind the front layer, line model and back
        /// sprites, refraction composite, mesh pass 2, line model again and front sprites.
        /// </summary>
        public void drawGeometry(bool refraction, bool postProcessing, bool softParticles, Matrix whichView, Matrix whichProjection, LSystemWorld whichLSystem)
        {
            // With soft particles on, depthTarget is bound as second output for the first mesh
            // pass only.
            if (softParticles)
            {
                graphicsDevice.SetRenderTarget(1, depthTarget);
            }
            // In refraction mode the target is filled through clearEffect on a full-screen quad;
            // otherwise Clear fills it with white.
            if (refraction) //clear the screen through the clear effect in refraction mode, to white otherwise
            {
                graphicsDevice.RenderState.AlphaBlendEnable = false;
                graphicsDevice.RenderState.AlphaTestEnable = false;
                graphicsDevice.RenderState.DepthBufferEnable = false;
                graphicsDevice.RenderState.DepthBufferWriteEnable = false;

                clearEffect.Begin();
                clearEffect.CurrentTechnique.Passes[0].Begin();
                FullScreenBlit();
                clearEffect.CurrentTechnique.Passes[0].End();
                clearEffect.End();
            }
            else
                graphicsDevice.Clear(Color.White);

            graphicsDevice.VertexDeclaration = effectVertexDeclaration;
            graphicsDevice.RenderState.CullMode = CullMode.None;
            graphicsDevice.RenderState.DepthBufferFunction = CompareFunction.LessEqual;
            graphicsDevice.RenderState.AlphaBlendEnable = false;
            graphicsDevice.RenderState.AlphaTestEnable = false;
            graphicsDevice.RenderState.DepthBufferEnable = true;
            graphicsDevice.RenderState.DepthBufferWriteEnable = true;
            graphicsDevice.Indices = ibuffer;
            graphicsDevice.Vertices[0].SetSource(vbuffer, 0, VertexFull.SizeInBytes);

            // Technique 1 serves plain rendering and technique 2 refraction; passes 0 to 2 of the
            // chosen one are used below.
            if (!refraction)
                pplEffect.CurrentTechnique = pplEffect.Techniques[1];
            else
                pplEffect.CurrentTechnique = pplEffect.Techniques[2];


            // The mesh has no world transform; only view times projection is passed.
            pplEffect.Parameters["wvp"].SetValue(whichView * whichProjection);
            pplEffect.Parameters["cameraPosition"].SetValue(camera.pos);
            pplEffect.Parameters["anim"].SetValue(LSystemGame.instance.T * 0.016f);

            pplEffect.CommitChanges();

            pplEffect.Begin();
            pplEffect.CurrentTechnique.Passes[0].Begin();
            graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, whichLSystem
                                .getVertices().Length, 0, whichLSystem.getVertices().Length - 2);
            pplEffect.CurrentTechnique.Passes[0].End();
            pplEffect.End();

            Texture2D backgroundRefract = null;
            //rendering the refraction shader to its own target
            if (refraction)
            {
                // Refracting sprites are drawn into refractTarget, except in the main menu and
                // level browser.
                if (LSystemGame.instance.uiMode != LSystemGame.UIMode.MainMenu && LSystemGame.instance.uiMode != LSystemGame.UIMode.LevelBrowser)
                    drawPointSprites(true,false);

                // Switching to sceneTarget releases refractTarget, whose texture is kept as the
                // refraction background.
                graphicsDevice.SetRenderTarget(0, sceneTarget);
                backgroundRefract = refractTarget.GetTexture();
            }
            if (softParticles)
            {
                // Unbinding slot 1 releases depthTarget so its texture can be read by the sprite
                // passes.
                graphicsDevice.SetRenderTarget(1, null);
                depthTex = depthTarget.GetTexture();
            }


            //sky drawing
            drawSky();

            graphicsDevice.VertexDeclaration = effectVertexDeclaration;

            graphicsDevice.RenderState.AlphaBlendEnable = true;
            graphicsDevice.RenderState.AlphaTestEnable = true;
            // With Greater and no depth writes, only fragments farther than the stored depth pass,
            // so this pass reaches mesh surfaces hidden behind the nearest layer.
            graphicsDevice.RenderState.DepthBufferFunction = CompareFunction.Greater;
            graphicsDevice.RenderState.SourceBlend = Blend.InverseDestinationColor;
            graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            graphicsDevice.RenderState.DepthBufferEnable = true;
            graphicsDevice.RenderState.DepthBufferWriteEnable = false;

            graphicsDevice.Indices = ibuffer;
            graphicsDevice.Vertices[0].SetSource(vbuffer, 0, VertexFull.SizeInBytes);
            pplEffect.Begin();
            pplEffect.CurrentTechnique.Passes[1].Begin();
            graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, whichLSystem.getVertices().Length, 0, whichLSystem.getVertices().Length - 2);
            pplEffect.CurrentTechnique.Passes[1].End();
            pplEffect.End();

            // The game's line model is drawn over this layer unless the browser is showing, where
            // Draw draws the preview's instead.
            if (LSystemGame.instance.lsystem != null && LSystemGame.instance.lsystem.getLineVertices() != null  && LSystemGame.instance.uiMode != LSystemGame.UIMode.LevelBrowser)
                drawLineModel(camera.view, camera.projection, LSystemGame.instance.lsystem, true);

            // Back-side sprite pass: effects marked drawOnlyOnce are skipped here and drawn only
            // in the front pass.
            if (LSystemGame.instance.uiMode != LSystemGame.UIMode.MainMenu && LSystemGame.instance.uiMode != LSystemGame.UIMode.LevelBrowser)
                drawPointSprites(false,true);

            //the scene is drawn; render the refraction shader first
            if (refraction)
            {
                // Binding tempTarget releases sceneTarget so its texture can be read; the
                // composite then goes to sceneTarget for bloom or to the back buffer.
                graphicsDevice.SetRenderTarget(0, tempTarget);
                //taking the sceneTarget and applying a refraction post-process before rendering it to the back buffer
                Texture2D renderedScene = sceneTarget.GetTexture();
                if(postProcessing)
                    graphicsDevice.SetRenderTarget(0, sceneTarget);
                else
                    graphicsDevice.SetRenderTarget(0, null);
                spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                refractEffect.CommitChanges();
                // The refraction shader samples the scene and the refractTarget background
                // captured earlier.
                if (backgroundRefract != null)
                    refractEffect.Parameters["ScreenTexture2"].SetValue(backgroundRefract);
                refractEffect.CommitChanges();

                refractEffect.Begin();
                refractEffect.CurrentTechnique.Passes[0].Begin();
                spriteBatch.Draw(renderedScene, new Rectangle(0, 0, sceneTarget.Width, sceneTarget.Height), Color.White);
                refractEffect.CurrentTechnique.Passes[0].End();
                refractEffect.End();
                spriteBatch.End();
            }
            
            graphicsDevice.VertexDeclaration = effectVertexDeclaration;
            graphicsDevice.RenderState.AlphaBlendEnable = true;
            graphicsDevice.RenderState.AlphaTestEnable = true;
            // Final mesh pass adds its color and keeps the destination scaled by one minus source
            // alpha, testing depth with LessEqual.
            graphicsDevice.RenderState.SourceBlend = Blend.One;
            graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            graphicsDevice.Indices = ibuffer;
            graphicsDevice.Vertices[0].SetSource(vbuffer, 0, VertexFull.SizeInBytes);
            graphicsDevice.RenderState.DepthBufferFunction = CompareFunction.LessEqual;
            pplEffect.Begin();
            pplEffect.CurrentTechnique.Passes[2].Begin();
            graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, whichLSystem.getVertices
                ().Length, 0, whichLSystem.getVertices().Length - 2);
            pplEffect.CurrentTechnique.Passes[2].End();
            pplEffect.End();



            if (LSystemGame.instance.lsystem != null && LSystemGame.instance.lsystem.getLineVertices() != null && LSystemGame.instance.uiMode != LSystemGame.UIMode.LevelBrowser)
                drawLineModel(camera.view, camera.projection, LSystemGame.instance.lsystem, true);

            // Alpha testing lets every pixel through for the front sprite pass.
            graphicsDevice.RenderState.AlphaFunction = CompareFunction.Always;

            if (LSystemGame.instance.uiMode != LSystemGame.UIMode.MainMenu && LSystemGame.instance.uiMode != LSystemGame.UIMode.LevelBrowser)
                drawPointSprites(false, false);
        }



        /// <summary>
        /// Draws a line model
        /// </summary>
        /// <param name="whichView">the view matrix which positions the camera</param>
        /// <param name="whichProjection">the projection matrix which sets up the field of view and screen ratio</param>
        /// <param name="lsystem">the lsystem whose line model is drawn</param>
        /// <param name="useBuffers">If this is set to false, the line data is drawn directly instead of from the buffers</param>
        public void drawLineModel(Matrix whichView, Matrix whichProjection, LSystemWorld lsystem, bool useBuffers)
        {
            if (useBuffers)
            {
                graphicsDevice.Indices = lineIBuffer;
                graphicsDevice.Vertices[0].SetSource(lineVBuffer, 0, VertexLineModel.SizeInBytes);
            }

            graphicsDevice.VertexDeclaration = lineModelVertexDeclaration;
            graphicsDevice.RenderState.DepthBufferEnable = true;
            // Lines are depth tested but write no depth, and a small depth bias is applied while
            // they draw, then reset to 0 at the end.
            graphicsDevice.RenderState.DepthBufferWriteEnable = false;
            graphicsDevice.RenderState.AlphaBlendEnable = true;
            graphicsDevice.RenderState.AlphaTestEnable = false;
            // Blending keeps the source plus the destination times one minus source: 0.5 over 0.5
            // gives 0.5 + 0.25 = 0.75.
            graphicsDevice.RenderState.SourceBlend = Blend.One;
            graphicsDevice.RenderState.DepthBias = .01f;
            graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceColor; //added to the inverse
            graphicsDevice.RenderState.BlendFunction = BlendFunction.Add; //the two colors are added together


            lineModelEffect.Parameters["view"].SetValue(whichView);
            lineModelEffect.Parameters["projection"].SetValue(whichProjection);

            lineModelEffect.Begin();
            lineModelEffect.CurrentTechnique.Passes[0].Begin();
            if (useBuffers)
                graphicsDevice.DrawIndexedPrimitives(PrimitiveType.LineList, 0, 0,
                        lsystem.getLineVertices().Length, 0, lsystem.getLineVertices().Length - 1);
            else
                graphicsDevice.DrawUserIndexedPrimitives<VertexLineModel>(PrimitiveType.LineList, lsystem.getLineVertices(), 0,
                        lsystem.getLineVertices().Length, lsystem.getLineIndices(), 0, lsystem.getLineVertices().Length - 1);
            lineModelEffect.CurrentTechnique.Passes[0].End();
            lineModelEffect.End();
            graphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
            graphicsDevice.RenderState.DepthBias = 0;
        }

        /// <summary>
        /// Draws numVertices/4 quads starting at offset; the shared index pattern is counted from
        /// that offset, so 3 turrets give 12 vertices and 6 triangles. Must run inside
        /// pointEffect.Begin and End.
        /// </summary>
        private void drawPointSpriteSeries(Texture2D texture, int offset, int numVertices, string pass)
        {
            pointEffect.Parameters["SpriteTexture"].SetValue(texture);
            pointEffect.CommitChanges();
            pointEffect.CurrentTechnique.Passes[pass].Begin();
            graphicsDevice.DrawUserIndexedPrimitives<VertexPoint>(PrimitiveType.TriangleList, pointVertices, offset, numVertices,
                pointIndices, 0, numVertices / 2);
            pointEffect.CurrentTechnique.Passes[pass].End();
        }

        /// <summary>
        /// Draws entity sprites, projectiles, missiles and effects; the refraction pass draws only
        /// turrets, defenders, black holes and the effects' refraction images.
        /// </summary>
        private void drawPointSprites(bool refractionPass, bool backSidePass)
        {
            if (Settings.Instance.SOFT_PARTICLES_ENABLED)
                pointEffect.Parameters["DepthTexture"].SetValue(depthTex);
            if (refractionPass)
            {
                // Refraction sprites replace what is beneath them; the other passes add their
                // color and keep the destination scaled by source alpha.
                graphicsDevice.RenderState.AlphaBlendEnable = false;

            }
            else
            {
                graphicsDevice.RenderState.AlphaBlendEnable = true;
                graphicsDevice.RenderState.SourceBlend = Blend.One;
                graphicsDevice.RenderState.DestinationBlend = Blend.SourceAlpha;
                // Sprite lighting uses the light direction moved into skybox view space.
                pointEffect.Parameters["lightDirection"].SetValue(Vector3.Transform(LIGHT_DIRECTION,
                    camera.skyboxView));
            }
            graphicsDevice.VertexDeclaration = pointSpriteVertexDeclaration;

            pointEffect.Parameters["t"].SetValue(LSystemGame.instance.T);
            pointEffect.Parameters["view"].SetValue(camera.view);
            pointEffect.Parameters["projection"].SetValue(camera.projection);
            // Map mode is on in the game's map mode or when the camera is more than 80 units away.
            pointEffect.Parameters["mapMode"].SetValue(LSystemGame.instance.mapMode || camera.distance > 80);

            // Glow pass: flat Enhanced without soft particles or in map mode, EnhancedSoftBack for
            // the back pass, EnhancedSoftFront for the front.
            string glowTexturePass = "EnhancedSoftFront";
            pointEffect.Begin();
            if (!Settings.Instance.SOFT_PARTICLES_ENABLED || LSystemGame.instance.mapMode) //going to use billboarding for map mode since it works better
                glowTexturePass = "Enhanced";
            else if (backSidePass)
                glowTexturePass = "EnhancedSoftBack";

            if (turretNumVertices > 0)
            {
                if (refractionPass)
                {
                    // Refracting turrets and defenders write depth so later passes are occluded by
                    // them.
                    graphicsDevice.RenderState.DepthBufferWriteEnable = true;
                    graphicsDevice.RenderState.DepthBufferEnable = true;
                    drawPointSpriteSeries(turretTex, turretOffset, turretNumVertices, "EnhancedRefract");
                }
                else
                    drawPointSpriteSeries(turretTex, turretOffset, turretNumVertices, "EnhancedSpecular");
            }

            if (defenderNumVertices > 0)
            {
                if (refractionPass)
                {
                    graphicsDevice.RenderState.DepthBufferWriteEnable = true;
                    graphicsDevice.RenderState.DepthBufferEnable = true;
                    drawPointSpriteSeries(defenderTex, defenderOffset, defenderNumVertices, "EnhancedRefract");
                }
                else
                {
                    drawPointSpriteSeries(defenderGlowTex, defenderOffset, defenderNumVertices, glowTexturePass);
                    drawPointSpriteSeries(defenderTex, defenderOffset, defenderNumVertices, "EnhancedNoClip");
                }
            }

            if (missileTurretNumVertices > 0 && !refractionPass)
            {
                drawPointSpriteSeries(missileTurretTex, missileTurretOffset, missileTurretNumVertices, glowTexturePass);
                drawPointSpriteSeries(missileTurretTex, missileTurretOffset, missileTurretNumVertices, "Enhanced");
            }

            if (blackHoleNumVertices > 0)
            {
                // Black holes use a refraction pass, a dithered soft pass when refraction or soft
                // particles are on, or the plain pass.
                if (refractionPass)
                    drawPointSpriteSeries(blackHoleTex, blackHoleOffset, blackHoleNumVertices, "EnhancedRefractSoft");
                else if (Settings.Instance.REFRACTION_ENABLED || Settings.Instance.SOFT_PARTICLES_ENABLED)
                    drawPointSpriteSeries(blackHoleTex, blackHoleOffset, blackHoleNumVertices, "EnhancedSoftDithered");
                else
                    drawPointSpriteSeries(blackHoleTex, blackHoleOffset, blackHoleNumVertices, "Enhanced");
            }

            // Avatars and energy nodes draw a base sprite then a glow in non-refraction passes
            // only; avatars are drawn even when their count is 0.
            if (!refractionPass)
            {
                drawPointSpriteSeries(avatarTex, avatarOffset, avatarNumVertices, "Enhanced");
                drawPointSpriteSeries(avatarGlowTex, avatarOffset, avatarNumVertices, glowTexturePass);
            }

            if (energyNodeNumVertices > 0 && !refractionPass)
            {
                drawPointSpriteSeries(energyNodeTex, energyNodeOffset, energyNodeNumVertices, "Enhanced");
                drawPointSpriteSeries(energyNodeGlowTex, energyNodeOffset, energyNodeNumVertices, glowTexturePass);
            }

            if ((projectilePoints.Length > 0 || missilePoints.Length > 0) && !refractionPass)
            {
                // Projectiles and missiles add onto the destination with alpha testing off and
                // point sprites enabled.
                graphicsDevice.RenderState.DestinationBlend = Blend.One;
                graphicsDevice.RenderState.AlphaTestEnable = false;
                graphicsDevice.RenderState.PointSpriteEnable = true;
                pointEffect.Parameters["SpriteTexture"].SetValue(projectileTex);
                pointEffect.Parameters["screenHeight"].SetValue(graphicsDevice.Viewport.Height);
                pointEffect.CommitChanges();

                if (projectilePoints.Length > 0)
                {
                    // Projectiles need the velocity vertex layout; the point layout is restored
                    // right after.
                    graphicsDevice.VertexDeclaration = velocityPointSpriteVertexDeclaration;
                    pointEffect.Parameters["SpriteTexture"].SetValue(projectileTex);
                    pointEffect.CommitChanges();
                    pointEffect.CurrentTechnique.Passes["VelocityStretched"].Begin();
                    graphicsDevice.DrawUserIndexedPrimitives<VertexPointVelocity>(
                         PrimitiveType.TriangleList, projectilePoints, 0, projectilePoints.Length,
                         projectileIndices, 0, projectileIndices.Length / 3);
                    pointEffect.CurrentTechnique.Passes["VelocityStretched"].End();
                    graphicsDevice.VertexDeclaration = pointSpriteVertexDeclaration;
                }
                if (missilePoints.Length > 0)
                {
                    pointEffect.Parameters["SpriteTexture"].SetValue(missileTex);
                    // Missiles are drawn as point sprites with a fixed scale of 0.0133.
                    pointEffect.Parameters["constantScale"].SetValue(.0133f);
                    pointEffect.CommitChanges();
                    pointEffect.CurrentTechnique.Passes["PointSprites"].Begin();
                    graphicsDevice.DrawUserPrimitives<VertexPoint>(PrimitiveType.PointList, missilePoints, 0, missilePoints.Length);
                    pointEffect.CurrentTechnique.Passes["PointSprites"].End();
                }
            }
            // Screen height is reset here because the bloom lens flare sets it to the bloom target
            // height.
            pointEffect.Parameters["screenHeight"].SetValue(graphicsDevice.Viewport.Height);
            foreach (Entity effect in LSystemGame.instance.effects)
            {
                // Effects draw their refraction image in the refraction pass and skip the back
                // pass when drawOnlyOnce is set.
                if (refractionPass) effect.DrawRefract(LSystemGame.instance.deltaT);
                else if (!effect.drawOnlyOnce || !backSidePass) effect.Draw(LSystemGame.instance.deltaT);
            }
            pointEffect.End();
            graphicsDevice.RenderState.PointSpriteEnable = false;
        }

        #endregion

        /// <summary>
        /// Adds the bloom effect and anything else to the game based on the user's settings
        /// </summary>
        /// <param name="renderedScene">The 2d game scene to be processed</param>
        private void applyPostProcessingEffects(Texture2D renderedScene, RenderTarget2D target)
        {
            Texture2D brightpassTexture = null;

            // Clears preBloomTarget, which the caller has already bound.
            graphicsDevice.RenderState.DepthBufferEnable = false;
            graphicsDevice.Clear(Color.Black);

            blurScreen = (LSystemGame.instance.uiMode == LSystemGame.UIMode.BuildMenu
                || LSystemGame.instance.uiMode == LSystemGame.UIMode.PauseMenu); 

            bloomEffect.Parameters["menuMode"].SetValue(blurScreen);

            // The menus use technique 1, which gives a blurred backdrop.
            if (blurScreen) //the menus use the blurring bloom technique
            {
                bloomEffect.CurrentTechnique = bloomEffect.Techniques[1];
            }
            else
            {
                bloomEffect.CurrentTechnique = bloomEffect.Techniques[0];
            }

            // Render the bright parts of the image
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState); 
            
            bloomEffect.Begin();
            bloomEffect.CurrentTechnique.Passes[0].Begin();

                // The full scene is scaled down into the bloom target through pass 0.
                spriteBatch.Draw(renderedScene, new Rectangle(0, 0, preBloomTarget.Width, preBloomTarget.Height), Color.White);
            
            bloomEffect.CurrentTechnique.Passes[0].End();
            bloomEffect.End();
            spriteBatch.End();

            //render the lens flare and sun to the scene
            if(!blurScreen)
            {
            graphicsDevice.RenderState.AlphaBlendEnable = true;
            graphicsDevice.RenderState.AlphaTestEnable = false;
            // The lens flare multiplies into the bright image: destination × source + destination;
            // it is drawn twice, so 0.5 under a 0.5 flare becomes 0.75 and then 1.125, clamped by
            // the color format.
            graphicsDevice.RenderState.SourceBlend = Blend.DestinationColor;
            graphicsDevice.RenderState.DestinationBlend = Blend.One;
            graphicsDevice.VertexDeclaration = pointSpriteVertexDeclaration;
            graphicsDevice.RenderState.PointSpriteEnable = true;
            pointEffect.Parameters["SpriteTexture"].SetValue(sunPostTex);
            pointEffect.Parameters["view"].SetValue(camera.skyboxView);
            pointEffect.Parameters["projection"].SetValue(camera.projection);
            // Flare size is computed against the bloom target height, with no constant scale.
            pointEffect.Parameters["screenHeight"].SetValue(PRE_BLOOM_HEIGHT);
            pointEffect.Parameters["constantScale"].SetValue(0);
            pointEffect.CommitChanges();
            pointEffect.Begin();
            pointEffect.CurrentTechnique.Passes["PointSprites"].Begin();
            graphicsDevice.DrawUserPrimitives<VertexPoint>(PrimitiveType.PointList, sunPoint, 0, 1);
            graphicsDevice.DrawUserPrimitives<VertexPoint>(PrimitiveType.PointList, sunPoint, 0, 1);
            pointEffect.CurrentTechnique.Passes["PointSprites"].End();
            pointEffect.End();
            }
            graphicsDevice.RenderState.PointSpriteEnable = false;

            // soften up the brightpass target
            graphicsDevice.SetRenderTarget(0, null);
            brightpassTexture = preBloomTarget.GetTexture();
            graphicsDevice.SetRenderTarget(0, preBloomTarget);
            graphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            bloomEffect.CommitChanges();
            bloomEffect.Begin();
            bloomEffect.CurrentTechnique.Passes[1].Begin();

                spriteBatch.Draw(brightpassTexture, new Rectangle(0, 0, preBloomTarget.Width, preBloomTarget.Height), Color.White);
            bloomEffect.CurrentTechnique.Passes[1].End();
            bloomEffect.End();
            spriteBatch.End();

            
            // The blurred image is read again and composited into the caller's target, cleared to
            // black first.
            graphicsDevice.SetRenderTarget(0, target);
            // soften up the main target and add it to the screen
            brightpassTexture = preBloomTarget.GetTexture();
            graphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            graphicsDevice.RenderState.SourceBlend = Blend.InverseDestinationColor;
            if (!blurScreen)
            {
                float sunScreenX = LSystemGame.instance.GetSkyboxScreenPosition(sunPoint[0].Position).X;
                bloomEffect.Parameters["RenderedScene"].SetValue(renderedScene);
                // The sun's screen x is mapped from -1..1 to 0..1; an x of -0.5 becomes 0.25.
                bloomEffect.Parameters["sunXPos"].SetValue((sunScreenX + 1f) / 2f);
                bloomEffect.CommitChanges();
                bloomEffect.Begin();
                bloomEffect.CurrentTechnique.Passes[2].Begin();
                {

                    
                    spriteBatch.Draw(brightpassTexture, new Rectangle(0, 0,
                        sceneTarget.Width, sceneTarget.Height), Color.White);
                    

                }
                bloomEffect.CurrentTechnique.Passes[2].End();
                bloomEffect.End();
            }
            // The blurred image is also drawn stretched to full size; in the menus this blur is
            // the entire output.
            spriteBatch.Draw(brightpassTexture, new Rectangle(0, 0, sceneTarget.Width, sceneTarget.Height), Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Draws the main menu and game HUD
        /// </summary>
        private void drawOverlays()
        {
            // Screens draw first, then the mouse is shown only outside play, following the camera
            // transition in cutscenes and hidden in cinematics.
            ScreenManager.Instance.Draw(graphicsDevice, spriteBatch);
            if (LSystemGame.instance.uiMode != LSystemGame.UIMode.InGame) { 
                if (LSystemGame.instance.uiMode == LSystemGame.UIMode.Cutscene)
                    LSystemGame.instance.IsMouseVisible = camera.transition.showMouse;
                else if (LSystemGame.instance.uiMode == LSystemGame.UIMode.Cinematic)
                    LSystemGame.instance.IsMouseVisible = false;
                else
                    LSystemGame.instance.IsMouseVisible = true;
            }
            else
            {
                LSystemGame.instance.IsMouseVisible = false;
            }
        }

        #region other drawing functions

        /// <summary>
        /// Packs one quad per entity into pointVertices from the game's entity lists, skipping
        /// every player's projectile and missile lists and the effects list, then counts vertices
        /// per type across all players and rebuilds projectile and missile arrays.
        /// </summary>
        public void updatePointLists()
        {
            Vector2[] texcoordsCorner = new Vector2[]{ new Vector2(0, 0),
                                                        new Vector2(1, 0),
                                                        new Vector2(0, 1),
                                                        new Vector2(1, 1)};

            int index = 0;
            foreach (List<Entity> entities in LSystemGame.instance.entities)
            {
                // Offsets mark only player 0's lists, while counts cover all players, so every
                // player's sprites of one type are drawn only if their lists follow player 0's
                // back to back in the entity order.
                if (entities == LSystemGame.instance.players[0].entities[Entity.BLACK_HOLE])
                    blackHoleOffset = index;
                else if (entities == LSystemGame.instance.players[0].entities[Entity.TURRET])
                    turretOffset = index;
                else if (entities == LSystemGame.instance.players[0].entities[Entity.ENERGY_NODE])
                    energyNodeOffset = index;
                else if (entities == LSystemGame.instance.players[0].entities[Entity.DEFENDER])
                    defenderOffset = index;
                else if (entities == LSystemGame.instance.players[0].entities[Entity.MISSILE_TURRET])
                    missileTurretOffset = index;
                bool isProjectileOrMissileList = false;
                foreach (Player player in LSystemGame.instance.players ) 
                    if (entities == player.entities[Entity.MISSILE] || entities == player.entities[Entity.PROJECTILE])
                        isProjectileOrMissileList = true;

                if (!isProjectileOrMissileList && entities != LSystemGame.instance.effects)
                {
                    foreach (Entity entity in entities)
                    {
                        // Grows when the quad's last vertex would pass the end: with 400 slots,
                        // index 396 still fits, but index 400 needs 403, so capacity grows to 800.
                        if (pointVertices.Count() - 1 < index + 3)
                        {
                            VertexPoint[] temp = pointVertices;
                            pointVertices = new VertexPoint[pointVertices.Length + VERTEX_ARRAY_INCREMENT * 4];
                            // Old vertices and indices are copied, then the new index tail gets
                            // the quad pattern (j,j+1,j+2),(j+1,j+2,j+3) for each new quad.
                            Array.Copy(temp, pointVertices, temp.Length);

                            short[] tempShort = pointIndices;
                            pointIndices = new short[pointIndices.Length + VERTEX_ARRAY_INCREMENT * 6];
                            Array.Copy(tempShort, pointIndices, tempShort.Length);



                            int indexCount = tempShort.Length;
                            // Indices are 16-bit, so the pattern holds only while vertex positions
                            // fit in a short.
                            for (short j = (short)temp.Length; j < pointVertices.Length; j += 4)
                            {
                                pointIndices[indexCount] = (j);
                                pointIndices[indexCount + 1] = (short)(j + 1);
                                pointIndices[indexCount + 2] = (short)(j + 2);

                                pointIndices[indexCount + 3] = (short)(j + 1);
                                pointIndices[indexCount + 4] = (short)(j + 2);
                                pointIndices[indexCount + 5] = (short)(j + 3);

                                indexCount += 6;
                            }
                        }


                        // All four corners copy the entity's vertex and differ only in texture
                        // coordinate.
                        VertexPoint vp = entity.vertex;
                        for (int k = 0; k < 4; k++)
                        {
                            vp.Texcoord = texcoordsCorner[k];
                            pointVertices[index + k] = vp;
                        }

                        index += 4;
                    }
                }
            }
            // Counts are rebuilt from zero each call at 4 vertices per entity; avatars are counted
            // here even though their offset stays 0.
            blackHoleNumVertices = 0;
            energyNodeNumVertices = 0;
            turretNumVertices = 0;
            defenderNumVertices = 0;
            missileTurretNumVertices = 0;
            avatarNumVertices = 0;
            foreach (Player player in LSystemGame.instance.players)
            {
                blackHoleNumVertices += player.entities[Entity.BLACK_HOLE].Count * 4;
                energyNodeNumVertices += player.entities[Entity.ENERGY_NODE].Count * 4;
                turretNumVertices += player.entities[Entity.TURRET].Count * 4;
                defenderNumVertices += player.entities[Entity.DEFENDER].Count * 4;
                missileTurretNumVertices += player.entities[Entity.MISSILE_TURRET].Count * 4;
                avatarNumVertices += player.entities[Entity.AVATAR].Count * 4;
            }
            // Projectiles and missiles are rebuilt after the quads, which is why drawPointSprites
            // can read their lengths.
            copyProjectiles();
            List<VertexPoint> vertices = new List<VertexPoint>();
            foreach (Player player in LSystemGame.instance.players)
                vertices = copyToPointList(player.entities[Entity.MISSILE], vertices);
            missilePoints = vertices.ToArray();
        }

        /// <summary>
        /// Builds the sky and sun geometry and the first sprite arrays, with room for 100 quads and
        /// their index pattern; updatePointLists fails if this has not run.
        /// </summary>
        public void CreateGeometry()
        {
            skyboxTriangles = Skybox.createSkybox();
            sunTriangles = Skybox.createSun(.7071f, LIGHT_DIRECTION);

            int indexCount = 0;
            pointVertices = new VertexPoint[VERTEX_ARRAY_INCREMENT * 4];
            pointIndices = new short[VERTEX_ARRAY_INCREMENT * 6];
            for (short i = 0; i < (short)pointVertices.Length; i += 4)
            {

                pointIndices[indexCount] = (i);
                pointIndices[indexCount + 1] = (short)(i + 1);
                pointIndices[indexCount + 2] = (short)(i + 2);

                pointIndices[indexCount + 3] = (short)(i + 1);
                pointIndices[indexCount + 4] = (short)(i + 2);
                pointIndices[indexCount + 5] = (short)(i + 3);

                indexCount += 6;
            }
        }

        //translates between a numbered skybox type into the appropriate skybox that has been transitioned to
        public void TransitionToSkybox(int skyBoxNum)
        {
			// Don't want to restart the skybox transition to the same skybox 
			// as this would cause the skybox to flicker if called every frame and the next skybox is the same as the current one
			if (skyboxTex == skyboxTextures[skyBoxNum])
			{
				// Asking for the sky already shown does nothing, so calling this every frame does
				// not restart the blend; skyBoxNum must be 0 to 3.
				return;
			}

            // Finds the index of the sky currently shown; if it is not in the array, the
            // from-index and timer keep their old values but the blend still starts.
            int skyboxTexturesCount = skyboxTextures.Count();
            //Detect the skybox we're transitioning from
            for (int i = 0; i < skyboxTexturesCount; i++)
            {
                if (skyboxTex == skyboxTextures[i])
                {
                    // We're not already in a transition event
                    if (!isInSkyboxTransition)
                    {
                        // A fresh transition starts from the current sky at time 0.
                        skyboxTextureIndexFrom = i;
                        timeSinceSkyboxTransition = 0;
                    }
                    // We are already transitioning and we're past the halfway mark
                    // This allows us to retrigger the transition event
                    else if (isInSkyboxTransition && timeSinceSkyboxTransition > (SKYBOX_TRANSITION_TIME / 2))
                    {
                        skyboxTextureIndexFrom = i;
                        timeSinceSkyboxTransition = SKYBOX_TRANSITION_TIME - timeSinceSkyboxTransition;
                    }
                    break;
                }
            }

            // The new sky becomes the destination of the blend.
            isInSkyboxTransition = true;
            skyboxTex = skyboxTextures[skyBoxNum];
        }

        /// <summary>
        /// Grows the sprite arrays by one step of 100 sprites when 4 vertices per entity reach
        /// capacity: 100 entities against 400 slots triggers growth, 99 does not.
        /// </summary>
        public void CheckArraySize(int totalEntities)
        {
            if (totalEntities * 4 >= pointVertices.Length)
            {
                VertexPoint[] temp = pointVertices;
                pointVertices = new VertexPoint[pointVertices.Length + VERTEX_ARRAY_INCREMENT * 4];

                short[] tempShort = pointIndices;
                pointIndices = new short[pointIndices.Length + VERTEX_ARRAY_INCREMENT * 6];
                Array.Copy(tempShort, pointIndices, tempShort.Length);

                // New index entries get the same quad pattern, counting vertex positions from the
                // old length.
                int indexCount = tempShort.Length;

                for ( short j = (short)temp.Length; j < (short)pointVertices.Length; j += 4 )
                {
                    pointIndices[ indexCount ] = (j);
                    pointIndices[ indexCount + 1 ] = ( short )(j + 1);
                    pointIndices[ indexCount + 2 ] = ( short )(j + 2);

                    pointIndices[ indexCount + 3 ] = ( short )(j + 1);
                    pointIndices[ indexCount + 4 ] = ( short )(j + 2);
                    pointIndices[ indexCount + 5 ] = ( short )(j + 3);

                    indexCount += 6;
                }

            }
        }
        
        #endregion
    }
}
