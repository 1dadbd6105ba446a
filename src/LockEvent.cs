using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

#if CONTENT
#else

namespace LSystemSpace
{
    public class LockEvent : GameEvent
    {
        private bool[] lockedItems;

        public LockEvent(bool[] lockedItems)
        {
            this.lockedItems = lockedItems;
        }

        public override void Init()
        {
            base.Init();

            RadialMenu.Instance.locked = lockedItems;
            Complete();
        }
    }
}
#endif
