/*
 * Sets which squad a squad follows on the client. Set reads the ids from server squads, Serialize
 * sends the two ints, and Execute creates a placeholder squad when the id is unknown before
 * setting its follow target.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Commands
{
    public class SetSquadStateFollowTargetCommand : ServerCommand
    {
        public int SquadId;
        public int TargetId;

        public override byte TypeIdentityByte => PitCommandType.CommandSetSquadStateFollowTarget;

        protected override int GetCacheBufferSize()
            => (sizeof(int) * 2);

        public void Set(PitSquad squad, PitSquad target)
        {
            this.Cache = null;
            this.SquadId = squad.Id;
            // A null target is sent as int.MinValue; Execute looks that id up like any other and
            // passes whatever Get returns.
            this.TargetId = target == null ? int.MinValue : target.Id;
        }
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.SquadId);
            data.Write(this.TargetId);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.SquadId = data.GetInt();
            this.TargetId = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            var squad = client.Squads.Get(SquadId);
            if (squad == null)
            {
                // An unknown squad is created on the spot with just its id, so the follow state is
                // not dropped when this command arrives before the squad.
                squad = new PitSquad(false)
                {
                    Id = SquadId,
                };
                client.Squads.Add(squad);
            }
            {
                var target = client.Squads.Get(TargetId);

                squad.State.SetFollowTarget(target, false);
            }
        }
    }
}
