/*
 * Cutscene event: Init switches the UI into cutscene mode and builds a linked chain of camera
 * transitions, one move and one hold per location, optionally ending with a return to the avatar.
 * It then hands the head of the chain to the camera. Update completes the event once the camera's
 * transition is null.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace LSystemSpace
{
    public class ShowLocationsEvent : GameEvent
    {
        public const float TRANSITION_TIME = 3.0f;
        public const float WAIT_TIME = 1.5f;
        List<Vector3> locations;
        bool levelStart, returnToPlayer;
        float timeToShowFor, transitionTime;

        public ShowLocationsEvent(List<Vector3> locations, float timeToShowFor, float transitionTime, bool levelStart, bool returnToPlayer)
        {
            this.locations = locations;
            this.returnToPlayer = returnToPlayer;
            this.levelStart = levelStart;
            this.timeToShowFor = timeToShowFor;
            this.transitionTime = transitionTime;
        }

        public override void Init()
        {
            base.Init();
            LSystemGame.instance.uiMode = LSystemGame.UIMode.Cutscene;

            CameraTransition startTransition = null;
            CameraTransition lastWait = null;

            foreach (Vector3 v in locations)
            {
                // The first move passes 0 in the fifth argument, where every later move passes
                // 0.5.
                CameraTransition transition = new CameraTransition(v, null, 40f, startTransition == null ? 0 : 0.5f, 0.5f, false, transitionTime, 1f, 1f, CameraTransition.Curve.SuperEaseInSuperOut, CameraTransition.Curve.Standard, false, null, false, false, null);
                CameraTransition wait = new CameraTransition(v, null, 40f, 0.5f, 0.5f, false, timeToShowFor, 1f, 1f, CameraTransition.Curve.Standard, CameraTransition.Curve.Standard, false, null, false, false, null);
                // Each move links to its own hold, and the previous hold links to this move, which
                // gives move1 → wait1 → move2 → wait2 and so on.
                transition.next = wait;
                if (startTransition == null)
                {
                    startTransition = transition;
                    if (levelStart)
                    {
                        startTransition.startCameraSpin = 0.075f;
                    }
                    else
                    {
                        // The low-pass flag is set only on the first move, and only when the event
                        // is not at a level start.
                        transition.allowLowPass = true;
                    }
                }
                else if (lastWait != null)
                {
                    lastWait.next = transition;
                }
                lastWait = wait;
            }

            // With an empty location list no return is added and the camera's transition is set to
            // null, so the first Update completes the event.
            if (lastWait != null && returnToPlayer)
            {
                // Returns to follow the avatar at the camera's current target distance.
                lastWait.next = new CameraTransition(Vector3.Zero, LSystemGame.instance.avatar, LSystemGame.instance.camera.GetTargetDistance(), 0.5f, 0f, false, transitionTime, 1f, 1f, CameraTransition.Curve.SuperEaseInSuperOut, CameraTransition.Curve.Standard, false, null, false, false, null);
            }
            if (startTransition != null && levelStart)
            {
                startTransition.startCameraSpin = 0.075f;
            }

            LSystemGame.instance.camera.transition = startTransition;
        }

        public override void Update(float deltaT)
        {
            if (LSystemGame.instance.camera.transition == null)
            {
                Complete();
            }
            base.Update(deltaT);
        }
    }
}
