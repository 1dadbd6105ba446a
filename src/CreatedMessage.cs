/*
 * A log line showing a build icon followed by " created", for a count of one entity type and
 * owner. While this message is young enough, a later CreatedMessage for the same entity and owner
 * merges into a new message whose count is the sum.
 */
using Microsoft.Xna.Framework;

namespace LSystemSpace
{
    public class CreatedMessage : LogMessage
    {
        private int entityID;
        private int count;
        private Player owner;
        /// <summary>
        /// Merging is only allowed while timeLived is at most 3.5 seconds.
        /// </summary>
        private float maxTimeToCombineMessages = 3.5f;

        public CreatedMessage(int entityID, int count, Player owner) : base()
        {
            this.entityID = entityID;
            this.count = count;
            this.owner = owner;

            AddBuildIcon(entityID, count, owner, false);
            AddElement(new Label(Vector2.Zero, UIObject.HAlign.Left, UIObject.VAlign.Center, " created", Label.Style.HUD), defaultColor);
        }

        /// <summary>
        /// Returns null when no merge is possible. Otherwise it returns a fresh message rather than
        /// changing this one. For example, an earlier count of 2 plus an incoming count of 3 gives
        /// a new message with count 5.
        /// </summary>
        public override LogMessage combineWithMessage(LogMessage message)
        {
            if (timeLived > maxTimeToCombineMessages) return null;
            CreatedMessage createdMessage = message as CreatedMessage;
            if (createdMessage != null && createdMessage.owner == owner && createdMessage.entityID == entityID)
            {
                return new CreatedMessage(entityID, count + createdMessage.count, owner);
            }
            return null;
        }
    }
}
