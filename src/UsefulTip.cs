/*
 * A bottom-centred panel showing one tip picked at random from a fixed list. The constructor
 * builds a multiline label with a "Tip:" prefix and publishes the panel through the static
 * instance. ShowTip chooses a tip, writes it into that label and resizes the panel around it. A
 * loaded level with a positive numTips limits the choice to the first entries of the list.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LSystemSpace
{
    public class UsefulTip:UIObject
    {
        /// <summary>
        /// Set by the constructor, so it refers to the most recently built panel.
        /// </summary>
        public static UsefulTip instance;

        /// <summary>
        /// One generator per panel, reused on every ShowTip call.
        /// </summary>
        Random r = new Random();

        /// <summary>
        /// Order matters, because a level can restrict choices to the first numTips entries.
        /// Entries near the top are the only ones such levels show. The list holds 21 tips.
        /// </summary>
        public string[] tips = { "After building something through the build menu, you can keep clicking to build more.",
                                 "Past a certain point, each additional Energy Node gives less and less energy. Keep an eye on your income.",
                                 "You can tap the space bar while moving to get a speed boost.",
                                 "You can hold the right mouse button to see the entire level at once.",
                                 "You can use the scroll wheel to bring the camera closer or further away.",
                                 "As an alternative to the build menu, you can use the number keys to choose a structure, and click with the left mouse button to build.",
                                 "You don't have to build all of your Energy Nodes in one place. On larger maps, it can be better to spread them around the level.",
                                 "It takes at least 2 Turrets to destroy a structure.",
                                 "Turrets always target the closest enemy structure. If something is built closer to them, they will change targets.",
                                 "If your Turrets attack from the right angle, you can sometimes destroy structures that would otherwise be protected by Black Holes.",
                                 "Black Holes won't be targeted by Turrets directly, but their gravitational pull protects nearby structures.",
                                 "Sentinels are cheap and strong. They can be useful for drawing enemy fire away from weaker structures.",
                                 "Sentinels can be used offensively if you are careful not to build within an enemy Sentinel's range.",
                                 "It's usually a good idea to build Energy Nodes as quickly as you can at the start of a match.",
                                 "Missile Launchers won't activate if they are being hit by even a single Turret. Try to build them somewhere safe.",
                                 "Missile Launchers target the enemy structure that was closest at the time that they were created.",
                                 "A single Turret will stop a newly-built Sentinel or Missile Launcher from activating.",
                                 "Turrets can't completely destroy a Black Hole -- only weaken it. To destroy a Black Hole, use Sentinels or Missile Launchers.",
                                 "If you have a lot of Energy Nodes bunched together, try to build something in between you and the enemy so that a Missile Launcher can't target your Energy Nodes from a safe position.",
                                 "If you lose a large portion of your Energy Nodes early on, it's probably a good idea to restart and try again.",
                                 "A Black Hole's gravitational gets stronger as it gains health and weakens as it loses health." };

        /// <summary>
        /// The panel sits 60 above the bottom centre. It starts with zero size until ShowTip
        /// measures the text.
        /// </summary>
        public UsefulTip()
            : base(new Vector2(0,-60), Vector2.Zero, HAlign.Center, VAlign.Bottom, false, ContentType.Image, "squaredarkener")
        {
            instance = this;
            
            // The label is 700 wide, shifted 35 right, and starts empty. Its "Tip:" child sits 70
            // to its left.
            MultilineLabel tipLabel = new MultilineLabel(new Vector2(35,0), 700, HAlign.Center, VAlign.Center, "", Label.Style.body);
            tipLabel.InnerElements.Add(new Label(new Vector2(-70,0), HAlign.Left, VAlign.Top, "Tip:", Label.Style.body));
            
            // ShowTip reads InnerElements[0] as this label, so the label must remain the first
            // inner element.
            this.InnerElements.Add(tipLabel);
        }

        public void ShowTip()
        {
            // By default any of the 21 tips can be chosen.
            int numTips = tips.Length;

            // With no level, or a level numTips of 0 or less, all tips are eligible. With numTips
            // 3, r.Next(3) yields 0, 1 or 2, so only the first three tips appear.
            if (LSystemGame.instance.level != null && LSystemGame.instance.level.numTips > 0)
            {
                numTips = LSystemGame.instance.level.numTips;
            }

            ((Label)InnerElements[0]).SetText(tips[r.Next(numTips)]);
            // The panel wraps the label with 140 of horizontal and 60 of vertical padding. For
            // example, a 700×90 label gives an 840×150 panel.
            size = InnerElements[0].size + new Vector2(140, 60);
        }
    }
}
