/*
 * Text label that copies the network manager's current message into its own text on every update.
 */
using Microsoft.Xna.Framework;

namespace LSystemSpace
{
    public class NetworkStatus : Label
    {
        public NetworkStatus Instance;

        public NetworkStatus()
            : base(Vector2.Zero, HAlign.Center, VAlign.Center, "")
        {
            
        }

        public override void Update(float deltaT)
        {
            this.SetText(NetworkManager.Instance.NetworkMessage);
        }
    }
}
