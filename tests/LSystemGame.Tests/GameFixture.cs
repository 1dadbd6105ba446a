using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LSystemSpace.Tests
{
    /// <summary>
    /// The real game as Program.Main builds it, stepped frame by frame on one thread of its own (the
    /// window's events belong to the thread that made it). Settings live in a fresh folder.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        public static readonly string ConfigHome = Path.Combine(Path.GetTempPath(), "lsystemgame-tests-" + Guid.NewGuid().ToString("N"));
        public LSystemGame Game;

        public GameFixture()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
            Thread thread = new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Do(() => { Game = new LSystemGame(); Game.RunOneFrame(); });
        }

        /// <summary>Runs an action on the game's thread and rethrows what it throws.</summary>
        public void Do(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null)
                throw new Exception("On the game's thread: " + error.Message, error);
        }

        public void Step(int frames = 1)
        {
            Do(() => { for (int i = 0; i < frames; i++) Game.RunOneFrame(); });
        }

        /// <summary>Steps until the condition holds, for at most the given seconds of real time.</summary>
        public bool StepUntil(Func<bool> condition, double seconds = 30)
        {
            bool met = false;
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            Do(() => { while (!(met = condition()) && clock.Elapsed.TotalSeconds < seconds) Game.RunOneFrame(); });
            return met;
        }

        /// <summary>Raises a window event on the running game's form (as the window system would), in this domain.</summary>
        public static void Raise(string handler, EventArgs args)
        {
            System.Windows.Forms.Control form = System.Windows.Forms.Control.FromHandle(LSystemGame.instance.Window.Handle);
            typeof(System.Windows.Forms.Control).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, new object[] { args });
        }

        /// <summary>Presses and releases a key on the game's window, then steps one frame.</summary>
        public void Press(System.Windows.Forms.Keys key)
        {
            Do(() =>
            {
                Raise("OnKeyDown", new System.Windows.Forms.KeyEventArgs(key));
                Raise("OnKeyUp", new System.Windows.Forms.KeyEventArgs(key));
                Game.RunOneFrame();
            });
        }

        /// <summary>Presses or releases a mouse button at the window's centre (then steps one frame).</summary>
        public void Mouse(System.Windows.Forms.MouseButtons button, bool down)
        {
            Do(() =>
            {
                System.Drawing.Size size = System.Windows.Forms.Control.FromHandle(Game.Window.Handle).ClientSize;
                Raise(down ? "OnMouseDown" : "OnMouseUp", new System.Windows.Forms.MouseEventArgs(button, 1, size.Width / 2, size.Height / 2, 0));
                Game.RunOneFrame();
            });
        }

        /// <summary>Clicks the centre of a drawn element of the current screen: press, then release.</summary>
        public void Click(UIObject element)
        {
            Do(() => ClickOn(element));
        }

        /// <summary>Clicks an element of the current screen, in this domain, on the game's thread.</summary>
        public static void ClickOn(UIObject element)
        {
            Vector2 c = element.topLeft + element.scaledSize / 2;
            MouseState up = new MouseState((int)c.X, (int)c.Y, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            MouseState down = new MouseState((int)c.X, (int)c.Y, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            Screen screen = ScreenManager.Instance.currentScreen;
            screen.TestMouse(up, up);
            screen.TestMouse(down, up);
            screen.TestMouse(up, down);
        }

        /// <summary>The first button with this ID in a screen's element tree.</summary>
        public static Button Find(Screen screen, UIID.ID id)
        {
            return Find<Button>(screen, b => b.ID == id);
        }

        /// <summary>The first element of a type that matches, in a screen's element tree.</summary>
        public static T Find<T>(Screen screen, Func<T, bool> match) where T : UIObject
        {
            foreach (UIObject e in screen.elements)
            {
                T found = Find(e, match);
                if (found != null) return found;
            }
            return null;
        }

        static T Find<T>(UIObject e, Func<T, bool> match) where T : UIObject
        {
            if (e is T && match((T)e)) return (T)e;
            if (e.InnerElements != null)
                foreach (UIObject child in e.InnerElements)
                {
                    T found = Find(child, match);
                    if (found != null) return found;
                }
            return null;
        }

        public void Dispose()
        {
            Do(() => Game.Dispose());
            work.CompleteAdding();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
