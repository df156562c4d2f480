/*
 * Tells the client that a squad moved in a direction. Set fills the squad id and direction, which
 * travel as an int and a byte. Execute records the direction on the client-side squad and raises
 * ShowSquadMoveEventArgs, ignoring squads the client does not know.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
    public class ShowSquadMoveCommand : ServerCommand
    {
        public int SquadId;
        public Direction Dir;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandShowSquadMove; }
        }

        protected override int GetCacheBufferSize()
        {
            // 4 bytes of SquadId and 1 byte of Direction.
            return 5;
        }

        public void Set(PitSquad squad, Direction dir)
        {
            Cache = null;
            SquadId = squad.Id;
            Dir = dir;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(SquadId);
            data.Write((byte) Dir);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            SquadId = data.GetInt();
            Dir = (Direction) data.GetByte();
        }

        public override void Execute(IPitClient client)
        {
            var squad = client.Squads.Get(SquadId);
            if (ReferenceEquals(squad, null)) return;

            // The direction is stored before the event fires, so handlers already see it as
            // LastMoveDirection.
            squad.Client.LastMoveDirection = Dir;
            var args = new ShowSquadMoveEventArgs(squad, Dir);
            client.FireEvent(args);
        }
    }
}
