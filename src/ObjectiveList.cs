/*
 * A structural UI element anchored top-left at (0, 136), with zero size and empty text, shared
 * through the static instance field.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public class ObjectiveList : UIObject
    {
        private const int ENTRY_HEIGHT = 40;

        public static ObjectiveList instance;
        
        public ObjectiveList()
            :base(new Vector2(0, 136), Vector2.Zero, HAlign.Left, VAlign.Top, false, ContentType.Structural, "")
        {
        }
    }
}
