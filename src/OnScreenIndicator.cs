using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace LSystemSpace
{
    public class OnScreenIndicator : UIObject
    {
        /// <summary>
        /// This flag is shared by all indicators and alternates up and down facing, so structure
        /// indicators placed one after another point opposite ways.
        /// </summary>
        private static bool nextIndicatorFacingUp = true;
        private const float LIFETIME = 3f;
        private const float START_FADE = 1f;
        private const int UP_INDICATOR_WIDTH = 37;
        private const int UP_INDICATOR_HEIGHT = 56;
        private const int ONSCREEN_INDICATOR_WIDTH = 127;
        private const int ONSCREEN_INDICATOR_HEIGHT = 72;
        private const float ICON_PADDING = 3.5f;
        private const float CUTOFF_DISTANCE = 200f;
        private const float ALERT_ICON_OFFSET = 60f;
        private const float ALERT_ICON_SIZE = 50f;
        public bool destroyed;
        private Entity entity;
        private BuildEffect effect;
        private Vector3 entityPosition;
        private bool firstUpdate = true;
        private UIObject indicator;
        private UIObject icon;
        private float timeLived;
        private float t;
        private bool hasBeenOnScreen;
        private bool wasJustOffScreen;
        private Vector3 worldPos;
        private OnScreenIndicator.Type indicatorType;
        private UIObject targetIndicator;
        private UIObject alertIcon;

        /// <summary>
        /// This builds a structure indicator with a callout sprite and an icon tinted by the owner.
        /// The icon image is only picked on the first Update.
        /// </summary>
        public OnScreenIndicator(
          BuildEffect effect,
          StrongEntity entity,
          Vector3 position,
          Microsoft.Xna.Framework.Graphics.Color color)
          : base(Vector2.Zero, Vector2.Zero, UIObject.HAlign.Relative, UIObject.VAlign.Relative, false, UIObject.ContentType.Structural, "")
        {
            this.firstUpdate = true;
            this.entity = (Entity)entity;
            this.entityPosition = position;
            this.effect = effect;
            this.indicatorType = OnScreenIndicator.Type.Structure;
            this.indicator = new UIObject(Vector2.Zero, Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Image, "onscreenindicatortopleft");
            this.icon = new UIObject(Vector2.Zero, new Vector2(30f, 30f), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Image, "onscreenindicatortopleft");
            if (entity.owner != null)
                this.icon.color = LogMessage.BlendColor(entity.owner.color);
            this.InnerElements.Add(this.indicator);
            this.indicator.InnerElements.Add(this.icon);
        }

        public OnScreenIndicator(OnScreenIndicator.Type indicatorType)
          : base(Vector2.Zero, Vector2.Zero, UIObject.HAlign.Relative, UIObject.VAlign.Relative, false, UIObject.ContentType.Structural, "")
        {
            this.indicatorType = indicatorType;
            if (indicatorType == OnScreenIndicator.Type.Target)
            {
                this.icon = new UIObject(Vector2.Zero, new Vector2(30f, 30f), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Image, "crosshairicon");
                this.targetIndicator = new UIObject(Vector2.Zero, new Vector2(40f, 40f), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Structural, "", new List<UIObject>()
      {
        new UIObject(new Vector2(-12f, 0.0f), new Vector2(12f, 12f), UIObject.HAlign.Left, UIObject.VAlign.Center, false, UIObject.ContentType.Image, "crosshairhorizontal"),
        new UIObject(new Vector2(12f, 0.0f), new Vector2(12f, 12f), UIObject.HAlign.Right, UIObject.VAlign.Center, false, UIObject.ContentType.Image, "crosshairhorizontal"),
        new UIObject(new Vector2(0.0f, -12f), new Vector2(12f, 12f), UIObject.HAlign.Center, UIObject.VAlign.Top, false, UIObject.ContentType.Image, "crosshairvertical"),
        new UIObject(new Vector2(0.0f, 12f), new Vector2(12f, 12f), UIObject.HAlign.Center, UIObject.VAlign.Bottom, false, UIObject.ContentType.Image, "crosshairvertical")
      });
            }
            this.indicator = new UIObject(Vector2.Zero, Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Image, "onscreenindicatortopleft");
            this.InnerElements.Add(this.indicator);
            this.indicator.InnerElements.Add(this.icon);
        }

        /// <summary>
        /// Objective markers keep the position passed in here, so a target that moves later is
        /// still marked at its starting point.
        /// </summary>
        public OnScreenIndicator(ObjectiveTarget target)
          : base(Vector2.Zero, Vector2.Zero, UIObject.HAlign.Relative, UIObject.VAlign.Relative, false, UIObject.ContentType.Structural, "")
        {
            this.entity = (Entity)target;
            this.entityPosition = target.Position;
            this.indicatorType = OnScreenIndicator.Type.ObjectiveTarget;
            this.indicator = new UIObject(Vector2.Zero, Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Image, "onscreenindicatortopleft");
            this.icon = new UIObject(Vector2.Zero, new Vector2(30f, 30f), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Image, "objectivetargeticon");
            this.targetIndicator = new UIObject(Vector2.Zero, new Vector2(40f, 40f), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Structural, "", new List<UIObject>()
      {
        new UIObject(new Vector2(-20f, 0.0f), new Vector2(20f, 10f), UIObject.HAlign.Left, UIObject.VAlign.Center, false, UIObject.ContentType.Image, "objectivecrosshairleft"),
        new UIObject(new Vector2(20f, 0.0f), new Vector2(20f, 10f), UIObject.HAlign.Right, UIObject.VAlign.Center, false, UIObject.ContentType.Image, "objectivecrosshairright"),
        new UIObject(new Vector2(0.0f, -20f), new Vector2(10f, 20f), UIObject.HAlign.Center, UIObject.VAlign.Top, false, UIObject.ContentType.Image, "objectivecrosshairtop"),
        new UIObject(new Vector2(0.0f, 20f), new Vector2(10f, 20f), UIObject.HAlign.Center, UIObject.VAlign.Bottom, false, UIObject.ContentType.Image, "objectivecrosshairbottom")
      });
            if (target.owner != null)
                this.icon.color = LogMessage.BlendColor(target.owner.color);
            this.InnerElements.Add(this.indicator);
            this.indicator.InnerElements.Add(this.icon);
        }

        /// <summary>
        /// Each frame this places the indicator on screen or pins it to the screen edge, and sets
        /// the destroyed flag once it should go away.
        /// </summary>
        public override void Update(float deltaT)
        {
            this.t += deltaT;
            if (this.indicatorType == OnScreenIndicator.Type.Structure)
            {
                if (this.firstUpdate)
                {
                    // The icon is chosen here rather than in the constructor, once per indicator.
                    this.icon.param = Entity.iconNames[this.entity.whichEntity];
                    if (this.entity.owner != LSystemGame.instance.UserPlayer && this.entity.whichEntity == 4)
                    {
                        this.alertIcon = new UIObject(new Vector2(0.0f, -60f), new Vector2(50f, 50f), UIObject.HAlign.Center, UIObject.VAlign.Top, false, UIObject.ContentType.Image, "alerticon");
                        this.icon.InnerElements.Add(this.alertIcon);
                    }
                }
                if (this.entity.destroyed)
                    this.destroyed = true;
                // Lifetime only counts after the structure has been seen on screen, and never for
                // entity kind 4. Those indicators stay until the entity is destroyed or the camera
                // comes close.
                if (this.hasBeenOnScreen && this.entity.whichEntity != 4)
                    this.timeLived += deltaT;
                // Opacity fades linearly from 1 at 1 second to 0 at 3 seconds, so at 2 seconds it
                // is 0.5.
                if ((double)this.timeLived > 1.0)
                    this.opacity = Math.Max(0.0f, (float)(1.0 - ((double)this.timeLived - 1.0) / 2.0));
                if ((double)this.timeLived > 3.0)
                    this.destroyed = true;
                if (this.entity.owner != LSystemGame.instance.UserPlayer && this.entity.whichEntity == 4)
                {
                    // This is a triangle wave with a 0.25 s period: t % 0.25 / 0.125 runs from 0
                    // to 2 and is folded back to 0..1..0. For t = 0.1875 the raw value is 1.5,
                    // which folds to 0.5, giving an alpha of about 127.
                    float num = this.t % 0.25f / 0.125f;
                    if ((double)num > 1.0)
                        num = 2f - num;
                    this.alertIcon.color.A = (byte)(num * 255f);
                }
            }
            Vector3 vector3 = Vector3.Zero;
            if (this.indicatorType == OnScreenIndicator.Type.Structure || this.indicatorType == OnScreenIndicator.Type.ObjectiveTarget)
            {
                vector3 = LSystemGame.instance.GetScreenPosition(this.entityPosition);
                this.worldPos = this.entityPosition;
            }
            else if (this.indicatorType == OnScreenIndicator.Type.Target)
            {
                // Target mode follows the enemy entity nearest the avatar's closest point, by
                // squared distance. It skips the user's own entities and list 2. The 1E+14 start
                // value means anything farther away than that is ignored.
                Vector3 closestPoint = LSystemGame.instance.avatar.closestPoint;
                float num1 = 1E+14f;
                Entity entity = (Entity)null;
                foreach (Player player in LSystemGame.instance.players)
                {
                    if (player != LSystemGame.instance.UserPlayer)
                    {
                        for (int whichEntity = 0; whichEntity < 5; ++whichEntity)
                        {
                            if (whichEntity != 2)
                            {
                                foreach (Entity entity1 in player.entities[whichEntity])
                                {
                                    float num2 = Vector3.DistanceSquared(entity1.Position, closestPoint);
                                    if ((double)num2 < (double)num1)
                                    {
                                        num1 = num2;
                                        entity = entity1;
                                    }
                                }
                            }
                        }
                    }
                }
                // With no candidate the indicator hides and skips the rest of the update,
                // including base.Update.
                if (entity == null)
                {
                    this.hidden = true;
                    return;
                }
                this.hidden = false;
                this.entity = entity;
                this.worldPos = entity.Position;
                vector3 = LSystemGame.instance.GetScreenPosition(entity.Position);
            }
            // The point counts as on screen only if X and Y are inside (-1, 1) and the depth is
            // inside (0, 1). Points at or past either depth bound use the edge arrow.
            if ((double)vector3.X > -1.0 && (double)vector3.X < 1.0 && (double)vector3.Y > -1.0 && (double)vector3.Y < 1.0 && ((double)vector3.Z > 0.0 && (double)vector3.Z < 1.0))
            {
                this.hasBeenOnScreen = true;
                this.DoLayout(new Vector2(vector3.X, vector3.Y), true);
                // Coming within 200 units of a structure retires its indicator. Enemy entities of
                // kind 4 are exempt and stay marked.
                if (this.indicatorType == OnScreenIndicator.Type.Structure && (double)Vector3.Distance(this.entityPosition, LSystemGame.instance.camera.pos) < 200.0 && (this.entity.owner == LSystemGame.instance.UserPlayer || this.entity.whichEntity != 4))
                    this.destroyed = true;
                this.wasJustOffScreen = false;
                // While the radial menu or a popup notification is showing, on-screen indicators
                // hide.
                this.hidden = !RadialMenu.Instance.hidden || !PopupNotification.instance.hidden;
            }
            else
            {
                // Depth of 1 or more flips the direction so the arrow points toward the point
                // rather than away. Dividing by the larger component puts the arrow on the screen
                // edge: (0.5, 2) normalizes to about (0.24, 0.97), then becomes (0.25, 1).
                Vector2 direction = new Vector2(vector3.X, vector3.Y);
                direction.Normalize();
                if ((double)vector3.Z >= 1.0)
                    direction *= -1f;
                if ((double)Math.Abs(direction.X) > (double)Math.Abs(direction.Y))
                    direction /= Math.Abs(direction.X);
                else
                    direction /= Math.Abs(direction.Y);
                this.DoLayout(direction, false);
                this.wasJustOffScreen = true;
                this.hidden = false;
            }
            // The first update ends here. From now on, horizontal and vertical facing only changes
            // near screen edges or after the point returns from off screen.
            this.firstUpdate = false;
            if (this.entity != null && this.entity.destroyed)
                this.destroyed = true;
            base.Update(deltaT);
        }

        /// <summary>
        /// The incoming position is in -1..1 device coordinates with Y pointing up. onScreen picks
        /// between the callout or crosshair and the edge arrow.
        /// </summary>
        private void DoLayout(Vector2 screenpos, bool onScreen)
        {
            if (onScreen)
            {
                if (this.indicatorType == OnScreenIndicator.Type.Structure)
                {
                    int backBufferWidth = LSystemGame.instance.GraphicsDevice.PresentationParameters.BackBufferWidth;
                    int backBufferHeight = LSystemGame.instance.GraphicsDevice.PresentationParameters.BackBufferHeight;
                    Vector2 vector2;
                    // This converts to pixels with Y flipped. On a 1280x720 buffer, (0, 0) maps to
                    // (640, 360) and (-1, 1) maps to (0, 0).
                    vector2.X = (float)(((double)screenpos.X + 1.0) / 2.0 * backBufferWidth);
                    vector2.Y = (float)((1.0 - ((double)screenpos.Y + 1.0) / 2.0) * backBufferHeight);
                    if (this.entity.owner != LSystemGame.instance.UserPlayer && this.entity.whichEntity == 4)
                    {
                        this.alertIcon.vAlign = UIObject.VAlign.Top;
                        this.alertIcon.pos.Y = -60f;
                    }
                    // Within one indicator width (127 px) of a side, the callout is forced to
                    // extend inward so it stays inside the screen.
                    if ((double)vector2.X < 127.0)
                    {
                        this.indicator.hAlign = UIObject.HAlign.Left;
                        this.icon.pos.X = -3.5f;
                        this.icon.hAlign = UIObject.HAlign.Right;
                    }
                    else if ((double)vector2.X > (double)backBufferWidth - 127.0)
                    {
                        this.indicator.hAlign = UIObject.HAlign.Right;
                        this.icon.pos.X = 3.5f;
                        this.icon.hAlign = UIObject.HAlign.Left;
                    }
                    else if (this.firstUpdate || this.wasJustOffScreen)
                    {
                        if ((double)screenpos.X > 0.0)
                        {
                            this.indicator.hAlign = UIObject.HAlign.Left;
                            this.icon.pos.X = -3.5f;
                            this.icon.hAlign = UIObject.HAlign.Right;
                        }
                        else
                        {
                            this.indicator.hAlign = UIObject.HAlign.Right;
                            this.icon.pos.X = 3.5f;
                            this.icon.hAlign = UIObject.HAlign.Left;
                        }
                    }
                    // The same rule applies vertically, using the 72 px indicator height.
                    if ((double)vector2.Y < 72.0)
                    {
                        this.indicator.vAlign = UIObject.VAlign.Top;
                        this.icon.pos.Y = -3.5f;
                        this.icon.vAlign = UIObject.VAlign.Bottom;
                    }
                    else if ((double)vector2.Y > (double)backBufferHeight - 72.0)
                    {
                        this.indicator.vAlign = UIObject.VAlign.Bottom;
                        this.icon.pos.Y = 3.5f;
                        this.icon.vAlign = UIObject.VAlign.Top;
                    }
                    else if (this.firstUpdate || this.wasJustOffScreen)
                    {
                        // Mid-screen vertical facing alternates between indicators through the
                        // shared static flag.
                        if (!OnScreenIndicator.nextIndicatorFacingUp)
                        {
                            this.indicator.vAlign = UIObject.VAlign.Top;
                            this.icon.pos.Y = -3.5f;
                            this.icon.vAlign = UIObject.VAlign.Bottom;
                            OnScreenIndicator.nextIndicatorFacingUp = true;
                        }
                        else
                        {
                            this.indicator.vAlign = UIObject.VAlign.Bottom;
                            this.icon.pos.Y = 3.5f;
                            this.icon.vAlign = UIObject.VAlign.Top;
                            OnScreenIndicator.nextIndicatorFacingUp = false;
                        }
                    }
                    this.indicator.size.X = 127f;
                    this.indicator.size.Y = 72f;
                    // The sprite name names the corner opposite the alignment, because the
                    // callout's tip sits at the tracked point.
                    if (this.indicator.hAlign == UIObject.HAlign.Left && this.indicator.vAlign == UIObject.VAlign.Top)
                        this.indicator.param = "onscreenindicatorbottomright";
                    else if (this.indicator.hAlign == UIObject.HAlign.Left && this.indicator.vAlign == UIObject.VAlign.Bottom)
                        this.indicator.param = "onscreenindicatortopright";
                    else if (this.indicator.hAlign == UIObject.HAlign.Right && this.indicator.vAlign == UIObject.VAlign.Top)
                        this.indicator.param = "onscreenindicatorbottomleft";
                    else if (this.indicator.hAlign == UIObject.HAlign.Right && this.indicator.vAlign == UIObject.VAlign.Bottom)
                        this.indicator.param = "onscreenindicatortopleft";
                }
                else if (this.indicatorType == OnScreenIndicator.Type.Target || this.indicatorType == OnScreenIndicator.Type.ObjectiveTarget)
                {
                    // On-screen targets replace the first child with the crosshair group. The edge
                    // arrow is put back when the target goes off screen.
                    this.InnerElements[0] = this.targetIndicator;
                    if (this.entity != null)
                    {
                        float num = Vector3.Distance(this.entity.Position, LSystemGame.instance.camera.pos);
                        // The size is 40 + 2000 / distance, so at 100 units it is 60 and far away
                        // it approaches 40. A zero distance is skipped to avoid dividing by zero.
                        if ((double)num > 0.0)
                        {
                            float x = (float)(40.0 + 2000.0 / (double)num);
                            this.targetIndicator.size.X = x;
                            this.targetIndicator.size.Y = x;
                        }
                    }
                }
            }
            else
            {
                this.InnerElements[0] = this.indicator;
                if ((double)Math.Abs(screenpos.X) > (double)Math.Abs(screenpos.Y))
                {
                    if ((double)screenpos.X > 0.0)
                    {
                        this.indicator.size.X = 56f;
                        this.indicator.size.Y = 37f;
                        this.indicator.hAlign = UIObject.HAlign.Right;
                        this.indicator.vAlign = UIObject.VAlign.Center;
                        this.indicator.param = "offscreenindicatorright";
                        this.icon.pos.X = 3.5f;
                        this.icon.pos.Y = 0.0f;
                        this.icon.hAlign = UIObject.HAlign.Left;
                        this.icon.vAlign = UIObject.VAlign.Center;
                    }
                    else
                    {
                        this.indicator.size.X = 56f;
                        this.indicator.size.Y = 37f;
                        this.indicator.hAlign = UIObject.HAlign.Left;
                        this.indicator.vAlign = UIObject.VAlign.Center;
                        this.indicator.param = "offscreenindicatorleft";
                        this.icon.pos.X = -3.5f;
                        this.icon.pos.Y = 0.0f;
                        this.icon.hAlign = UIObject.HAlign.Right;
                        this.icon.vAlign = UIObject.VAlign.Center;
                    }
                }
                else if ((double)screenpos.Y > 0.0)
                {
                    this.indicator.size.X = 37f;
                    this.indicator.size.Y = 56f;
                    this.indicator.hAlign = UIObject.HAlign.Center;
                    this.indicator.vAlign = UIObject.VAlign.Top;
                    this.indicator.param = "offscreenindicatorup";
                    this.icon.pos.X = 0.0f;
                    this.icon.pos.Y = -3.5f;
                    this.icon.hAlign = UIObject.HAlign.Center;
                    this.icon.vAlign = UIObject.VAlign.Bottom;
                }
                else
                {
                    this.indicator.size.X = 37f;
                    this.indicator.size.Y = 56f;
                    this.indicator.hAlign = UIObject.HAlign.Center;
                    this.indicator.vAlign = UIObject.VAlign.Bottom;
                    this.indicator.param = "offscreenindicatordown";
                    this.icon.pos.X = 0.0f;
                    this.icon.pos.Y = 3.5f;
                    this.icon.hAlign = UIObject.HAlign.Center;
                    this.icon.vAlign = UIObject.VAlign.Top;
                }
                // The alert icon goes on the side away from the arrow so the two do not overlap.
                if (this.alertIcon != null)
                {
                    if (this.indicator.vAlign == UIObject.VAlign.Top)
                    {
                        this.alertIcon.vAlign = UIObject.VAlign.Bottom;
                        this.alertIcon.pos.Y = 60f;
                    }
                    else
                    {
                        this.alertIcon.vAlign = UIObject.VAlign.Top;
                        this.alertIcon.pos.Y = -60f;
                    }
                }
            }
            // The stored position is a 0..1 fraction of the container with Y flipped, so -1..1
            // maps to 0..1 and top is 0.
            this.pos.X = (screenpos.X + 1f) / 2f;
            this.pos.Y = (float)(1.0 - ((double)screenpos.Y + 1.0) / 2.0);
        }

        public override void Draw(
          SpriteBatch sb,
          Vector2 origin,
          Vector2 containerSize,
          float scale,
          float cumulativeOpacity)
        {
            // The position is computed again from the world position at draw time, so the
            // indicator follows the camera as it is when drawing, not as it was during Update. It
            // uses the same edge clamping as Update.
            Vector3 screenPosition = LSystemGame.instance.GetScreenPosition(this.worldPos);
            if (!((double)screenPosition.X > -1.0) || !((double)screenPosition.X < 1.0) || !((double)screenPosition.Y > -1.0) || !((double)screenPosition.Y < 1.0) || !((double)screenPosition.Z > 0.0) || !((double)screenPosition.Z < 1.0))
            {
                Vector2 direction = new Vector2(screenPosition.X, screenPosition.Y);
                direction.Normalize();
                if ((double)screenPosition.Z >= 1.0)
                    direction *= -1f;
                if ((double)Math.Abs(direction.X) > (double)Math.Abs(direction.Y))
                    direction /= Math.Abs(direction.X);
                else
                    direction /= Math.Abs(direction.Y);
                screenPosition.X = direction.X;
                screenPosition.Y = direction.Y;
            }
            this.pos.X = (screenPosition.X + 1f) / 2f;
            this.pos.Y = (float)(1.0 - ((double)screenPosition.Y + 1.0) / 2.0);
            base.Draw(sb, origin, containerSize, scale, cumulativeOpacity);
        }

        public enum Type
        {
            Structure,
            Target,
            ObjectiveTarget,
        }
    }
}
