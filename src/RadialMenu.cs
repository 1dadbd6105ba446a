using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    /// <summary>
    /// Radial build menu with six slots on a ring: five build options plus a cancel slot at
    /// CANCEL_INDEX. Only one instance is expected, since the constructor overwrites the static
    /// Instance.
    /// </summary>
    public class RadialMenu : UIObject
    {
        private const float RADIUS = 320f;
        private const float SELECTION_DISTANCE = 30f;
        private const int NUM_OPTIONS = 6;
        private const int CANCEL_INDEX = 3;

        public static RadialMenu Instance;

        private UIObject glow;
        private Label centerLabel;
        private Label costLabel;
        private int lastSelected = -1;

        /// <summary>
        /// Inverse of ordering, so that reverseOrdering[entityType] gives the menu position. For
        /// example, ordering[2] = 4 gives reverseOrdering[4] = 2.
        /// </summary>
        public int[] reverseOrdering;

        // this is in an arbitrary order specifically for how it becomes visually laid out in the game (updating is in buildEntity() for Player)
        int[] ordering = new int[] { 0, 1, 4, 3, 2 };
        /// <summary>
        /// Indexed by entity type, not by menu position, so lookups go through ordering first.
        /// </summary>
        public bool[] locked = new bool[Entity.ENTITY_BUILDABLE_MAX];

        public RadialMenu()
            : base(Vector2.Zero, Vector2.Zero, UIObject.HAlign.Fill, UIObject.VAlign.Fill, true, ContentType.Structural, "")
        {
            centerLabel = new Label(Vector2.Zero, HAlign.Center, VAlign.Center, "Build", Label.Style.big);
            costLabel = new Label(new Vector2(0f, SELECTION_DISTANCE), HAlign.Center, VAlign.Center, "");

            glow = new UIObject(new Vector2(0f, 0f), new Vector2(1988f / 2f, 1988f / 2f), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Image, "buildringglow");

            InnerElements = new List<UIObject>
                                {
                                    new UIObject(Vector2.Zero, new Vector2(650f, 650f), HAlign.Center, VAlign.Center, false, UIObject.ContentType.Image, "buildring"),
                                    new UIObject(Vector2.Zero, new Vector2(200f, 200f), HAlign.Center, VAlign.Center, false, UIObject.ContentType.Text, "", new List<UIObject> {centerLabel, costLabel}),
                                    glow
                                };

            hidden = true;
            glow.hidden = true;
            glow.rotationorigin = glow.size / 2f;

            float rotationStep = MathHelper.TwoPi / (float)NUM_OPTIONS;
            float theta = 0f; // current angle traversed in 0 to 2PI range

            // ordering must be a permutation of 0..Length-1, or this write goes out of range or
            // leaves gaps.
            reverseOrdering = new int[ordering.Length];
            for(int i = 0; i < ordering.Length; i++)
                reverseOrdering[ordering[i]] = i;

            // here c is the # off interators, and c2 is the current option# for error checking on the cancel icon.
            // not the worlds greatest way to do it but it works and the code is easy to understand
            // it's faster as well than doing a .contains on the whole array every itteration or something so i'm going with it
            for (int c = 0; c < NUM_OPTIONS; c++)
            {
                // c2 is the index into ordering. Once past the cancel slot it is one less than c,
                // because cancel takes a slot on the ring but has no entity.
                int c2 = c;
                // The insert at CANCEL_INDEX shifts the two option icons already added, so they
                // land after it. The list then holds three fixed elements followed by the six ring
                // slots in angular order.
                if (c == CANCEL_INDEX)
                    InnerElements.Insert(CANCEL_INDEX, new UIObject(new Vector2(323f * (float)Math.Sin(theta), -RADIUS * (float)Math.Cos(theta)), new Vector2(100f, 100f), HAlign.Center, VAlign.Center, false,
                                               ContentType.Structural, "iconring",
                                               new List<UIObject>
                                                       {
                                                           new UIObject(Vector2.Zero, new Vector2(60f, 60f),
                                                               HAlign.Center, VAlign.Center, false, ContentType.Image, "cancelicon")
                                                       }));
                else
                {
                    if (c > CANCEL_INDEX)
                        c2--;
                    // Slots sit clockwise from the top, one step of TwoPi/6 = 60 degrees each. The
                    // x radius (323) and y radius (320) differ slightly.
                    InnerElements.Add(new UIObject(new Vector2(323f * (float)Math.Sin(theta), -RADIUS * (float)Math.Cos(theta)), new Vector2(100f, 100f), HAlign.Center, VAlign.Center, false,
                                               ContentType.Structural, "iconring",
                                               new List<UIObject>
                                                       {
                                                           new UIObject(Vector2.Zero, new Vector2(64f, 64f),
                                                               HAlign.Center, VAlign.Center, false, ContentType.Image, Entity.iconNames[ordering[c2]])
                                                       }));
                }

                theta += rotationStep;
            }

            Instance = this;
        }

        public override void Update(float deltaT)
        {
            // update lock icons
            // had to hardcode this because I'm lazy. If you change anything above this will probably break
            for (int i = 0; i < locked.Length; i++)
            {
                // Maps option i to its ring element: 3 fixed elements, plus i, plus 1 to skip the
                // cancel slot. This is only right for options at or after the cancel slot, because
                // j is always at least 3 and so the increment always runs.
                int j = i + 3;
                if (j >= 3) j++;
                if (locked[ordering[i]])
                    InnerElements[j].InnerElements[0].hidden = true;
                else
                    InnerElements[j].InnerElements[0].hidden = false;
            }

            // Visibility is driven entirely by the UI mode and re-evaluated every frame.
            hidden = !(LSystemGame.instance.uiMode == LSystemGame.UIMode.BuildMenu);
        }

        public override void OnMouseOver(MouseState mouseState, MouseState lastMouseState, bool isMouseOver)
        {
            // do something here to tell whether we're selecting something
            // lastSelected and selected are in range of [-1...NUM_OPTIONS]
            // negative 1 indicates no selection is chosen

            float A = mouseState.X - LSystemGame.instance.GraphicsDevice.PresentationParameters.BackBufferWidth / 2;
            // Mouse offset from the screen centre, which is where the ring is drawn.
            float B = mouseState.Y - LSystemGame.instance.GraphicsDevice.PresentationParameters.BackBufferHeight / 2;
            // If dist is zero, the division by dist below is never reached, because the dead zone
            // catches it first.
            float dist = (float)Math.Sqrt(A * A + B * B);

            int selected = -1;
            
            // Inside the small central dead zone nothing is selected, and releasing the button
            // here acts as a cancel.
            if (dist < SELECTION_DISTANCE)
            {
                glow.hidden = true;
            }
            else
            {
                glow.hidden = false;

                // potential for an error here if we're at 90/270 degrees (A = 0) or at 180 (B = 0), but we should be fine since this code seems to be working
                float angle = MathHelper.PiOver2;

                // Asin only covers -90 to 90 degrees, so the left half (A < 0) is mirrored by pi.
                // Adding PiOver2 makes angle 0 point straight up, matching the slot layout.
                if (A >= 0f)
                    angle += (float)Math.Asin(B / dist);
                else
                    angle += (float)(-Math.Asin(B / dist) + Math.PI);

                glow.rotation = angle;

                // Rounds to the nearest slot. The + NUM_OPTIONS before the % keeps the result
                // non-negative. For example, an angle just under 2pi rounds to 6, and 12 % 6 = 0.
                selected = (int)(Math.Round((angle / MathHelper.TwoPi) * NUM_OPTIONS) + NUM_OPTIONS) % NUM_OPTIONS;
                // Snaps the glow to the centre of the chosen slot instead of following the mouse
                // exactly.
                glow.rotation = (float)(selected / (float)NUM_OPTIONS * Math.PI * 2);
            }

            // check if we're over the cancel button and pretend like we're not if we are
            int selected2 = selected;
            // Converts a ring slot to an ordering index by closing the gap left by cancel. For
            // example, slot 4 becomes option 3.
            if (selected2 > CANCEL_INDEX) selected2--; // skip over cancel in ordering
            // A locked option behaves as if nothing is hovered, so it cannot be picked or shown.
            if (selected != -1 && selected != CANCEL_INDEX && selected >= 0 && selected2 < locked.Count() && selected2 < ordering.Length && locked[ordering[selected2]])
            {
                glow.hidden = true;
                selected = -1;
            }

            // Labels are only rewritten when the hovered slot changes, not every frame.
            if (lastSelected != selected)
            {
                if (selected == -1)
                {
                    centerLabel.SetText("Build");
                    centerLabel.pos = Vector2.Zero;
                    costLabel.SetText("");
                }
                else if (selected == CANCEL_INDEX)
                {
                    centerLabel.SetText("Cancel");
                    centerLabel.pos = Vector2.Zero;
                    costLabel.SetText("");
                }
                else
                {
                    centerLabel.SetText(Entity.Names[ordering[selected2]]); // skip over cancel in ordering
                    centerLabel.pos = new Vector2(0f, -20f);
                    costLabel.SetText(Entity.costs[ordering[selected2]] + " energy");
                }
            }

            // doesn't match up exactly with above a lot of the time because the player can move the avatar
            if (mouseState.LeftButton == ButtonState.Released)
            {
                // Releasing the button always closes the menu, even when nothing is selected.
                LSystemGame.instance.uiMode = LSystemGame.UIMode.InGame;
                LSystemGame.instance.shouldTrackNextMovement = false;
                if (selected != -1 && selected != CANCEL_INDEX) // there's not an entity type CANCEL this is just the constant
                {
                    // Builds at the avatar's position at release time, which may differ from where
                    // it was when the menu opened.
                    LSystemGame.instance.UserPlayer.buildEntity(ordering[selected2], LSystemGame.instance.avatar.Position);
                    LSystemGame.instance.selectedEntity = ordering[selected2];
                }
            }

            // Updated after the release handling, so the next frame compares against this frame's
            // hover.
            lastSelected = selected;
        }
    }
}
