/*
 * Tells a client which fighter now has the turn in its current battle. It carries the fighter id,
 * the shot clock and that fighter's remaining special actions. Execute clears every fighter's
 * pending-action flag, counts action times down until the chosen fighter reaches zero, makes that
 * fighter active and then fires a turn event.
 */
using System;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
    public class SetBattleActiveFighterCommand : ServerCommand
    {
        public int FighterId;
        public float ActivePlayerShotClock;
        public byte SpecialActionsRemaining;

        public override byte TypeIdentityByte => PitCommandType.CommandSetBattleActiveFighter;

        protected override int GetCacheBufferSize()
        {
            // 4 bytes for FighterId, 4 for the float shot clock and 1 for the special action
            // count.
            return 9;
        }

        public void Set(PitBattle battle)
        {
            Cache = null;
            // battle.ActiveFighter must be set, since both its Id and its SpecialActionsRemaining
            // are read.
            FighterId = battle.ActiveFighter.Id;
            ActivePlayerShotClock = battle.ActivePlayerShotClock;
            SpecialActionsRemaining = battle.ActiveFighter.SpecialActionsRemaining;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            data.Write(ActivePlayerShotClock);
            data.Write(SpecialActionsRemaining);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
            ActivePlayerShotClock = data.GetFloat();
            SpecialActionsRemaining = data.GetByte();
        }

        public override void Execute(IPitClient client)
        {
            var battle = client.MyBattle;
            // Throws when the client has no current battle.
            if (battle == null) throw new Exception("Client is not in a battle");

            var fighters = battle.Fighters;
            foreach (var fighter in fighters.Values)
            {
                fighter.ClientActionIsPending = false;
            }

            var fTaker = fighters.Get(FighterId);

            // must decrement all other fighter's action times until we get to the fighter we're setting as the new active one
            if (fTaker == null) throw new Exception("No fighter found with ID " + FighterId);
            // Each pass lowers every fighter whose time is above zero by one, and fighters already
            // at zero stay there. Example: with the chosen fighter at 3, another at 5 and a third
            // at 1, three passes leave them at 0, 2 and 0.
            while (fTaker.ActionTime > 0)
            {
                foreach (var fighter in fighters.Values)
                {
                    if (fighter.ActionTime > 0)
                    {
                        fighter.SetActionTime(fighter.ActionTime - 1);
                    }
                }
            }
            
            // The server's count is stored before the fighter is made active and before the event
            // is raised, so event handlers see it.
            fTaker.SpecialActionsRemaining = SpecialActionsRemaining;
            battle.SetActiveFighter(fTaker, ActivePlayerShotClock);

            // The event is fired last, after the battle state is updated. It carries
            // fTaker.MyFighter, not the battle-side fighter object.
            var args = new FighterActiveTurnEventArgs(battle, fTaker.MyFighter);
            client.FireEvent(args);
        }
    }
}
