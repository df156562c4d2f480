/*
 * Moves one fighter across the battle map in a dash. Get records the fighter's id, facing,
 * destination node and action time into a shared instance. Serialize and Deserialize carry these
 * in a fixed order, with facing and action as single bytes. On the client, Execute repositions the
 * fighter on the map, applies its action time and raises FighterDashEventArgs.
 */
using System;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
	public class BattleFighterDashedCommand : ServerCommand
	{
	    /// <summary>
	    /// Fills and returns the one static instance, so each call overwrites the previous result;
	    /// node coordinates must be within 0–255 to fit the byte fields.
	    /// </summary>
	    public static BattleFighterDashedCommand Get(FighterInstance fighter, BattleNode targetNode, int displayActionTime,
	        FighterAction action)
	    {
	        _cache.Cache = null;
	        _cache.FighterId = fighter.Id;
	        _cache.Facing = fighter.Facing;
	        _cache.TargetX = (byte)targetNode.X;
	        _cache.TargetY = (byte)targetNode.Y;
	        _cache.DisplayActionTime = displayActionTime;
	        _cache.ActionTime = fighter.ActionTime;
	        _cache.Action = action;
	        return _cache;
	    }

	    private static readonly BattleFighterDashedCommand _cache = new BattleFighterDashedCommand();

	    public int FighterId;
	    public Direction Facing;
	    public byte TargetX;
	    public byte TargetY;
	    public int DisplayActionTime;
	    public int ActionTime;
	    public FighterAction Action;

        public override byte TypeIdentityByte => PitCommandType.CommandBattleFighterDashed;
		protected override int GetCacheBufferSize()
		{
			return 16;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write((byte)Facing);
			data.Write(TargetX);
			data.Write(TargetY);
			data.Write(DisplayActionTime);
		    data.Write(ActionTime);
		    // The action is sent as one byte and cast back on read, so FighterAction values must
		    // fit in 0–255.
		    data.Write((byte)Action);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			Facing = (Direction)data.GetByte();
			TargetX = data.GetByte();
			TargetY = data.GetByte();
            DisplayActionTime = data.GetInt();
		    ActionTime = data.GetInt();
		    Action = (FighterAction) data.GetByte();
        }
		public override void Execute(IPitClient client)
		{
			PitBattle battle = client.MyBattle;
			if (battle == null) return;

			PitBattleFighters fighters = battle.Fighters;
			FighterInstance f = fighters.Get(FighterId);
			if (f == null) return;

			f.Facing = Facing;

			// The start node is cleared before the target is set, so a dash that ends where it
			// began, say from (3,4) to (3,4), still leaves the fighter standing on that node.
			BattleNode start = f.MyLoc;
			BattleNode target = battle.Map.GetNode(TargetX, TargetY);

			start?.SetFighter(null);
		    target.SetFighter(f);
			f.MyLoc = target;

			// The action time is set before the event, so handlers see the fighter at its new node
			// and time.
			f.SetActionTime(ActionTime);

			FighterDashEventArgs args = new FighterDashEventArgs(battle, f.MyFighter, DisplayActionTime, Action);
            client.FireEvent(args);
		}
	}
}
