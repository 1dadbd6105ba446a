using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    /// <summary>
    /// A player of a lock-step network game. Both machines build its entities on the same turn:
    /// its own builds are queued and sent to the peer, the peer's arrive through AddCommand.
    /// </summary>
    public class NetworkedPlayer : Player
    {
        List<BuildCommand> commands = new List<BuildCommand>();

        public NetworkedPlayer(float startingEnergy, LSystemGame parent, string name, string possessiveName, Color color) : base(startingEnergy, parent, name, possessiveName, color) { }

        public void AddCommand(BuildCommand command)
        {
            commands.Add(command);
        }

        /// <summary>
        /// Queues the build for this turn instead of building now. NetworkManager runs a turn's
        /// commands when the turn after it ends, on both machines, which is when the placeholder
        /// shown meanwhile expires (turnCreated + 2).
        /// </summary>
        public override bool buildEntity(int whichEntity, Vector3 position)
        {
            if (!canBuildEntity(whichEntity))
                return base.buildEntity(whichEntity, position); //reports not enough energy

            BuildCommand command = new BuildCommand();
            command.turn = NetworkManager.Instance.currentTurn;
            command.whichEntity = whichEntity;
            command.fPos = new FVector3(position);

            AddCommand(command);
            NetworkManager.Instance.SendBuildCommand(command);
            LSystemGame.instance.placeholders.Add(new Placeholder(position, whichEntity, this));
            return true;
        }

        /// <summary>
        /// Builds the commands scheduled for a turn, in the order they were queued; energy is
        /// checked and spent here, so both machines spend it alike.
        /// </summary>
        public void ExecuteCommands(int turn)
        {
            foreach (BuildCommand command in commands.FindAll(c => c.turn == turn))
            {
                base.buildEntity(command.whichEntity, command.fPos.toVector3());
            }
            commands.RemoveAll(c => c.turn == turn);
        }
    }
}
