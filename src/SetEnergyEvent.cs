/*
 * One-shot event: Init sets the chosen player's energy and completes straight away, so it never
 * waits on Update.
 */
namespace LSystemSpace
{
    public class SetEnergyEvent : GameEvent
    {
        float energy;
        int playerIndex;
        public SetEnergyEvent(float energy, int playerIndex)
        {
            this.energy = energy;
            this.playerIndex = playerIndex;
        }


        public override void Init()
        {
            // Runs before Complete because base.Init clears the complete flag.
            base.Init();
            LSystemGame.instance.players[playerIndex].energy = energy;
            Complete();
        }
    }
}
