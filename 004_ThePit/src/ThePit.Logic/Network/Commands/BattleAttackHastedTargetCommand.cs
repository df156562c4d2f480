/*
 * Carries the result of one attack on a hasted target from server to client. Get fills a single
 * shared instance from the live fighters and the weapon used. Serialize and Deserialize move the
 * fields in one fixed order. On the client, Execute finds both fighters in the current battle,
 * applies the server's action times and raises a FighterHastedTargetEventArgs that also carries
 * the target's current health.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
	public class BattleAttackHastedTargetCommand : ServerCommand
	{
	    /// <summary>
	    /// Returns the one static instance after overwriting all of its fields, so an object
	    /// returned by an earlier call changes too; finish with one result before calling Get
	    /// again.
	    /// </summary>
	    public static BattleAttackHastedTargetCommand Get(FighterInstance attacker, FighterInstance target, WeaponItem weapon, int haste, int baseRoll,
	        float luckMod, float hitChanceMod, int displayActionTime)
	    {
	        _cache.Cache = null;
	        _cache.AttackerId = attacker.Id;
	        // Only a flag is sent for the weapon: any weapon other than attacker.MainHand is sent
	        // as false, and the client reads that back as attacker.Offhand.
	        _cache.MainHandWeapon = weapon == attacker.MainHand;
	        _cache.TargetId = target.Id;
	        // haste must lie in 0–255 and baseRoll in -128–127 to arrive unchanged after these
	        // casts.
	        _cache.Haste = (byte)haste;
	        _cache.BaseRoll = (sbyte)baseRoll;
	        _cache.LuckMod = luckMod;
	        _cache.HitChanceMod = hitChanceMod;
	        _cache.DisplayActionTime = displayActionTime;
	        _cache.AttackerActionTime = attacker.ActionTime;
	        _cache.TargetActionTime = target.ActionTime;
	        return _cache;
	    }

	    private static readonly BattleAttackHastedTargetCommand _cache = new BattleAttackHastedTargetCommand();

	    public int AttackerId;
	    public bool MainHandWeapon;
		public int TargetId;
		public byte Haste;
		public sbyte BaseRoll;
		public float LuckMod;
		public float HitChanceMod;
		public int DisplayActionTime;
		public int AttackerActionTime;
        public int TargetActionTime;

        public override byte TypeIdentityByte => PitCommandType.CommandBattleAttackHastedTarget;
		protected override int GetCacheBufferSize()
		{
			return 34;
		}
		/// <summary>
		/// Deserialize must read the same fields, with the same types, in this same order, or every
		/// later value is misread.
		/// </summary>
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(AttackerId);
		    data.Write(MainHandWeapon);
			data.Write(TargetId);
			data.Write(Haste);
			data.Write(BaseRoll);
			data.Write(LuckMod);
			data.Write(HitChanceMod);
			data.Write(DisplayActionTime);
			data.Write(AttackerActionTime);
		    data.Write(TargetActionTime);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			AttackerId = data.GetInt();
		    MainHandWeapon = data.GetBool();
			TargetId = data.GetInt();
			Haste = data.GetByte();
			BaseRoll = data.GetSByte();
			LuckMod = data.GetFloat();
			HitChanceMod = data.GetFloat();
            DisplayActionTime = data.GetInt();
		    AttackerActionTime = data.GetInt();
		    TargetActionTime = data.GetInt();
        }
		public override void Execute(IPitClient client)
		{
			PitBattle battle = client.MyBattle;
			// Missing battle or fighter ends the command quietly, with no event raised.
			if(battle == null) return;

			PitBattleFighters fighters = battle.Fighters;

			FighterInstance attacker = fighters.Get(AttackerId);
			if (attacker == null) return;

			FighterInstance target = fighters.Get(TargetId);
			if (target == null) return;

			// Action times are applied before the event fires, so handlers already see the
			// server's values.
			attacker.SetActionTime(AttackerActionTime);
		    target.SetActionTime(TargetActionTime);

			WeaponItem weapon = MainHandWeapon ? attacker.MainHand : attacker.Offhand;
			FighterHastedTargetEventArgs args = new FighterHastedTargetEventArgs(battle, attacker.MyFighter, target.MyFighter, weapon, Haste, BaseRoll, LuckMod, HitChanceMod, DisplayActionTime, 
				target.Health);
			client.FireEvent(args);
		}
	}
}
