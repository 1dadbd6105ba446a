/*
 * Positions and orients a 3D camera and builds the view, projection, skybox and star matrices that
 * other code reads from its public fields. Init resets position and angles, picks a starting
 * orientation for the menu, the avatar or neither, and then calls InitializeDisplay.
 * HandleUserInput turns mouse displacement from the screen centre, the roll keys and the scroll
 * wheel into incremental rotation and a target distance. Update eases targetPos and distance
 * toward the avatar or the network centre depending on UI mode, or hands control to an active
 * CameraTransition, then derives the matrices and a velocity. rotationMatrix is the orientation
 * state that input, transitions and Update all share.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using LSystemSpace;
namespace LSystemSpace
{
    public class Camera
    {
        /// <summary>
        /// Current smoothed distance from targetPos to the camera. In the avatar-following branch
        /// of Update it eases toward targetDistance plus a displacement and is capped at
        /// maxDistanceFromCenter * ZOOMED_OUT_MULTIPLIER.
        /// </summary>
        public float distance;

        public Matrix view;
        public Matrix projection;
        /// <summary>
        /// Same field of view as projection but with a fixed 4:3 aspect ratio instead of the
        /// screen's.
        /// </summary>
        public Matrix thumbnailProjection;
        public Matrix starView;
        /// <summary>
        /// Built from the same rotation as view, but its translation is offset scaled down by the
        /// network size, so the skybox shifts only slightly as the camera moves.
        /// </summary>
        public Matrix skyboxView;

        public Vector3 pos;
        private Vector3 up;

        /// <summary>
        /// Pitch and yaw feed rotationMatrix directly only in Init. Afterwards the matrix is
        /// changed by the per-frame deltas, so these fields can differ from the actual orientation.
        /// </summary>
        public float pitch;
        public float yaw;
        public float deltaPitch;
        public float deltaYaw;
        public float deltaRoll;

        /// <summary>
        /// Camera orientation. Update places the camera at targetPos minus this matrix applied to
        /// (0, 0, distance), so its rotated +Z axis points from the camera toward the target.
        /// </summary>
        public Matrix rotationMatrix;

        private float rollVelocity = 0;

        private const float VIEWING_ANGLE = 70.0f;
        private const float ROLL_SPEED = 2.0f;

        public const float MIN_DISTANCE = 7.5f;

        private const float START_ZOOM_LEVEL = .75f;

        private const float MENU_STARTING_PITCH = -.5f;
        private const float MENU_STARTING_YAW = 1.5707964f;

        private static Vector3 MENU_STARTING_POS = new Vector3(-77.1f, -359.8f, 113.7f);

        /// <summary>
        /// Kept in [0, 1] by HandleUserInput. 1 maps to MIN_DISTANCE and 0 to MAX_DISTANCE through
        /// GetTargetDistance.
        /// </summary>
        public float targetZoomLevel;
        public float targetDistance;

        public Vector3 targetPos = Vector3.Zero;

        /// <summary>
        /// Rate passed to interpolateV for following the avatar. It is reset to .99 while viewing
        /// the whole network.
        /// </summary>
        float speed = 0.99f;

        public const float MAX_DISTANCE = 40.0f;

        public const float NEAR = .25f;
        public const float FAR = 80000.0f;

        private const float SCROLLWHEEL_ZOOM_MULTIPLIER = .0005f;

        public const float ZOOMED_OUT_MULTIPLIER = 1.75f;

        private const float MIN_DISTANCE_INTERPOLATION_RATE = .9999f;

        /// <summary>
        /// Per-second movement of the target plus the zoom change along the view direction,
        /// recomputed at the end of each Update.
        /// </summary>
        public Vector3 velocity;

        public CameraTransition transition;

        /// <summary>
        /// The default 75 degree angle applies in the main menu, VIEWING_ANGLE in the level
        /// browser, and the user's FOV setting otherwise. Only those other modes run Update(0)
        /// first to refresh view and skyboxView.
        /// </summary>
        public void InitializeDisplay()
        {
            float aspectRatio = (float)Settings.Instance.SCREEN_WIDTH / (float)Settings.Instance.SCREEN_HEIGHT;
            float viewingAngle = 75;

            if (LSystemGame.instance.uiMode == LSystemGame.UIMode.LevelBrowser)
            {
                viewingAngle = VIEWING_ANGLE;
            }

            if (LSystemGame.instance.uiMode != LSystemGame.UIMode.MainMenu && LSystemGame.instance.uiMode != LSystemGame.UIMode.LevelBrowser)
            {
                viewingAngle = Settings.Instance.FOV;
                Update(0.0f);
            }

            Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(viewingAngle), aspectRatio, NEAR, FAR, out this.projection);
            Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(viewingAngle), 1.3333334f, NEAR, FAR, out this.thumbnailProjection);
        }

        public void Init(bool menu)
        {
            pos = Vector3.Zero;
            pitch = 0.0f;
            yaw = MENU_STARTING_YAW;
            up = Vector3.Up;
            view = Matrix.Identity;
            skyboxView = Matrix.Identity;
            starView = Matrix.CreateRotationX(MathHelper.ToRadians(45));

            if (menu)
            {
                pos = MENU_STARTING_POS;
                pitch = MENU_STARTING_PITCH;
                yaw = MENU_STARTING_YAW;
                rotationMatrix = Matrix.CreateFromYawPitchRoll(yaw, pitch, 0);
            }
            else if (LSystemGame.instance.avatar != null)
            {
                // The camera starts at the zoomed-out distance around the centre of mass, and
                // targetPos begins there rather than at the avatar.
                targetPos = LSystemGame.instance.centerOfMass;
                distance = LSystemGame.instance.maxDistanceFromCenter * ZOOMED_OUT_MULTIPLIER;
                targetZoomLevel = START_ZOOM_LEVEL;

                Vector3 camToAvatar = LSystemGame.instance.centerOfMass - LSystemGame.instance.avatar.Position;
                // Inverting a look-at view matrix gives a world-space orientation aligned with the
                // direction from the centre of mass to the avatar.
                rotationMatrix = Matrix.Invert(Matrix.CreateLookAt(Vector3.Zero, -camToAvatar, Vector3.Up));
            }
            else
            {
                rotationMatrix = Matrix.CreateFromYawPitchRoll(yaw, pitch, 0);
            }

            InitializeDisplay();
        }

        public void Update(float deltaT)
        {
            Vector3 offset = Vector3.UnitX;

            // Previous target and distance, kept so velocity can be derived from this frame's
            // change.
            Vector3 lastCamPos = targetPos;
            float lastCamDistance = distance;

            //camera update
            if (LSystemGame.instance.camera.transition == null)//we are not in a cutscene or a transition
            {
                if ((LSystemGame.instance.uiMode == LSystemGame.UIMode.InGame || LSystemGame.instance.uiMode == LSystemGame.UIMode.BuildMenu) && !LSystemGame.instance.gameOver)
                {
                    if (!LSystemGame.instance.mapMode && LSystemGame.instance.avatar != null)
                    {
                        //we are in the world
                        float minDistanceInterpolationRate = 1.0f - ((this.targetDistance * this.targetDistance) / ((MIN_DISTANCE * MIN_DISTANCE))) * (1.0f - MIN_DISTANCE_INTERPOLATION_RATE);
                        speed = Utility.interpolateF(speed, minDistanceInterpolationRate, 0.99f, deltaT);

                        targetPos = Utility.interpolateV(targetPos, LSystemGame.instance.avatar.Position, speed, deltaT);

                        float displacementFactor = 0.0f;

                        // Builds a provisional view from a camera sitting the scaled
                        // targetDistance behind targetPos. It is used only to measure where the
                        // avatar falls in that camera's space.
                        Matrix avatarTranslation = Matrix.CreateTranslation(-(targetPos - Vector3.Transform(new Vector3(0, 0, this.targetDistance * (VIEWING_ANGLE / Settings.Instance.FOV)), rotationMatrix)));
                        Matrix rotationOnlyDisplacedCamera = avatarTranslation * Matrix.Transpose(rotationMatrix) * Matrix.CreateFromYawPitchRoll(0, MathHelper.ToRadians(180), MathHelper.ToRadians(180));

                        Vector3 avatarVecRelativeToDisplacedCam = Vector3.Transform(LSystemGame.instance.avatar.Position, rotationOnlyDisplacedCamera);

                        // Depth of the avatar in the provisional camera's space, plus the scaled
                        // target distance.
                        float adjustedTargetDistance = avatarVecRelativeToDisplacedCam.Z + this.targetDistance * (VIEWING_ANGLE / Settings.Instance.FOV);

                        // Sideways drift is weighted 1.5 and vertical drift 2. Example: X = 4 and
                        // adjustedTargetDistance = -2 give 6, which exceeds 2, so the result is 6
                        // + 1.5 * -2 = 3.
                        float gMomentum = Math.Abs(avatarVecRelativeToDisplacedCam.X) * 1.5f;
                        if (gMomentum > -adjustedTargetDistance)
                        {
                            gMomentum += 1.5f * adjustedTargetDistance;
                        }
                        else
                        {
                            gMomentum = 0.0f;
                        }

                        float gNormal = Math.Abs(avatarVecRelativeToDisplacedCam.Y) * 2.0f;
                        if (gNormal > -adjustedTargetDistance)
                        {
                            gNormal += 1.5f * adjustedTargetDistance;
                        }
                        else
                        {
                            gNormal = 0.0f;
                        }

                        // The larger of the two terms pushes the camera back when the avatar
                        // drifts off-centre.
                        float gForce = Math.Max(gMomentum, gNormal);
                        displacementFactor += gForce;

                        distance = Utility.interpolateF(distance, Math.Min(this.targetDistance + displacementFactor, LSystemGame.instance.maxDistanceFromCenter * ZOOMED_OUT_MULTIPLIER), 0.99f, deltaT);

                        offset = Vector3.Transform(new Vector3(0, 0, distance), rotationMatrix);
                        // Scaling by VIEWING_ANGLE / FOV moves the camera closer as FOV widens. A
                        // FOV of 70 gives factor 1, and a FOV of 90 gives about 0.78.
                        pos = targetPos - offset * (VIEWING_ANGLE / Settings.Instance.FOV);
                    }
                    else
                    {
                        //we are at the overview level for the network (map mode or not)
                        speed = .99f;

                        // Viewing the whole network: eases toward the centre of mass at the fully
                        // zoomed-out distance.
                        targetPos = Utility.interpolateV(targetPos, LSystemGame.instance.centerOfMass, 0.9f, deltaT);
                        distance = Utility.interpolateF(distance, LSystemGame.instance.maxDistanceFromCenter * ZOOMED_OUT_MULTIPLIER, 0.9f, deltaT);

                        offset = Vector3.Transform(new Vector3(0, 0, distance), rotationMatrix);
                        pos = targetPos - offset * (VIEWING_ANGLE / Settings.Instance.FOV);
                    }
                }
                else if (LSystemGame.instance.uiMode == LSystemGame.UIMode.PauseMenu || (LSystemGame.instance.gameOver && LSystemGame.instance.uiMode != LSystemGame.UIMode.LevelBrowser))
                {
                    //we have the menu over the screen
                    offset = Vector3.Transform(new Vector3(0, 0, distance * (VIEWING_ANGLE / Settings.Instance.FOV)), rotationMatrix);
                    // With a menu over the screen, the camera holds its target and distance, but
                    // the position is still recomputed from rotationMatrix.
                    pos = targetPos - offset;
                }
                else if (LSystemGame.instance.uiMode == LSystemGame.UIMode.LevelBrowser)
                {
                    //we are in the level browser, do a special thing
                    Matrix camRot = Matrix.CreateFromYawPitchRoll(LevelBrowser.Instance.levelPreview.rotationAngle, 0, 0);
                    // Orbits the preview system at 1.875 times its maximum distance from centre,
                    // with yaw taken from the preview's rotationAngle.
                    offset = Vector3.Transform(new Vector3(0, 0, LevelBrowser.Instance.levelPreview.lsystem.getMaxDistanceFromCenter() * 1.875f), camRot);

                    Vector3 camPos = LevelBrowser.Instance.levelPreview.lsystem.getCenterOfMass() - offset;
                    // A small extra yaw and pitch is applied after the position is fixed, so the
                    // preview is not exactly centred.
                    camRot = Matrix.CreateFromYawPitchRoll(0.09f, -0.03f, 0.0f) * camRot;

                    view = Matrix.CreateTranslation(-camPos) * Matrix.Transpose(camRot) * Matrix.CreateFromYawPitchRoll(0, MathHelper.ToRadians(180), MathHelper.ToRadians(180));
                    skyboxView = Matrix.CreateTranslation(offset / LevelBrowser.Instance.levelPreview.lsystem.getMaxDistanceFromCenter() * .08f) * Matrix.Transpose(camRot) * Matrix.CreateFromYawPitchRoll(0, MathHelper.ToRadians(180), MathHelper.ToRadians(180));
                }
                else
                {
                    // Any other mode: offset is only a unit direction, used for skybox translation
                    // and velocity.
                    offset = Vector3.Transform(new Vector3(0, 0, 1.0f), rotationMatrix);
                }
            }
            else
            {
                //we are in the transition and hence we are in a cutscene, do special things!
                transition.Update(deltaT);

                //update skybox and velocity
                if (transition != null)
                {//transition may have been set to null at end of function
                    // During a transition the offset comes from the transition's deltaPos, and its
                    // yaw is accumulated into rotationMatrix.
                    offset = transition.deltaPos;
                    rotationMatrix = Matrix.CreateFromYawPitchRoll(transition.deltaYaw, 0, 0) * rotationMatrix;
                }
            }

            if (LSystemGame.instance.uiMode != LSystemGame.UIMode.LevelBrowser)
            {
                // The translation is inverted, then the rotation is inverted by transposing it (it
                // is orthonormal), then a 180 degree pitch and roll flip gives the final view.
                view = Matrix.CreateTranslation(-pos) * Matrix.Transpose(rotationMatrix) * Matrix.CreateFromYawPitchRoll(0, MathHelper.ToRadians(180), MathHelper.ToRadians(180));
                skyboxView = Matrix.CreateTranslation(offset / LSystemGame.instance.maxDistanceFromCenter * .075f) * Matrix.Transpose(rotationMatrix) * Matrix.CreateFromYawPitchRoll(0, MathHelper.ToRadians(180), MathHelper.ToRadians(180));

                //set cam percentage
                if (LSystemGame.instance.uiMode == LSystemGame.UIMode.InGame || LSystemGame.instance.uiMode == LSystemGame.UIMode.BuildMenu || LSystemGame.instance.uiMode == LSystemGame.UIMode.Cutscene)
                {
                    // 0 at targetDistance, 1 at the zoomed-out distance. Example: targetDistance
                    // 10 and maxDistanceFromCenter 20 give a limit of 35, so an offset length of
                    // 22.5 yields 12.5 / 25 = 0.5.
                    LSystemGame.instance.mapPercentage = ((offset.Length() - this.targetDistance) / ((LSystemGame.instance.maxDistanceFromCenter * ZOOMED_OUT_MULTIPLIER) - this.targetDistance));
                }
            }


            // Velocity is the target's movement plus the distance change projected along the
            // normalised offset direction.
            this.velocity = (targetPos - lastCamPos) / deltaT;

            Vector3 zoomVelocity = offset;
            zoomVelocity.Normalize();
            this.velocity += zoomVelocity * (lastCamDistance - distance) / deltaT;

            // The stars turn slowly about Y, by an amount proportional to deltaT.
            starView = Matrix.CreateRotationY(deltaT * -.005f) * starView;
        }
        public void HandleUserInput(KeyboardState keyboardState, KeyboardState lastKeyboardState, MouseState mouseState, MouseState lastMouseState, bool chatting, bool mouseLook)
        {
            // The mouse is measured from the back-buffer centre, so each call reads its
            // displacement from the middle of the screen.
            int deltaXAxis = mouseState.X - LSystemGame.instance.GraphicsDevice.PresentationParameters.BackBufferWidth / 2;
            int deltaYAxis = mouseState.Y - LSystemGame.instance.GraphicsDevice.PresentationParameters.BackBufferHeight / 2;

            this.deltaYaw = (-deltaXAxis * Settings.Instance.MOUSE_SENSITIVITY) / 360.0f;
            this.deltaPitch = (deltaYAxis * Settings.Instance.MOUSE_SENSITIVITY) / 360.0f;

            // C#'s % keeps the sign, so yaw stays within (-2π, 2π) rather than [0, 2π).
            this.yaw = (float)((yaw + deltaYaw) % (2 * Math.PI));
            this.pitch = (float)Math.Min(1.5324842212633139, Math.Max(-1.5324842212633139, pitch + deltaPitch));

            // Without mouse look the deltas are cleared before they reach rotationMatrix, although
            // yaw and pitch above have already changed.
            if (!mouseLook)
            {
                deltaPitch = 0.0f;
                deltaYaw = 0.0f;
            }

            // Roll keys are ignored while chatting. With no roll key held, roll velocity eases
            // back toward 0.
            if (keyboardState.IsKeyDown(Settings.Instance.ROLL_LEFT_KEY) && !chatting)
            {
                rollVelocity = Utility.interpolateF(rollVelocity, -ROLL_SPEED, 0.99f, LSystemGame.instance.deltaT);
            }
            else if (keyboardState.IsKeyDown(Settings.Instance.ROLL_RIGHT_KEY) && !chatting)
            {
                rollVelocity = Utility.interpolateF(rollVelocity, ROLL_SPEED, 0.99f, LSystemGame.instance.deltaT);
            }
            else
            {
                rollVelocity = Utility.interpolateF(rollVelocity, 0, 0.99f, LSystemGame.instance.deltaT);
            }

            deltaRoll = rollVelocity * LSystemGame.instance.deltaT;

            // Pre-multiplying applies this frame's rotation in the camera's local frame.
            rotationMatrix = Matrix.CreateFromYawPitchRoll(deltaYaw, deltaPitch, deltaRoll) * rotationMatrix;

            int deltaScrollWheelValue = lastMouseState.ScrollWheelValue - mouseState.ScrollWheelValue;

            // Example: a +120 wheel change gives delta -120 and raises the zoom level by 0.06,
            // bringing the camera closer.
            targetZoomLevel = Math.Max(0.0f, Math.Min(1, targetZoomLevel - deltaScrollWheelValue * SCROLLWHEEL_ZOOM_MULTIPLIER));

            targetDistance = GetTargetDistance();
        }

        public float GetTargetDistance()
        {
            // The square root gives finer control near full zoom. Level 0.75 gives 0.866, so the
            // distance is 0.866 * 7.5 + 0.134 * 40 ≈ 11.85.
            float percentage = (float)Math.Pow(targetZoomLevel, .5);
            return percentage * MIN_DISTANCE + (1 - percentage) * MAX_DISTANCE;
        }
    }
}
