/*
 * Completes a game event once the time summed from Update exceeds the given delay; Init resets the
 * timer so the event can run again.
 */
namespace LSystemSpace
{
    public class DelayEvent : GameEvent//Simple delay event
    {
        float delay;
        float currentTime;

        public DelayEvent(float delay)
        {
            this.delay = delay;
        }

        public override void Init()
        {
            currentTime = 0;
            base.Init();
        }

        public override void Update(float deltaT)
        {
            base.Update(deltaT);
            currentTime += deltaT;
            if (currentTime > delay)
            {
                Complete();
            }
        }
    }
}
