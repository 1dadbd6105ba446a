// Stand-in for XNA Game Studio 3.1 (not the real framework): only the members the game calls.
using System;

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
        public bool IsKeyDown(Keys k) => false;
        public bool IsKeyUp(Keys k) => false;
        public Keys[] GetPressedKeys() => null;
        public override bool Equals(object o) => true;
        public override int GetHashCode() => 0;
    }

    public static class Keyboard
    {
        public static KeyboardState GetState() => default;
    }

    public struct MouseState
    {
        public int X => 0;
        public int Y => 0;
        public int ScrollWheelValue => 0;
        public ButtonState LeftButton => 0;
        public ButtonState RightButton => 0;

        public override bool Equals(object o) => true;
        public override int GetHashCode() => 0;
    }

    public static class Mouse
    {
        public static MouseState GetState() => default;
        public static void SetPosition(int x, int y)
        {
        }
    }

    public struct GamePadButtons
    {
        public ButtonState Back => 0;
    }

    public struct GamePadState
    {
        public GamePadButtons Buttons => default;
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex p) => default;
    }
}
