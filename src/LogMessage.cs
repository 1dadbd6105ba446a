/*
 * Builds one HUD log entry as a chain of colored labels and icons, and fades it out over time.
 * AddElement places the first field at X 100 and nests each later field inside the previous one.
 * AddBuildIcon composes an entity icon, an optional strike-out and a count through those calls.
 * The static color helpers derive player colors blended toward the default white. Update advances
 * the entry's age and sets opacity and shouldBeRemoved from it, and combineWithMessage lets a
 * subclass merge with another message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
	//Individual log message (extend this to create unique types of message)
    public class LogMessage : UIObject
    {
		
        public const int HEIGHT = 40;
        /// <summary>
        /// Also the blend target and the alpha that BlendColor uses.
        /// </summary>
        public static Color defaultColor = new Color(255, 255, 255, 192);
		
		const int WIDTH = 450;
        const int ICON_SIZE = 30;
		const int STRIKEOUT_SIZE = 35;

        /// <summary>
        /// Starts at 0.9 rather than 0, so with startFade 3.75 and lifetime 7.5 the entry stays
        /// opaque for 2.85 seconds of updates and is flagged for removal after 6.6.
        /// </summary>
        protected float timeLived = 0.9f;
        float lifetime = 7.5f;
        float startFade = 3.75f;

        public bool shouldBeRemoved = false;

        UIObject lastElement = null;//Last element in the message

        public LogMessage(String message)
            : base(Vector2.Zero, new Vector2(WIDTH, HEIGHT), HAlign.Right, VAlign.Top, false, ContentType.Image, "logentry")
        {
            AddElement(new Label(Vector2.Zero, HAlign.Left, VAlign.Center, message, Label.Style.HUD), defaultColor);
        }
		
		public LogMessage() 
			: base(Vector2.Zero, new Vector2(WIDTH, HEIGHT), HAlign.Right, VAlign.Top, false, ContentType.Image, "logentry")
		{

		}
		
		public void AddElement(UIObject element, Color color)//Add a field to the message
        {
            element.color = color;
            // The first field is added directly to the message and offset 100 pixels from the
            // left.
            if (lastElement == null)
            {
                element.pos.X = 100;
                InnerElements.Add(element);
            }
            else
            {
                //Append the new field into the last UIObject in the message to ensure they're left justified
                lastElement.InnerElements.Add(new UIObject(Vector2.Zero, Vector2.Zero, UIObject.HAlign.Left, UIObject.VAlign.Center, false, ContentType.Structural, "", new List<UIObject> { element }));
            }
            // lastElement is the field itself, not its wrapper, so the next field nests inside
            // this one.
            lastElement = element;
        }

        protected void AddBuildIcon(int entityID, int count, Player owner, bool drawX)//Convenient method to add an icon to describe an entity in the log
        {
            Color color = defaultColor;
            Color strikeOutColor = defaultColor;

            UIObject strikeOut = null;

            // With no owner, the icon and the count keep the default color.
            if (owner != null)
            {
                color = owner.color;
                color = BlendColor(color);
            }

            if (drawX)
            {
                String strikeOutIconName = "strikeout";

                // The strike-out color depends on whose entity it is. A user-owned entity gets the
                // other player's color, one with another owner gets the user's color with alpha
                // raised in colour-blind mode, and an unowned one gets a faint default.
                if (owner == LSystemGame.instance.UserPlayer)
                {
                    strikeOutColor = GetBadColor(false);
                    strikeOutColor.A = 192;
                }
                else if (owner != null)
                {
                    strikeOutColor = GetGoodColor(false);
                    if (Settings.Instance.COLOUR_BLIND_MODE)
                        strikeOutColor.A = 192;
                    else
                        strikeOutColor.A = 128;
                }
                else
                {
                    strikeOutColor.A = 64;
                }
                strikeOut = new UIObject(Vector2.Zero, new Vector2(STRIKEOUT_SIZE, STRIKEOUT_SIZE), UIObject.HAlign.Left, UIObject.VAlign.Center, false, ContentType.Image, strikeOutIconName);
                AddElement(strikeOut, strikeOutColor);
            }
            UIObject icon = new UIObject(Vector2.Zero, new Vector2(ICON_SIZE, ICON_SIZE), UIObject.HAlign.Left, UIObject.VAlign.Center, false, ContentType.Image, Entity.iconNames[entityID]);

            if (drawX)
            {
                // The icon sits centered inside the strike-out image instead of becoming the next
                // field, so the count label nests in the strike-out.
                strikeOut.InnerElements.Add(icon);
                icon.color = color;
                icon.hAlign = HAlign.Center;

                // A struck-out user entity gets its count in the other player's blended color, and
                // one owned by someone else gets the user's; an unowned one keeps the default.
                if (owner == LSystemGame.instance.UserPlayer)
                {
                    color = GetBadColor(true);
                }
                else if (owner != null)
                {
                    color = GetGoodColor(true);
                }
            }
            else
            {
                AddElement(icon, color);
            }

            Label countLabel = new Label(Vector2.Zero, HAlign.Left, VAlign.Center, "x" + count, Label.Style.HUD);
            AddElement(countLabel, color);
        }

        public static Color GetGoodColor(bool blend)//Get the color of the user's player
        {
            Color res = LSystemGame.instance.UserPlayer.color;
            return blend ? BlendColor(res) : res;
        }

        public static Color GetBadColor(bool blend)//Get the color of the other player
        {
            // (index + 1) % 2 picks the other of two players: user index 0 gives 1, and 1 gives 0.
            Color res = LSystemGame.instance.players[(LSystemGame.instance.userPlayerIndex + 1) % 2].color;
            return blend ? BlendColor(res) : res;
        }

        public static Color BlendColor(Color color)//Blend a color with white
        {
            // Moves each channel 20 percent toward defaultColor, so a channel of 0 becomes 51 and
            // 200 becomes 211; alpha is always replaced with 192.
            float blendFactor = 0.2f;
            color.R = (byte)(defaultColor.R*blendFactor + color.R*(1-blendFactor));
            color.G = (byte)(defaultColor.G*blendFactor + color.G*(1-blendFactor));
            color.B = (byte)(defaultColor.B*blendFactor + color.B*(1-blendFactor));
            color.A = defaultColor.A;
            return color;
        }

        public override void Update(float deltaT)
        {
            timeLived += deltaT;
            if (timeLived > startFade)
            {
                // Opacity falls linearly from 1 to 0 between startFade and lifetime; for example,
                // timeLived 5.625 gives 1 - 1.875 / 3.75 = 0.5.
                opacity = Math.Max(0, 1 - (timeLived - startFade) / (lifetime - startFade));
            }

            if (timeLived >= lifetime)
            {
                shouldBeRemoved = true;
            }
            base.Update(deltaT);
        }
		
		/// <summary>
		/// The base version never combines and always returns null.
		/// </summary>
		public virtual LogMessage combineWithMessage(LogMessage message)
		{
			return null;
		}
    }

    public class NotEnoughEnergyMessage : LogMessage
    {
        public NotEnoughEnergyMessage()
        {
            AddElement(new Label(Vector2.Zero, UIObject.HAlign.Left, UIObject.VAlign.Center, "Not enough energy", Label.Style.HUD), GetBadColor(true));
        }

        public override LogMessage combineWithMessage(LogMessage message)
        {
            NotEnoughEnergyMessage notEnoughEnergyMessage = message as NotEnoughEnergyMessage;
            // Returns a fresh instance, whose timer starts over at 0.9, when both messages are
            // not-enough-energy messages.
            if (notEnoughEnergyMessage != null)
                return new NotEnoughEnergyMessage();

            return null;
        }
    }
}
