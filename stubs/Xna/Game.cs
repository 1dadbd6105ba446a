// Stand-in for XNA Game Studio 3.1 (not the real framework): only the members the game calls.
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        public TimeSpan ElapsedGameTime => default;
    }

    public class GameServiceContainer : IServiceProvider
    {
        public object GetService(Type t) => null;
    }

    public abstract class GameWindow
    {
        public abstract IntPtr Handle { get; }
    }

    public class Game : IDisposable
    {
        public Game()
        {
        }

        public GameServiceContainer Services => null;

        public ContentManager Content
        {
            get => null;
            set
            {
            }
        }

        public GraphicsDevice GraphicsDevice => null;
        public GameWindow Window => null;
        public bool IsMouseVisible { get; set; }
        public bool IsFixedTimeStep { get; set; }
        public bool IsActive => false;

        public void Run()
        {
        }

        public void Exit()
        {
        }

        protected virtual void Initialize()
        {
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

        public void Dispose()
        {
        }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game g)
        {
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }
        public bool SynchronizeWithVerticalRetrace { get; set; }

        public void ApplyChanges()
        {
        }
    }

    public enum PlayerIndex
    {
        One
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
}

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        public ContentManager(IServiceProvider s)
        {
        }

        public virtual T Load<T>(string assetName) => default;
        public virtual void Unload()
        {
        }
    }
}
