/*
 * Hands a camera transition to the shared game camera and switches the UI to cutscene mode in
 * Init. Update then polls each frame until the camera clears its transition to null, completes the
 * event and returns the UI to in-game mode.
 */
using Microsoft.Xna.Framework;

namespace LSystemSpace
{
    public class CameraTransitionEvent : GameEvent
    {

        private CameraTransition transition;

        public CameraTransitionEvent(CameraTransition transition)
        {
            this.transition = transition;
        }

        public override void Init()
        {
            base.Init();
            LSystemGame.instance.camera.transition = transition;
            LSystemGame.instance.uiMode = LSystemGame.UIMode.Cutscene;
        }

        public override void Update(float deltaT)
        {
            base.Update(deltaT);
            if (LSystemGame.instance.camera.transition == null)
            {
                Complete();
                LSystemGame.instance.uiMode = LSystemGame.UIMode.InGame;
            }
        }
    }
}
