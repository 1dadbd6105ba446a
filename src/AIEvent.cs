/*
 * Applies the difficulty, aggressive-defender flag and locked-item flags to the AI in player slot
 * 1 when the event starts, then completes at once, so it takes no game time. If that slot is not a
 * HeuristicAIplayer, the settings are skipped but the event still completes.
 */
namespace LSystemSpace
{
    public class AIEvent : GameEvent
    {
        bool[] lockedItems;
        HeuristicAIplayer.Difficulty difficulty;
        bool aggressiveDefenders;
        public AIEvent(HeuristicAIplayer.Difficulty difficulty, bool aggressiveDefenders, bool[] lockedItems)
        {
            this.difficulty = difficulty;
            this.aggressiveDefenders = aggressiveDefenders;
            this.lockedItems = lockedItems;
        }
        public override void Init()
        {
            base.Init();
            HeuristicAIplayer p = LSystemGame.instance.players[1] as HeuristicAIplayer;
            if (p != null)
            {
                p.SetDifficulty(difficulty);
                p.shouldBuildAggressiveDefenders = aggressiveDefenders;
                p.lockedItems = lockedItems;
            }
            Complete();
        }
    }
}
