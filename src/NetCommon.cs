namespace LSystemSpace
{
    /// <summary>
    /// Values shared by the game and the matchmaking server.
    /// </summary>
    public class NetCommon
    {
        /// <summary>
        /// Which level a multiplayer game is played on; sent as a byte. The switcher shows the
        /// values in order as "Any", "Random" and "Choose".
        /// </summary>
        public enum MultiplayerLevel
        {
            NoLevel = 0,
            Random = 1,
            SelectLevel = 2
        }
    }
}
