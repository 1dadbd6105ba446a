using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    /// <summary>
    /// The player's ship. The mouse and the roll keys turn the camera (Camera.HandleUserInput);
    /// the ship flies in the camera's frame, forward and back along the view and left and right
    /// across it, easing toward cruise speed while a key is held and back to rest when none is.
    /// It always uses float physics, even in multiplayer (DynamicEntity).
    /// </summary>
    public class Avatar : DynamicEntity
    {
        public enum ForwardBackwardState { Stopping, Forward, Backward }
        public enum LeftRightState { Stopping, Left, Right }

        public ForwardBackwardState currentFBState = ForwardBackwardState.Stopping;
        public LeftRightState currentLRState = LeftRightState.Stopping;

        private const float MAX_SPEED = 100.0f;
        // Share of the gap to the target velocity closed per second, for speeding up and slowing
        // down alike.
        private const float ACCELERATION = 0.9f;
        // Each tap of the boost key while moving adds this much speed, which then eases back.
        private const float BOOST_SPEED = 50.0f;

        private const float ALERT_TIME = 3.0f;
        private const float ALERT_BLINKS_PER_SECOND = 2.0f;

        public bool doingAlertAnimation = false;
        private float alertTime;
        private float blinkTime;

        /// <summary>
        /// The nearest point on the tree, updated every frame; the crosshair picks its target
        /// from here.
        /// </summary>
        public Vector3 closestPoint;

        /// <summary>
        /// 0..1: how strongly the ship is inside an enemy Sentinel's range. It is the volume of
        /// the warning sound.
        /// </summary>
        public float warningAlpha;

        private AvatarBlinkEffect blinkEffect;

        public Avatar(Vector3 position, Player owner)
            : base(new VertexPoint(position, Color.White, 2.5f), owner)
        {
            whichEntity = AVATAR;
            emitsSound = true;
            constantSound = SoundManager.Instance.avatarSounds;
            closestPoint = position;

            blinkEffect = new AvatarBlinkEffect();
            LSystemGame.instance.effects.Add(new AvatarParticleEffect(this));
            LSystemGame.instance.effects.Add(blinkEffect);
        }

        public void HandleUserInput(KeyboardState keyboardState, KeyboardState lastKeyboardState, MouseState mouseState, MouseState lastMouseState, bool chatting)
        {
            // While chatting the keys type text, so the ship coasts to rest.
            if (chatting)
            {
                currentFBState = ForwardBackwardState.Stopping;
                currentLRState = LeftRightState.Stopping;
                return;
            }

            if (keyboardState.IsKeyDown(Settings.Instance.FORWARD_KEY))
                currentFBState = ForwardBackwardState.Forward;
            else if (keyboardState.IsKeyDown(Settings.Instance.BACK_KEY))
                currentFBState = ForwardBackwardState.Backward;
            else
                currentFBState = ForwardBackwardState.Stopping;

            if (keyboardState.IsKeyDown(Settings.Instance.LEFT_KEY))
                currentLRState = LeftRightState.Left;
            else if (keyboardState.IsKeyDown(Settings.Instance.RIGHT_KEY))
                currentLRState = LeftRightState.Right;
            else
                currentLRState = LeftRightState.Stopping;

            Vector3 direction = moveDirection();
            if (keyboardState.IsKeyDown(Settings.Instance.BOOST_KEY) && lastKeyboardState.IsKeyUp(Settings.Instance.BOOST_KEY) && direction.LengthSquared() > 0)
                velocity += direction * BOOST_SPEED;
        }

        /// <summary>
        /// Unit direction of the held keys in the camera's frame, or zero. The camera looks along
        /// its rotation's +Z, and screen right is its -X (Camera.Update's view matrix).
        /// </summary>
        private Vector3 moveDirection()
        {
            Vector3 local = Vector3.Zero;
            if (currentFBState == ForwardBackwardState.Forward) local.Z += 1;
            else if (currentFBState == ForwardBackwardState.Backward) local.Z -= 1;
            if (currentLRState == LeftRightState.Right) local.X -= 1;
            else if (currentLRState == LeftRightState.Left) local.X += 1;

            if (local.LengthSquared() == 0)
                return Vector3.Zero;
            return Vector3.Normalize(Vector3.Transform(local, LSystemGame.instance.camera.rotationMatrix));
        }

        public void Alert()
        {
            doingAlertAnimation = true;
            alertTime = 0;
        }

        public override void Update(float deltaT)
        {
            velocity = Utility.interpolateV(velocity, moveDirection() * MAX_SPEED, ACCELERATION, deltaT);
            acceleration = Vector3.Zero;
            base.Update(deltaT);

            closestPoint = findClosestPoint();

            bool inSentinelRange = false;
            foreach (Player player in LSystemGame.instance.players)
            {
                if (player != owner)
                {
                    foreach (Entity defender in player.entities[DEFENDER])
                    {
                        if (Vector3.DistanceSquared(defender.Position, Position) < Defender.rangeSquared)
                            inSentinelRange = true;
                    }
                }
            }
            warningAlpha = Utility.interpolateF(warningAlpha, inSentinelRange ? 1 : 0, ACCELERATION, deltaT);

            // The blink effect takes its alpha from its own vertex: the ship blinks all the time,
            // and the alert quad shows the same blink while the alert lasts.
            if (doingAlertAnimation)
            {
                alertTime += deltaT;
                if (alertTime >= ALERT_TIME)
                    doingAlertAnimation = false;
            }
            blinkTime += deltaT;
            blinkEffect.vertex.Color.A = (byte)(255 * Math.Abs(Math.Sin(blinkTime * ALERT_BLINKS_PER_SECOND * Math.PI)));
        }

        public override void checkIfShouldEmitSound()
        {
            base.checkIfShouldEmitSound();

            if (!LSystemGame.instance.gameOver && warningAlpha > 0.01f && SoundManager.Instance.warningSounds != null)
                SoundManager.Instance.warningSounds.CheckEntity(this);
        }
    }
}
