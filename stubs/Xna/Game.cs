// Stand-in for XNA Game Studio 3.1 (not the real framework): only the members the game calls.
// Not a rebuilt engine: the game window is a WinForms Form, the loop is Application.DoEvents,
// then Update and Draw with the real frame time, then the frame is shown on the form.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        readonly TimeSpan elapsedGameTime;

        internal GameTime(TimeSpan elapsedGameTime)
        {
            this.elapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime => elapsedGameTime;
    }

    public class GameServiceContainer : IServiceProvider
    {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        internal void AddService(Type t, object provider)
        {
            services[t] = provider;
        }

        public object GetService(Type t) => services.TryGetValue(t, out object provider) ? provider : null;
    }

    public abstract class GameWindow
    {
        public abstract IntPtr Handle { get; }
    }

    /// <summary>The game window: a form with no controls that shows the back buffer.</summary>
    internal class GameForm : Form
    {
        internal GraphicsDevice device;
        internal bool active;
        Cursor shownCursor = Cursors.Default;
        bool pointerShown;
        static Cursor blankCursor;

        public GameForm()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            KeyPreview = true;
            StartPosition = FormStartPosition.Manual;
            BackColor = System.Drawing.Color.Black;
            Text = Assembly.GetEntryAssembly()?.GetName().Name ?? "Game";
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
            Input.Keyboard.Attach(this);
            Input.Mouse.Attach(this);
            ShowPointer(false);
        }

        // Every key (arrows, Tab, Enter...) goes to the game rather than to dialog navigation.
        protected override bool IsInputKey(Keys keyData) => true;

        protected override void OnActivated(EventArgs e)
        {
            active = true;
            base.OnActivated(e);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            active = false;
            base.OnDeactivate(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            device?.Present(e.Graphics);
        }

        // The game sets its own cursor on the form; it is kept to be shown again after a hide.
        protected override void OnCursorChanged(EventArgs e)
        {
            if (Cursor != blankCursor)
            {
                shownCursor = Cursor;
                if (!pointerShown)
                {
                    Cursor = blankCursor;
                }
            }
            base.OnCursorChanged(e);
        }

        internal void ShowPointer(bool show)
        {
            pointerShown = show;
            if (blankCursor == null)
            {
                blankCursor = new Cursor(new MemoryStream(BlankCursorFile()));
            }
            Cursor = show ? shownCursor : blankCursor;
        }

        // A 32x32 monochrome .cur whose AND mask is all ones: every pixel transparent. (Mono's
        // Cursor.Hide does nothing on X11, so hiding the pointer means showing this one.)
        static byte[] BlankCursorFile()
        {
            byte[] file = new byte[22 + 40 + 8 + 128 + 128];
            file[2] = 2;
            file[4] = 1;
            file[6] = 32;
            file[7] = 32;
            file[8] = 2;
            BitConverter.GetBytes(40 + 8 + 128 + 128).CopyTo(file, 14);
            BitConverter.GetBytes(22).CopyTo(file, 18);
            BitConverter.GetBytes(40).CopyTo(file, 22);
            BitConverter.GetBytes(32).CopyTo(file, 26);
            BitConverter.GetBytes(64).CopyTo(file, 30);
            file[34] = 1;
            file[36] = 1;
            for (int i = 0; i < 4; i++)
            {
                file[22 + 40 + 4 + i] = (byte)(i < 3 ? 255 : 0);
            }
            for (int i = file.Length - 128; i < file.Length; i++)
            {
                file[i] = 0xFF;
            }
            return file;
        }
    }

    internal class FormWindow : GameWindow
    {
        readonly Form form;

        internal FormWindow(Form form)
        {
            this.form = form;
        }

        public override IntPtr Handle => form.Handle;
    }

    public class Game : IDisposable
    {
        readonly GameServiceContainer services = new GameServiceContainer();
        ContentManager content;
        internal GraphicsDeviceManager graphicsManager;
        internal GameForm form;
        GameWindow window;
        bool mouseVisible;
        bool started, contentLoaded, contentUnloaded, exitRequested, closed;
        readonly Stopwatch clock = new Stopwatch();
        TimeSpan lastTick;
        static readonly TimeSpan targetElapsedTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        public Game()
        {
            content = new ContentManager(services);
            IsFixedTimeStep = true;
        }

        public GameServiceContainer Services => services;

        public ContentManager Content
        {
            get => content;
            set => content = value;
        }

        public GraphicsDevice GraphicsDevice => graphicsManager?.GraphicsDevice;

        public GameWindow Window
        {
            get
            {
                EnsureForm();
                return window;
            }
        }

        public bool IsMouseVisible
        {
            get => mouseVisible;
            set
            {
                if (value != mouseVisible)
                {
                    mouseVisible = value;
                    form?.ShowPointer(value);
                }
            }
        }

        public bool IsFixedTimeStep { get; set; }

        public bool IsActive => form != null && !form.IsDisposed && form.Visible && (form.active || Form.ActiveForm == form || form.ContainsFocus);

        internal void EnsureForm()
        {
            if (form == null)
            {
                form = new GameForm();
                form.FormClosed += (s, e) => closed = true;
                window = new FormWindow(form);
                form.ShowPointer(mouseVisible);
            }
        }

        /// <summary>Runs the game loop until Exit() is called or the window is closed.</summary>
        public void Run()
        {
            StartUp();
            while (!exitRequested && !closed)
            {
                Application.DoEvents();
                if (exitRequested || closed)
                {
                    break;
                }
                Tick();
            }
            Unload();
            if (!form.IsDisposed)
            {
                form.Hide();
            }
        }

        /// <summary>Runs one Update and Draw (as XNA 4's RunOneFrame), starting the game on the first call.</summary>
        public void RunOneFrame()
        {
            StartUp();
            Application.DoEvents();
            Tick();
        }

        void StartUp()
        {
            if (started)
            {
                return;
            }
            started = true;
            EnsureForm();
            if (graphicsManager == null)
            {
                throw new InvalidOperationException("No graphics device service: create a GraphicsDeviceManager in the game's constructor.");
            }
            graphicsManager.CreateDevice();
            Initialize();
            form.Show();
            form.Activate();
            clock.Start();
            lastTick = clock.Elapsed;
        }

        void Tick()
        {
            TimeSpan now = clock.Elapsed;
            TimeSpan elapsed = now - lastTick;
            if (IsFixedTimeStep)
            {
                if (elapsed < targetElapsedTime)
                {
                    Thread.Sleep(targetElapsedTime - elapsed);
                }
                now = clock.Elapsed;
                elapsed = targetElapsedTime;
            }
            if (elapsed <= TimeSpan.Zero)
            {
                elapsed = TimeSpan.FromTicks(1);
            }
            lastTick = now;
            GameTime time = new GameTime(elapsed);
            Update(time);
            if (exitRequested)
            {
                return;
            }
            Draw(time);
            graphicsManager.Present();
        }

        void Unload()
        {
            if (contentLoaded && !contentUnloaded)
            {
                contentUnloaded = true;
                UnloadContent();
            }
        }

        public void Exit()
        {
            exitRequested = true;
        }

        protected virtual void Initialize()
        {
            if (GraphicsDevice != null)
            {
                contentLoaded = true;
                LoadContent();
            }
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        // As XNA does when its device goes away, content still loaded is unloaded here (after
        // Run ended by an exception, for instance).
        public void Dispose()
        {
            Unload();
            if (form != null && !form.IsDisposed)
            {
                form.Dispose();
            }
            GC.SuppressFinalize(this);
        }
    }

    public class GraphicsDeviceManager
    {
        readonly Game game;
        GraphicsDevice device;
        readonly Stopwatch presentClock = Stopwatch.StartNew();
        TimeSpan lastPresent;

        public GraphicsDeviceManager(Game g)
        {
            game = g;
            g.graphicsManager = this;
            g.Services.AddService(typeof(GraphicsDeviceManager), this);
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            SynchronizeWithVerticalRetrace = true;
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }
        public bool SynchronizeWithVerticalRetrace { get; set; }

        internal GraphicsDevice GraphicsDevice => device;

        internal void CreateDevice()
        {
            game.EnsureForm();
            device = new GraphicsDevice(game.form);
            game.form.device = device;
            ApplyChanges();
        }

        /// <summary>Sizes the window's client area and the back buffer to the preferred size;
        /// full screen puts the window at the screen's top left corner.</summary>
        public void ApplyChanges()
        {
            if (device == null)
            {
                return;
            }
            GameForm form = game.form;
            int width = Math.Max(1, PreferredBackBufferWidth), height = Math.Max(1, PreferredBackBufferHeight);
            form.ClientSize = new System.Drawing.Size(width, height);
            System.Drawing.Rectangle screen = Screen.PrimaryScreen.Bounds;
            form.Location = IsFullScreen ? screen.Location
                : new System.Drawing.Point(screen.X + Math.Max(0, (screen.Width - form.Width) / 2), screen.Y + Math.Max(0, (screen.Height - form.Height) / 2));
            device.Reset(width, height);
        }

        // With vertical sync a frame is shown at most once per 1/60 s, as a 60 Hz display would.
        internal void Present()
        {
            if (SynchronizeWithVerticalRetrace)
            {
                TimeSpan wait = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60) - (presentClock.Elapsed - lastPresent);
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
                lastPresent = presentClock.Elapsed;
            }
            device.Present();
        }
    }

    public enum PlayerIndex
    {
        One
    }
}

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public ContentManager(IServiceProvider s)
        {
        }

        /// <summary>No asset files are shipped: each asset is a blank placeholder of its type, made on
        /// first load and the same object for the same name until Unload().</summary>
        public virtual T Load<T>(string assetName)
        {
            string key = assetName.Replace('/', '\\');
            if (!loaded.TryGetValue(key, out object asset))
            {
                if (typeof(T) == typeof(Texture2D))
                {
                    asset = new Texture2D(Texture2D.PlaceholderSize, Texture2D.PlaceholderSize);
                }
                else if (typeof(T) == typeof(SpriteFont))
                {
                    asset = new SpriteFont();
                }
                else if (typeof(T) == typeof(Effect))
                {
                    asset = new Effect();
                }
                else
                {
                    throw new NotSupportedException("No placeholder for content of type " + typeof(T).Name + ": " + assetName);
                }
                loaded[key] = asset;
            }
            return (T)asset;
        }

        public virtual void Unload()
        {
            loaded.Clear();
        }
    }
}
