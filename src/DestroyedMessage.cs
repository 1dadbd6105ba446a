/*
 * Builds a log entry showing an entity's build icon and count, followed by "destroyed". It is
 * colored as a loss when the user player owned the entity, as a gain for any other owner, and in
 * the default color when there is no owner. Two such entries merge into one with the summed count
 * while the existing one is at most three seconds old.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public class DestroyedMessage : LogMessage
    {
        private int entityID;
        private int count;
        private Player owner;
        private float maxTimeToCombineMessages;

        public DestroyedMessage(int entityID, int count, Player owner)
        {
            this.maxTimeToCombineMessages = 3f;
            this.entityID = entityID;
            this.count = count;
            this.owner = owner;
            Color color;
            if (owner == LSystemGame.instance.UserPlayer)
            {
                color = LogMessage.GetBadColor(true);
            }
            else if (owner == null)
            {
                color = LogMessage.defaultColor;
            }
            else
            {
                color = LogMessage.GetGoodColor(true);
            }
            this.AddBuildIcon(entityID, count, owner, true);
            this.AddElement(new Label(Vector2.Zero, UIObject.HAlign.Left, UIObject.VAlign.Center, " destroyed", Label.Style.HUD), color);
        }

        public override LogMessage combineWithMessage(LogMessage message)
        {
            if (this.timeLived > this.maxTimeToCombineMessages)
                return null;
            if (message is DestroyedMessage)
            {
                DestroyedMessage destroyedMessage = message as DestroyedMessage;
                // Same owner and same entity type: entries for 2 and 3 destroyed combine into a
                // fresh message counting 5.
                if (destroyedMessage.owner == this.owner && destroyedMessage.entityID == this.entityID)
                    return new DestroyedMessage(this.entityID, this.count + destroyedMessage.count, this.owner);
            }
            return null;
        }
    }
}
