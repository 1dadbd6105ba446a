/*
 * Animates the camera for one timed segment and can chain further segments through next. Each
 * Update adds the slowed or paused deltaT to t and eases the clamped progress through a chosen
 * Curve. It then blends the time multiplier, spin, camera target, distance and position between
 * the values captured on the first Update and the end values. When t reaches transitionTime, the
 * camera's transition is handed to next with the leftover time. With no next, the game returns to
 * InGame with the HUD. The zoomToMap branch frames the level's center of mass at the fully
 * zoomed-out distance instead of following a target.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
	public class CameraTransition
	{
		// please make these all >= 0 pretty please
		public float timeMultiplier = 1f; // not used as a start/end; simply defined within the update.
		private Vector3 targetPos;
	    public float cameraSpin, startCameraSpin, endCameraSpin;
	    public bool zoomToMap;
		public float transitionTime;
		public float startTimeMultiplier, endTimeMultiplier;

		/// <summary>
		/// Elapsed time of this segment, summed from the deltaT passed to Update.
		/// </summary>
		private float t = 0f;

		public enum Curve
		{
			Standard,
			EaseInOut,
			SuperEaseInOut,
			EaseSuperOut,
			SuperEaseInSuperOut
		}

		public Vector3 deltaPos;

		// need this also for reasons related to camera translation during a slow mo
		public bool fadeInUI;
		private StrongEntity destroyEntity;
		/// <summary>
		/// Running state for the Standard curve only. Unlike the other curves, it is not derived
		/// from t.
		/// </summary>
		private float curvedFraction = 0f;
        public float deltaYaw;
        private Curve curve, timeCurve;
	    public bool showMouse; // if not hardcoded, it will jump around a bit when it changes over
	    public bool nothingShouldDie; // also hardcoded
	    public bool allowLowPass;

		Vector3 targetStartPos;
		float startCameraDistance;
		public float endCameraDistance;

		/// <summary>
		/// The start values are captured on the first Update, not in the constructor, so a chained
		/// transition starts from wherever the previous one left the camera.
		/// </summary>
		private bool firstUpdate = true;

	    public CameraTransition next;

	    Entity targetEntity;

		public CameraTransition(Vector3 targetPos, Entity targetEntity, float endCameraDistance, float startCameraSpin, float endCameraSpin, bool zoomToMap, float transitionTime, float startTimeMultiplier, float endTimeMultiplier, Curve curve, Curve timeCurve, bool fadeInUI = false, StrongEntity destroyEntity = null, bool showMouse = false, bool nothingShouldDie = false, CameraTransition next = null)
		{
			this.targetPos = targetPos;
		    this.startCameraSpin = startCameraSpin;
		    this.endCameraSpin = endCameraSpin;
            cameraSpin = startCameraSpin;
	        this.zoomToMap = zoomToMap;
			this.transitionTime = transitionTime;
			this.startTimeMultiplier = startTimeMultiplier;
			this.endTimeMultiplier = endTimeMultiplier;
			this.curve = curve;
			this.timeCurve = timeCurve;
			this.fadeInUI = fadeInUI;
			this.destroyEntity = destroyEntity;
		    this.next = next;
            timeMultiplier = startTimeMultiplier;
		    this.showMouse = showMouse;
		    this.nothingShouldDie = nothingShouldDie;
		    this.targetEntity = targetEntity;
		    this.endCameraDistance = endCameraDistance;
		}

	    public void Update(float deltaT)
	    {
            // deltaT is in modified (slow mo, pause etc) time
	        t += deltaT;
            
	        // Progress clamped to 1. For example, a transitionTime of 2 and a t of 0.5 give 0.25.
	        float bigFraction = Math.Min(1f, t / transitionTime);

	        if (targetEntity != null)
	            targetPos = targetEntity.Position;

	        // A transitionTime of 0 never passes this check, so such a transition keeps running
	        // until something else replaces it.
	        if (transitionTime > 0f && t >= transitionTime)
            {
                // next becomes the camera's transition before it is updated, so it can hand over
                // in turn. The leftover time is passed on; for example, a transitionTime of 2 and
                // a t of 2.3 give next.Update(0.3).
                LSystemGame.instance.camera.transition = next;
                if (next != null)
                {
                    next.Update(t - transitionTime);
                }
                else
                {
                    LSystemGame.instance.camera.transition = null;
                    if(LSystemGame.instance.level != null)
                        LSystemGame.instance.level.Update(0f);
                    // The UI returns to InGame only if no transition has been set on the camera
                    // again after the level update.
                    if (LSystemGame.instance.camera.transition == null)
                    {
                        LSystemGame.instance.uiMode = LSystemGame.UIMode.InGame;
                        ScreenManager.Instance.SetScreen(ScreenManager.Instance.HUD);
                    }
                }
                // Re-arms the first-update capture in case this object runs again.
                firstUpdate = true;
                return;
            }

            // Recenters the mouse every frame unless showMouse or fadeInUI is set, and only while
            // the game window is active.
            if (showMouse == false && fadeInUI == false && LSystemGame.instance.IsActive)
		        Mouse.SetPosition(LSystemGame.instance.GraphicsDevice.PresentationParameters.BackBufferWidth / 2,
		                          LSystemGame.instance.GraphicsDevice.PresentationParameters.BackBufferHeight / 2);

            if (firstUpdate)
			{
				firstUpdate = false;

			    if (destroyEntity != null)
			        destroyEntity.destroy();

				if (fadeInUI == true)
				{
                    // After the last campaign level is won, the NagScreen is shown; otherwise the
                    // GameOverScreen is shown. Either starts at opacity 0 and fades in with
                    // fraction further down.
                    if (LSystemGame.instance.level.number == Level.CampaignLevels.Count && LSystemGame.instance.victory)
                        ScreenManager.Instance.SetScreen(ScreenManager.Instance.NagScreen);
					else
                        ScreenManager.Instance.SetScreen(ScreenManager.Instance.GameOverScreen);
                    ScreenManager.Instance.currentScreen.opacity = 0f;

				}
				targetStartPos = LSystemGame.instance.camera.targetPos;
			    startCameraDistance = LSystemGame.instance.camera.distance;
			    if (LSystemGame.instance.avatar != null)
			    {
			        // Sets the avatar's forward/backward and left/right states to Stopping when
			        // the transition starts.
			        LSystemGame.instance.avatar.currentFBState = Avatar.ForwardBackwardState.Stopping;
			        LSystemGame.instance.avatar.currentLRState = Avatar.LeftRightState.Stopping;
			    }
			}

            // whichFraction is generally inverted compared to it's counterpart fraction
            float fraction = getCurve(curve, bigFraction, deltaT);
            // If both curves are the same, the value is reused, so getCurve runs only once per
            // frame for the Standard curve's stateful value.
            float timeFraction = timeCurve == curve ? fraction : getCurve(timeCurve, bigFraction, deltaT);

			// just set these every frame
		    timeMultiplier = endTimeMultiplier * timeFraction + startTimeMultiplier * (1f - timeFraction);
		    cameraSpin = endCameraSpin * fraction + startCameraSpin * (1f - fraction);
						
			if (fadeInUI == true)
				ScreenManager.Instance.currentScreen.opacity = fraction;

            if (!zoomToMap)
            {
                LSystemGame.instance.camera.targetPos = targetPos * (fraction) + targetStartPos * (1f - fraction);

                // The 70/FOV factor scales the distance with the field of view: 1 at an FOV of 70,
                // and 2 at an FOV of 35. This translation places the camera endCameraDistance
                // behind the current target.
                Vector3 cameraTranslation = -(LSystemGame.instance.camera.targetPos - Vector3.Transform(new Vector3(0f, 0f, endCameraDistance * (70f / Settings.Instance.FOV)), LSystemGame.instance.camera.rotationMatrix));
                Matrix cameraTranslationMatrix = Matrix.CreateTranslation(cameraTranslation);

                // if the target is behind us we might have to extend the zoom out amount
                Matrix postInverseCameraRotation = Matrix.Transpose(LSystemGame.instance.camera.rotationMatrix) * Matrix.CreateFromYawPitchRoll(0, MathHelper.Pi, MathHelper.Pi);
                Matrix translatedRotationMatrix = cameraTranslationMatrix * postInverseCameraRotation;
                Vector3 worldPos = Vector3.Transform(targetPos, translatedRotationMatrix);

                // Depth of the target in that frame, offset by the scaled end distance.
                float maxFromTargetPos = worldPos.Z + endCameraDistance * (70f / Settings.Instance.FOV);

                // if we're 90 degrees to the target, add us to maxFromCenter, but ramp it up over 90 degrees. It should ramp down after 1.5 though due to some weirdness with this algorithm
                float maxDistanceOnX = Math.Abs(worldPos.X) * 1.5f;
                if (maxDistanceOnX > -maxFromTargetPos)
                    maxDistanceOnX += maxFromTargetPos;
                else
                    maxDistanceOnX = 0;

                float maxDistanceOnY = Math.Abs(worldPos.Y) * 2f;
                if (maxDistanceOnY > -maxFromTargetPos)
                    maxDistanceOnY += maxFromTargetPos;
                else
                    maxDistanceOnY = 0;


                // The larger of the horizontal and vertical extensions decides how far the zoom
                // goes.
                float amountToExtendFor = Math.Max(maxDistanceOnX, maxDistanceOnY);

                // Blends from the captured start distance toward endCameraDistance plus the
                // extension. The end distance is capped at maxDistanceFromCenter *
                // ZOOMED_OUT_MULTIPLIER.
                LSystemGame.instance.camera.distance = startCameraDistance * (1f - fraction) + Math.Min(endCameraDistance + amountToExtendFor, LSystemGame.instance.maxDistanceFromCenter * Camera.ZOOMED_OUT_MULTIPLIER) * fraction;

                // targetDistance is kept equal to distance while the transition drives the camera.
                LSystemGame.instance.camera.targetDistance = LSystemGame.instance.camera.distance;
                deltaPos = Vector3.Transform(new Vector3(0f, 0f, LSystemGame.instance.camera.distance), LSystemGame.instance.camera.rotationMatrix);
                // The camera sits back from its target along the rotated view axis, scaled by the
                // same 70/FOV factor.
                LSystemGame.instance.camera.pos = LSystemGame.instance.camera.targetPos - (deltaPos) * (70f / Settings.Instance.FOV);
            }
            else
            {
                // Map mode blends toward the level's center of mass and the full zoomed-out
                // distance, with no target extension.
                LSystemGame.instance.camera.targetPos = LSystemGame.instance.centerOfMass * (fraction) + targetStartPos * (1f - fraction);
                LSystemGame.instance.camera.distance = LSystemGame.instance.maxDistanceFromCenter * Camera.ZOOMED_OUT_MULTIPLIER * fraction + startCameraDistance * (1f - fraction);
                LSystemGame.instance.camera.targetDistance = LSystemGame.instance.camera.distance;
                deltaPos = Vector3.Transform(new Vector3(0f, 0f, LSystemGame.instance.camera.distance), LSystemGame.instance.camera.rotationMatrix);
                LSystemGame.instance.camera.pos = LSystemGame.instance.camera.targetPos - (deltaPos) * (70f / Settings.Instance.FOV);                
            }

		    // Spin per second times frame time gives this frame's yaw step.
		    deltaYaw = cameraSpin * deltaT;
		}

		/// <summary>
		/// Maps progress in [0, 1] to an eased value in [0, 1]. EaseInOut gives 0.5 at 0.5.
		/// SuperEaseInOut cubes first, so 0.5 gives about 0.04. EaseSuperOut takes the cube root,
		/// so 0.5 gives about 0.9.
		/// </summary>
		private float getCurve(Curve whichCurve, float fraction, float deltaT)
		{
			if (whichCurve == Curve.Standard)
			{
				// Standard ignores fraction and eases the stored curvedFraction toward 1 using
				// deltaT, so its progress follows the frames run rather than t.
				curvedFraction = Utility.interpolateF(curvedFraction, 1f, 0.9999f, deltaT);
				return curvedFraction;
			}
			if (whichCurve == Curve.EaseInOut)
				return ((float)Math.Sin((fraction) * Math.PI - Math.PI / 2) + 1) / 2;
			if (whichCurve == Curve.SuperEaseInOut)
				return ((float)Math.Sin((Math.Pow(fraction, 3.0)) * Math.PI - Math.PI / 2) + 1) / 2;
			if (whichCurve == Curve.EaseSuperOut)
				return ((float)Math.Sin((Math.Pow(fraction, 1.0 / 3.0)) * Math.PI - Math.PI / 2) + 1) / 2;
			if (whichCurve == Curve.SuperEaseInSuperOut)
			{
				// Squares each half around the midpoint; both branches give 0.5 at 0.5, and 0.25
				// maps to about 0.04.
				if (fraction < 0.5f)
					return ((float)Math.Sin((Math.Pow(fraction * 2f, 2.0)) * Math.PI / 2.0 - Math.PI / 2.0) + 1) / 2f;
				else
					return 1f - ((float)Math.Sin((Math.Pow((1f - fraction) * 2f, 2.0)) * Math.PI / 2.0 - Math.PI / 2.0) + 1) / 2f;
			}
			// Returned only for a value outside the Curve cases above.
			return 0f;
		}
	}
}
