/*
 * Objective that completes on the first Update in which player 0's energy reaches energyGoal or
 * goes past it.
 */
namespace LSystemSpace
{
    public class SaveObjective : GameEvent
    {
        float energyGoal;
        public SaveObjective(float energyGoal)
        {
            this.energyGoal = energyGoal;
        }

        public override void Update(float deltaT)
        {
            if (LSystemGame.instance.players[0].energy >= energyGoal)
            {
                Complete();
            }
            base.Update(deltaT);
        }
    }
}
