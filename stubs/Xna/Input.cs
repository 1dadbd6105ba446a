// Stand-in for XNA Game Studio 3.1 (not the real framework): only the members the game calls.
// Not a rebuilt input device: keyboard and mouse states come from the game form's WinForms events.
using System;
using System.Collections.Generic;
using WinForms = System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState
    {
        Released,
        Pressed
    }

    public enum Keys
    {
        None = 0,
        Back = 8,
        Tab = 9,
        Enter = 13,
        Pause = 19,
        CapsLock = 20,
        Escape = 27,
        Space = 32,
        PageUp = 33,
        PageDown,
        End,
        Home,
        Left,
        Up,
        Right,
        Down,
        Select,
        Print,
        Execute,
        PrintScreen,
        Insert,
        Delete,
        Help,
        D0 = 48,
        D1,
        D2,
        D3,
        D4,
        D5,
        D6,
        D7,
        D8,
        D9,
        A = 65,
        B,
        C,
        D,
        E,
        F,
        G,
        H,
        I,
        J,
        K,
        L,
        M,
        N,
        O,
        P,
        Q,
        R,
        S,
        T,
        U,
        V,
        W,
        X,
        Y,
        Z,
        LeftWindows,
        RightWindows,
        Apps,
        Sleep = 95,
        NumPad0 = 96,
        NumPad1,
        NumPad2,
        NumPad3,
        NumPad4,
        NumPad5,
        NumPad6,
        NumPad7,
        NumPad8,
        NumPad9,
        Multiply,
        Add,
        Separator,
        Subtract,
        Decimal,
        Divide,
        F1 = 112,
        F2,
        F3,
        F4,
        F5,
        F6,
        F7,
        F8,
        F9,
        F10,
        F11,
        F12,
        F13,
        F14,
        F15,
        F16,
        F17,
        F18,
        F19,
        F20,
        F21,
        F22,
        F23,
        F24,
        NumLock = 144,
        Scroll = 145,
        LeftShift = 160,
        RightShift,
        LeftControl,
        RightControl,
        LeftAlt,
        RightAlt,
        OemSemicolon = 186,
        OemPlus,
        OemComma,
        OemMinus,
        OemPeriod,
        OemQuestion,
        OemTilde,
        OemOpenBrackets = 219,
        OemPipe,
        OemCloseBrackets,
        OemQuotes,
        Oem8,
        OemBackslash = 226
    }

    public struct KeyboardState
    {
        readonly Keys[] pressed;

        public KeyboardState(params Keys[] keys)
        {
            List<Keys> distinct = new List<Keys>();
            foreach (Keys k in keys ?? new Keys[0])
            {
                if (k != Keys.None && !distinct.Contains(k))
                {
                    distinct.Add(k);
                }
            }
            distinct.Sort();
            pressed = distinct.ToArray();
        }

        public bool IsKeyDown(Keys k) => pressed != null && Array.IndexOf(pressed, k) >= 0;
        public bool IsKeyUp(Keys k) => !IsKeyDown(k);
        public Keys[] GetPressedKeys() => pressed == null ? new Keys[0] : (Keys[])pressed.Clone();

        public override bool Equals(object o)
        {
            if (!(o is KeyboardState other))
            {
                return false;
            }
            Keys[] a = GetPressedKeys(), b = other.GetPressedKeys();
            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash = 0;
            foreach (Keys k in GetPressedKeys())
            {
                hash = hash * 31 + (int)k;
            }
            return hash;
        }
    }

    /// <summary>Keys held on the game form. A key pressed and released between two GetState calls
    /// still shows as down once, so a quick tap is not lost.</summary>
    public static class Keyboard
    {
        static readonly HashSet<Keys> down = new HashSet<Keys>();
        static readonly HashSet<Keys> tapped = new HashSet<Keys>();
        static readonly object sync = new object();

        public static KeyboardState GetState()
        {
            lock (sync)
            {
                List<Keys> keys = new List<Keys>(down);
                keys.AddRange(tapped);
                tapped.Clear();
                return new KeyboardState(keys.ToArray());
            }
        }

        internal static void Attach(WinForms.Control window)
        {
            window.KeyDown += (s, e) =>
            {
                Keys k = FromWinForms(e.KeyCode);
                lock (sync)
                {
                    if (k != Keys.None && down.Add(k))
                    {
                        tapped.Add(k);
                    }
                }
            };
            window.KeyUp += (s, e) =>
            {
                lock (sync)
                {
                    down.Remove(FromWinForms(e.KeyCode));
                }
            };
            // Key releases are not seen while the window has lost focus.
            window.LostFocus += (s, e) =>
            {
                lock (sync)
                {
                    down.Clear();
                }
            };
        }

        // XNA numbers its keys by the Windows virtual-key codes, as WinForms does; WinForms reports
        // the generic Shift/Control/Alt codes where XNA only has the left and right ones.
        internal static Keys FromWinForms(WinForms.Keys code)
        {
            switch (code)
            {
                case WinForms.Keys.ShiftKey:
                    return Keys.LeftShift;
                case WinForms.Keys.ControlKey:
                    return Keys.LeftControl;
                case WinForms.Keys.Menu:
                    return Keys.LeftAlt;
            }
            return Enum.IsDefined(typeof(Keys), (int)code) ? (Keys)(int)code : Keys.None;
        }
    }

    public struct MouseState
    {
        readonly int x, y, scrollWheel;
        readonly ButtonState leftButton, rightButton;

        // XNA 3.1's constructor; the middle and extra buttons are not read by the game.
        public MouseState(int x, int y, int scrollWheel, ButtonState leftButton, ButtonState middleButton, ButtonState rightButton, ButtonState xButton1, ButtonState xButton2)
        {
            this.x = x;
            this.y = y;
            this.scrollWheel = scrollWheel;
            this.leftButton = leftButton;
            this.rightButton = rightButton;
        }

        public int X => x;
        public int Y => y;
        public int ScrollWheelValue => scrollWheel;
        public ButtonState LeftButton => leftButton;
        public ButtonState RightButton => rightButton;

        public override bool Equals(object o) => o is MouseState m && m.x == x && m.y == y && m.scrollWheel == scrollWheel
            && m.leftButton == leftButton && m.rightButton == rightButton;
        public override int GetHashCode() => ((x * 31 + y) * 31 + scrollWheel) * 4 + (int)leftButton * 2 + (int)rightButton;
    }

    /// <summary>The pointer in the game form's client coordinates, its buttons (a click between two
    /// GetState calls still shows as pressed once) and the summed wheel movement.</summary>
    public static class Mouse
    {
        static WinForms.Control window;
        static int x, y, wheel;
        static bool left, right, leftTapped, rightTapped;
        static readonly object sync = new object();

        public static MouseState GetState()
        {
            lock (sync)
            {
                if (window != null && !window.IsDisposed && window.IsHandleCreated)
                {
                    System.Drawing.Point p = window.PointToClient(WinForms.Cursor.Position);
                    x = p.X;
                    y = p.Y;
                }
                MouseState state = new MouseState(x, y, wheel, left || leftTapped ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released,
                    right || rightTapped ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released, ButtonState.Released);
                leftTapped = rightTapped = false;
                return state;
            }
        }

        public static void SetPosition(int x, int y)
        {
            lock (sync)
            {
                Mouse.x = x;
                Mouse.y = y;
                if (window != null && !window.IsDisposed && window.IsHandleCreated)
                {
                    WinForms.Cursor.Position = window.PointToScreen(new System.Drawing.Point(x, y));
                }
            }
        }

        internal static void Attach(WinForms.Control control)
        {
            window = control;
            control.MouseDown += (s, e) =>
            {
                lock (sync)
                {
                    if (e.Button == WinForms.MouseButtons.Left)
                    {
                        left = leftTapped = true;
                    }
                    else if (e.Button == WinForms.MouseButtons.Right)
                    {
                        right = rightTapped = true;
                    }
                }
            };
            control.MouseUp += (s, e) =>
            {
                lock (sync)
                {
                    if (e.Button == WinForms.MouseButtons.Left)
                    {
                        left = false;
                    }
                    else if (e.Button == WinForms.MouseButtons.Right)
                    {
                        right = false;
                    }
                }
            };
            control.MouseWheel += (s, e) =>
            {
                lock (sync)
                {
                    wheel += e.Delta;
                }
            };
            control.LostFocus += (s, e) =>
            {
                lock (sync)
                {
                    left = right = false;
                }
            };
        }
    }

    public struct GamePadButtons
    {
        public ButtonState Back => ButtonState.Released;
    }

    /// <summary>No game pad is connected: nothing is ever pressed.</summary>
    public struct GamePadState
    {
        public GamePadButtons Buttons => new GamePadButtons();
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex p) => new GamePadState();
    }
}
