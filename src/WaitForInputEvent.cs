/*
 * A GameEvent that completes once the player acts. ZoomOut completes while the game is in map
 * mode. Move completes when either avatar movement axis is in any state other than Stopping.
 * Because the state is checked every frame, a condition that is already true completes the event
 * at once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    class WaitForInputEvent : GameEvent
    {
        public enum Input { Move, ZoomOut }

        private Input input;
        
        public WaitForInputEvent(Input input)
        {
            this.input = input;
        }

        public override void Update(float deltaT)
        {
            if (input == Input.ZoomOut)
            {
                if (LSystemGame.instance.mapMode)
                {
                    Complete();
                }
            }
            else if (input == Input.Move)
            {
                if (LSystemGame.instance.avatar.currentFBState != Avatar.ForwardBackwardState.Stopping || LSystemGame.instance.avatar.currentLRState != Avatar.LeftRightState.Stopping)
                {
                    Complete();
                }
            }
            base.Update(deltaT);
        }
    }
}
