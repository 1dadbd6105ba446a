/*
 * Draws a HUD marker for a point in the world. While the point projects inside the view, it shows
 * a callout box or crosshair beside it. Otherwise it shows an arrow clamped to the screen edge,
 * pointing toward it. Update projects the tracked position with GetScreenPosition and treats X and
 * Y strictly between -1 and 1, with Z strictly between 0 and 1, as visible. DoLayout then picks
 * alignments, images and sizes, and Draw reprojects the last world position every frame so the
 * marker follows the camera between updates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace LSystemSpace
{
    public class OnScreenIndicator : UIObject
    {
        /// <summary>
        /// Shared by all indicators. It flips each time a new or re-entering structure callout
        /// lands in the middle band vertically, so consecutive callouts alternate above and below.
        /// </summary>
        private static bool nextIndicatorFacingUp = true;
        /// <summary>
        /// Seconds of lifetime before a structure indicator is destroyed. Fading starts after
        /// START_FADE seconds.
        /// </summary>
        private const float LIFETIME = 3f;
        private const float START_FADE = 1f;
        /// <summary>
        /// Off-screen arrow dimensions in pixels; width and height are swapped for left and right
        /// arrows.
        /// </summary>
        private const int UP_INDICATOR_WIDTH = 37;
        private const int UP_INDICATOR_HEIGHT = 56;
        /// <summary>
        /// On-screen callout size in pixels, also used as the margin from each screen edge that
        /// forces the callout's alignment.
        /// </summary>
        private const int ONSCREEN_INDICATOR_WIDTH = 127;
        private const int ONSCREEN_INDICATOR_HEIGHT = 72;
        private const float ICON_PADDING = 3.5f;
        /// <summary>
        /// Camera distance in world units below which a visible structure indicator retires itself.
        /// </summary>
        private const float CUTOFF_DISTANCE = 200f;
        private const float ALERT_ICON_OFFSET = 60f;
        private const float ALERT_ICON_SIZE = 50f;
        /// <summary>
        /// Public flag read by whoever holds the indicator; nothing here clears it once set.
        /// </summary>
        public bool destroyed;
        private Entity entity;
        private BuildEffect effect;
        /// <summary>
        /// Captured once at construction for Structure and ObjectiveTarget markers, so they stay at
        /// that spot.
        /// </summary>
        private Vector3 entityPosition;
        private bool firstUpdate = true;
        private UIObject indicator;
        private UIObject icon;
        /// <summary>
        /// timeLived drives fading and expiry and counts only after the structure has appeared on
        /// screen. t counts every update and drives the alert pulse.
        /// </summary>
        private float timeLived;
        private float t;
        private bool hasBeenOnScreen;
        /// <summary>
        /// Set after an off-screen frame so DoLayout re-picks the callout's alignment when the
        /// point comes back into view.
        /// </summary>
        private bool wasJustOffScreen;
        /// <summary>
        /// Last world position laid out; Draw reprojects it each frame.
        /// </summary>
        private Vector3 worldPos;
        private OnScreenIndicator.Type indicatorType;
        private UIObject targetIndicator;
        private UIObject alertIcon;

        /// <summary>
        /// Structure marker. The icon image starts as a placeholder and is replaced by the entity's
        /// icon on the first update. It is tinted with LogMessage.BlendColor of the owner's color
        /// when there is an owner.
        /// </summary>
        public OnScreenIndicator(
          BuildEffect effect,
          StrongEntity entity,
          Vector3 position,
          Microsoft.Xna.Framework.Graphics.Color color)
          : base(Vector2.Zero, Vector2.Zero, UIObject.HAlign.Relative, UIObject.VAlign.Relative, false, UIObject.ContentType.Structural, "")
        {
            this.firstUpdate = true;
            this.entity = entity;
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

        /// <summary>
        /// Target marker with no entity yet; Update chooses the nearest enemy each frame. For
        /// Target, a crosshair of four arms 12 pixels out from center is built for on-screen use.
        /// </summary>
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
        /// Objective marker fixed at the target's position at construction, with a larger four-part
        /// crosshair whose arms sit 20 pixels from center.
        /// </summary>
        public OnScreenIndicator(ObjectiveTarget target)
          : base(Vector2.Zero, Vector2.Zero, UIObject.HAlign.Relative, UIObject.VAlign.Relative, false, UIObject.ContentType.Structural, "")
        {
            this.entity = target;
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
            // The arrow/callout starts as child 0. DoLayout swaps it for the crosshair while the
            // target is on screen.
            this.InnerElements.Add(this.indicator);
            this.indicator.InnerElements.Add(this.icon);
        }

        public override void Update(float deltaT)
        {
            this.t += deltaT;
            if (this.indicatorType == OnScreenIndicator.Type.Structure)
            {
                if (this.firstUpdate)
                {
                    // On the first update only, the icon takes the entity type's image, and enemy
                    // missile turrets get an alert icon 60 pixels above it.
                    this.icon.param = Entity.iconNames[this.entity.whichEntity];
                    if (this.entity.owner != LSystemGame.instance.UserPlayer && this.entity.whichEntity == Entity.MISSILE_TURRET)
                    {
                        this.alertIcon = new UIObject(new Vector2(0.0f, -ALERT_ICON_OFFSET), new Vector2(ALERT_ICON_SIZE, ALERT_ICON_SIZE), UIObject.HAlign.Center, UIObject.VAlign.Top, false, UIObject.ContentType.Image, "alerticon");
                        this.icon.InnerElements.Add(this.alertIcon);
                    }
                }
                // The destroyed flag is set, but the method keeps running to lay out this frame.
                if (this.entity.destroyed)
                    this.destroyed = true;
                // Lifetime only counts after the structure has been seen on screen, and never for
                // missile turrets. Those indicators stay until the entity is destroyed or the camera
                // comes close.
                if (this.hasBeenOnScreen && this.entity.whichEntity != Entity.MISSILE_TURRET)
                    this.timeLived += deltaT;
                if (this.timeLived > START_FADE)
                    this.opacity = Math.Max(0.0f, (float)(1.0 - ((double)this.timeLived - 1.0) / 2.0));
                if (this.timeLived > LIFETIME)
                    this.destroyed = true;
                // Checked every update, so the pulse runs for enemy missile turrets both on and
                // off screen.
                if (this.entity.owner != LSystemGame.instance.UserPlayer && this.entity.whichEntity == Entity.MISSILE_TURRET)
                {
                    // Triangle wave with a 0.25 second period: t mod 0.25 is scaled to 0..2, then
                    // folded above 1. At t = 0.1875 the raw value 1.5 folds to 0.5, giving alpha
                    // 127.
                    float pulse = this.t % 0.25f / 0.125f;
                    if (pulse > 1f)
                        pulse = 2f - pulse;
                    this.alertIcon.color.A = (byte)(pulse * 255f);
                }
            }
            Vector3 screenPos = Vector3.Zero;
            if (this.indicatorType == OnScreenIndicator.Type.Structure || this.indicatorType == OnScreenIndicator.Type.ObjectiveTarget)
            {
                // Structure and objective markers project the fixed position captured at
                // construction.
                screenPos = LSystemGame.instance.GetScreenPosition(this.entityPosition);
                this.worldPos = this.entityPosition;
            }
            else if (this.indicatorType == OnScreenIndicator.Type.Target)
            {
                // Target mode follows the enemy entity nearest the avatar's closest point, by
                // squared distance. It skips the user's own entities and black holes. The 1E+14 start
                // value means anything farther away than that is ignored.
                Vector3 closestPoint = LSystemGame.instance.avatar.closestPoint;
                float closestDistSq = 1E+14f;
                Entity closest = null;
                foreach (Player player in LSystemGame.instance.players)
                {
                    if (player != LSystemGame.instance.UserPlayer)
                    {
                        // Only types below ENTITY_BUILDABLE_MAX are searched.
                        for (int whichEntity = 0; whichEntity < Entity.ENTITY_BUILDABLE_MAX; ++whichEntity)
                        {
                            if (whichEntity != Entity.BLACK_HOLE)
                            {
                                foreach (Entity candidate in player.entities[whichEntity])
                                {
                                    float distSq = Vector3.DistanceSquared(candidate.Position, closestPoint);
                                    if (distSq < closestDistSq)
                                    {
                                        closestDistSq = distSq;
                                        closest = candidate;
                                    }
                                }
                            }
                        }
                    }
                }
                // With no enemy entity found, the marker hides and returns early, skipping the
                // rest of layout and base.Update for this frame.
                if (closest == null)
                {
                    this.hidden = true;
                    return;
                }
                this.hidden = false;
                // Stored so DoLayout can size the crosshair by this entity's distance from the
                // camera.
                this.entity = closest;
                this.worldPos = closest.Position;
                screenPos = LSystemGame.instance.GetScreenPosition(closest.Position);
            }
            if (screenPos.X > -1f && screenPos.X < 1f && screenPos.Y > -1f && screenPos.Y < 1f && (screenPos.Z > 0.0f && screenPos.Z < 1f))
            {
                // Marking it seen starts the structure lifetime clock from the next update.
                this.hasBeenOnScreen = true;
                this.DoLayout(new Vector2(screenPos.X, screenPos.Y), true);
                // Coming within 200 units of a structure retires its indicator. Enemy missile
                // turrets are exempt and stay marked.
                if (this.indicatorType == OnScreenIndicator.Type.Structure && Vector3.Distance(this.entityPosition, LSystemGame.instance.camera.pos) < CUTOFF_DISTANCE && (this.entity.owner == LSystemGame.instance.UserPlayer || this.entity.whichEntity != Entity.MISSILE_TURRET))
                    this.destroyed = true;
                this.wasJustOffScreen = false;
                // Even on screen, the marker hides while the radial menu or the popup notification
                // is showing.
                this.hidden = !RadialMenu.Instance.hidden || !PopupNotification.instance.hidden;
            }
            else
            {
                // Off screen, the projected X,Y become a direction, which is reversed when depth
                // is 1 or more. Dividing by the larger absolute component pushes it onto the
                // square edge: (0.6, 0.8) stays (0.6, 0.8) when normalized and becomes (0.75, 1),
                // on the top edge.
                Vector2 direction = new Vector2(screenPos.X, screenPos.Y);
                direction.Normalize();
                if (screenPos.Z >= 1f)
                    direction *= -1f;
                if (Math.Abs(direction.X) > Math.Abs(direction.Y))
                    direction /= Math.Abs(direction.X);
                else
                    direction /= Math.Abs(direction.Y);
                this.DoLayout(direction, false);
                this.wasJustOffScreen = true;
                // Off-screen arrows show regardless of open menus.
                this.hidden = false;
            }
            // Cleared after DoLayout so the first-update placement rules there apply exactly once.
            this.firstUpdate = false;
            // Also retires Target and ObjectiveTarget markers whose entity was destroyed.
            if (this.entity != null && this.entity.destroyed)
                this.destroyed = true;
            base.Update(deltaT);
        }

        /// <summary>
        /// Sets alignment, size, image and normalized position for either state. screenpos is in
        /// -1..1 space; for off-screen calls it is already on the square edge.
        /// </summary>
        private void DoLayout(Vector2 screenpos, bool onScreen)
        {
            if (onScreen)
            {
                if (this.indicatorType == OnScreenIndicator.Type.Structure)
                {
                    int backBufferWidth = LSystemGame.instance.GraphicsDevice.PresentationParameters.BackBufferWidth;
                    int backBufferHeight = LSystemGame.instance.GraphicsDevice.PresentationParameters.BackBufferHeight;
                    Vector2 pixelPos;
                    // Converts to back-buffer pixels with Y flipped: on a 1280-wide buffer, X = 0
                    // maps to 640 and X = 1 maps to 1280.
                    pixelPos.X = (float)(((double)screenpos.X + 1.0) / 2.0 * backBufferWidth);
                    pixelPos.Y = (float)((1.0 - ((double)screenpos.Y + 1.0) / 2.0) * backBufferHeight);
                    // Puts the alert icon back above the callout, undoing the below placement a
                    // top-edge arrow gives it.
                    if (this.entity.owner != LSystemGame.instance.UserPlayer && this.entity.whichEntity == Entity.MISSILE_TURRET)
                    {
                        this.alertIcon.vAlign = UIObject.VAlign.Top;
                        this.alertIcon.pos.Y = -ALERT_ICON_OFFSET;
                    }
                    // Within 127 pixels of the left or right edge the alignment is forced.
                    // Elsewhere the previous frame's alignment is kept, unless the marker is new
                    // or just came back on screen. In that case the right half of the screen gets
                    // Left and the left half gets Right.
                    if (pixelPos.X < ONSCREEN_INDICATOR_WIDTH)
                    {
                        this.indicator.hAlign = UIObject.HAlign.Left;
                        this.icon.pos.X = -ICON_PADDING;
                        this.icon.hAlign = UIObject.HAlign.Right;
                    }
                    else if (pixelPos.X > backBufferWidth - ONSCREEN_INDICATOR_WIDTH)
                    {
                        this.indicator.hAlign = UIObject.HAlign.Right;
                        this.icon.pos.X = ICON_PADDING;
                        this.icon.hAlign = UIObject.HAlign.Left;
                    }
                    else if (this.firstUpdate || this.wasJustOffScreen)
                    {
                        if (screenpos.X > 0.0f)
                        {
                            this.indicator.hAlign = UIObject.HAlign.Left;
                            this.icon.pos.X = -ICON_PADDING;
                            this.icon.hAlign = UIObject.HAlign.Right;
                        }
                        else
                        {
                            this.indicator.hAlign = UIObject.HAlign.Right;
                            this.icon.pos.X = ICON_PADDING;
                            this.icon.hAlign = UIObject.HAlign.Left;
                        }
                    }
                    // Vertical placement works the same with a 72 pixel margin. The middle case
                    // alternates through the shared flag instead of checking which half the point
                    // is in.
                    if (pixelPos.Y < ONSCREEN_INDICATOR_HEIGHT)
                    {
                        this.indicator.vAlign = UIObject.VAlign.Top;
                        this.icon.pos.Y = -ICON_PADDING;
                        this.icon.vAlign = UIObject.VAlign.Bottom;
                    }
                    else if (pixelPos.Y > backBufferHeight - ONSCREEN_INDICATOR_HEIGHT)
                    {
                        this.indicator.vAlign = UIObject.VAlign.Bottom;
                        this.icon.pos.Y = ICON_PADDING;
                        this.icon.vAlign = UIObject.VAlign.Top;
                    }
                    else if (this.firstUpdate || this.wasJustOffScreen)
                    {
                        if (!OnScreenIndicator.nextIndicatorFacingUp)
                        {
                            this.indicator.vAlign = UIObject.VAlign.Top;
                            this.icon.pos.Y = -ICON_PADDING;
                            this.icon.vAlign = UIObject.VAlign.Bottom;
                            OnScreenIndicator.nextIndicatorFacingUp = true;
                        }
                        else
                        {
                            this.indicator.vAlign = UIObject.VAlign.Bottom;
                            this.icon.pos.Y = ICON_PADDING;
                            this.icon.vAlign = UIObject.VAlign.Top;
                            OnScreenIndicator.nextIndicatorFacingUp = false;
                        }
                    }
                    // Restored every frame because off-screen layout gives the indicator arrow
                    // dimensions.
                    this.indicator.size.X = ONSCREEN_INDICATOR_WIDTH;
                    this.indicator.size.Y = ONSCREEN_INDICATOR_HEIGHT;
                    // Each alignment pair shows the image named for the opposite corner.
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
                    // The crosshair replaces the callout as child 0 while on screen.
                    this.InnerElements[0] = this.targetIndicator;
                    if (this.entity != null)
                    {
                        float distance = Vector3.Distance(this.entity.Position, LSystemGame.instance.camera.pos);
                        if (distance > 0.0f)
                        {
                            // Grows as the camera nears: 40 + 2000/distance gives 60 at 100 units
                            // and 42 at 1000, approaching 40 far away. The distance check avoids
                            // dividing by zero.
                            float x = (float)(40.0 + 2000.0 / (double)distance);
                            this.targetIndicator.size.X = x;
                            this.targetIndicator.size.Y = x;
                        }
                    }
                }
            }
            else
            {
                // Restores the arrow as child 0, since a target marker may have shown its
                // crosshair last frame.
                this.InnerElements[0] = this.indicator;
                // The larger component picks the side, and equal magnitudes fall through to top or
                // bottom. Side arrows use the arrow dimensions swapped, 56 by 37.
                if (Math.Abs(screenpos.X) > Math.Abs(screenpos.Y))
                {
                    if (screenpos.X > 0.0f)
                    {
                        this.indicator.size.X = UP_INDICATOR_HEIGHT;
                        this.indicator.size.Y = UP_INDICATOR_WIDTH;
                        this.indicator.hAlign = UIObject.HAlign.Right;
                        this.indicator.vAlign = UIObject.VAlign.Center;
                        this.indicator.param = "offscreenindicatorright";
                        this.icon.pos.X = ICON_PADDING;
                        this.icon.pos.Y = 0.0f;
                        this.icon.hAlign = UIObject.HAlign.Left;
                        this.icon.vAlign = UIObject.VAlign.Center;
                    }
                    else
                    {
                        this.indicator.size.X = UP_INDICATOR_HEIGHT;
                        this.indicator.size.Y = UP_INDICATOR_WIDTH;
                        this.indicator.hAlign = UIObject.HAlign.Left;
                        this.indicator.vAlign = UIObject.VAlign.Center;
                        this.indicator.param = "offscreenindicatorleft";
                        this.icon.pos.X = -ICON_PADDING;
                        this.icon.pos.Y = 0.0f;
                        this.icon.hAlign = UIObject.HAlign.Right;
                        this.icon.vAlign = UIObject.VAlign.Center;
                    }
                }
                else if (screenpos.Y > 0.0f)
                {
                    this.indicator.size.X = UP_INDICATOR_WIDTH;
                    this.indicator.size.Y = UP_INDICATOR_HEIGHT;
                    this.indicator.hAlign = UIObject.HAlign.Center;
                    this.indicator.vAlign = UIObject.VAlign.Top;
                    this.indicator.param = "offscreenindicatorup";
                    this.icon.pos.X = 0.0f;
                    this.icon.pos.Y = -ICON_PADDING;
                    this.icon.hAlign = UIObject.HAlign.Center;
                    this.icon.vAlign = UIObject.VAlign.Bottom;
                }
                else
                {
                    this.indicator.size.X = UP_INDICATOR_WIDTH;
                    this.indicator.size.Y = UP_INDICATOR_HEIGHT;
                    this.indicator.hAlign = UIObject.HAlign.Center;
                    this.indicator.vAlign = UIObject.VAlign.Bottom;
                    this.indicator.param = "offscreenindicatordown";
                    this.icon.pos.X = 0.0f;
                    this.icon.pos.Y = ICON_PADDING;
                    this.icon.hAlign = UIObject.HAlign.Center;
                    this.icon.vAlign = UIObject.VAlign.Top;
                }
                // Only enemy missile turret markers have an alert icon. It sits below a top-edge
                // arrow and above any other arrow.
                if (this.alertIcon != null)
                {
                    if (this.indicator.vAlign == UIObject.VAlign.Top)
                    {
                        this.alertIcon.vAlign = UIObject.VAlign.Bottom;
                        this.alertIcon.pos.Y = ALERT_ICON_OFFSET;
                    }
                    else
                    {
                        this.alertIcon.vAlign = UIObject.VAlign.Top;
                        this.alertIcon.pos.Y = -ALERT_ICON_OFFSET;
                    }
                }
            }
            // Converts to container fractions with Y flipped: (0, 0) gives (0.5, 0.5), and (1, 1)
            // gives (1, 0), the top-right corner.
            this.pos.X = (screenpos.X + 1f) / 2f;
            this.pos.Y = (float)(1.0 - ((double)screenpos.Y + 1.0) / 2.0);
        }

        /// <summary>
        /// Reprojects worldPos with the same visibility test and edge clamping as Update. This
        /// moves the marker each frame without changing the alignments and images DoLayout chose.
        /// </summary>
        public override void Draw(
          SpriteBatch sb,
          Vector2 origin,
          Vector2 containerSize,
          float scale,
          float cumulativeOpacity)
        {
            Vector3 screenPosition = LSystemGame.instance.GetScreenPosition(this.worldPos);
            if (!(screenPosition.X > -1f) || !(screenPosition.X < 1f) || !(screenPosition.Y > -1f) || !(screenPosition.Y < 1f) || !(screenPosition.Z > 0.0f) || !(screenPosition.Z < 1f))
            {
                Vector2 direction = new Vector2(screenPosition.X, screenPosition.Y);
                direction.Normalize();
                if (screenPosition.Z >= 1f)
                    direction *= -1f;
                if (Math.Abs(direction.X) > Math.Abs(direction.Y))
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

        /// <summary>
        /// Structure marks a fixed position of a built entity, Target follows the nearest enemy
        /// entity, and ObjectiveTarget marks an objective.
        /// </summary>
        public enum Type
        {
            Structure,
            Target,
            ObjectiveTarget,
        }
    }
}
