/*
 * A GameEvent that completes when the avatar comes within distance of a location (MoveTo) or moves
 * farther than distance from it (MoveAway). MoveToHidden works like MoveTo but shows no marker:
 * the constructor records showTarget from the type it was given, then stores the type as MoveTo.
 * Init adds an ObjectiveTarget effect when the marker is shown, and Update marks it destroyed on
 * completion.
 */
using Microsoft.Xna.Framework;

namespace LSystemSpace
{
    public class MoveObjective : GameEvent
    {
        public enum MoveType { MoveTo, MoveAway, MoveToHidden };

        public const float MOVE_COMPLETE_DISTANCE = 10f;
        public const float START_FADE_DISTANCE = 50f;

        private Vector3 location;
        public Vector3 Location
        {
            get { return location; }
        }
        
        private MoveType moveType;
        private float distance;
        private bool showTarget;
        public bool ShowTarget
        {
            get { return showTarget; }
        }
        private ObjectiveTarget target;
        
        public MoveObjective(Vector3 location, MoveType moveType, float distance)
        {
            this.location = location;
            this.moveType = moveType;
            this.distance = distance;
            showTarget = moveType == MoveType.MoveTo;
            if (moveType == MoveType.MoveToHidden)
            {
                this.moveType = MoveType.MoveTo;
            }
        }

        public override void Init()
        {
            base.Init();

            if (showTarget)
            {
                target = new ObjectiveTarget(location);
                LSystemGame.instance.effects.Add(target);
            }
        }

        public override void Update(float deltaT)
        {
            base.Update(deltaT);

            // While there is no avatar, neither objective can make progress.
            if (LSystemGame.instance.avatar != null)
            {
                Vector3 avatarPos = LSystemGame.instance.avatar.Position;
                if (moveType == MoveType.MoveTo)
                {
                    float dist = (avatarPos - location).Length();
                    // Strictly less than, so standing exactly at distance does not complete the
                    // objective.
                    if (dist < distance)
                    {
                        Complete();
                        if (showTarget)
                        {
                            target.destroyed = true;
                        }
                    }
                }
                else if (moveType == MoveType.MoveAway)
                {
                    // Comparing squared lengths skips the square root and gives the same answer
                    // for a non-negative distance.
                    if ((avatarPos - location).LengthSquared() > distance * distance)
                    {
                        Complete();
                    }
                }
            }
        }
    }
}
