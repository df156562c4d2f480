/*
 * Reports an attack on a named target that failed, carrying the base roll and each modifier so the
 * client can display the breakdown. The server builds the command through Get on one shared
 * instance, and Serialize and Deserialize use the same field order. On the client, Execute
 * resolves both fighters, updates only the attacker's action time and fires a missed-target event.
 * Nothing about the target changes on the client.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Commands
{
	public class BattleAttackMissedTargetCommand : ServerCommand
	{
		/// <summary>
		/// Reused by every call to Get, so each call overwrites the previous fields.
		/// </summary>
		private static readonly BattleAttackMissedTargetCommand _cache =
			new BattleAttackMissedTargetCommand();

		public int AttackerId, TargetId;
		public bool MainHandWeapon, IsCounterAttack;
		public int DisplayActionTime, AttackerActionTime;
		public sbyte BaseRoll;

		public float LuckMod, FlankMod, HitChanceMod,
			DefenseMod, EvasionMod, ResistMod;


		public override byte TypeIdentityByte => PitCommandType.CommandBattleAttackMissedTarget;

		protected override int GetCacheBufferSize()
		{ return 44; }

		
		/// <summary>
		/// The order must mirror Deserialize. On the wire the modifiers run Luck, Flank, HitChance,
		/// Defense, Evasion, Resist.
		/// </summary>
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(AttackerId);
			data.Write(MainHandWeapon);
			data.Write(TargetId);

			data.Write(IsCounterAttack);
			data.Write(BaseRoll);
			data.Write(LuckMod);
			data.Write(FlankMod);
			data.Write(HitChanceMod);
			data.Write(DefenseMod);
			data.Write(EvasionMod);
			data.Write(ResistMod);
			data.Write(DisplayActionTime);
			data.Write(AttackerActionTime);
		}


		public override void Deserialize(IBinaryBuffer data)
		{
			AttackerId = data.GetInt();
			MainHandWeapon = data.GetBool();
			TargetId = data.GetInt();

			IsCounterAttack = data.GetBool();
			BaseRoll = data.GetSByte();
			LuckMod = data.GetFloat();
			FlankMod = data.GetFloat();
			HitChanceMod = data.GetFloat();
			DefenseMod = data.GetFloat();
			EvasionMod = data.GetFloat();
			ResistMod = data.GetFloat();
			DisplayActionTime = data.GetInt();
			AttackerActionTime = data.GetInt();
		}


		public override void Execute(IPitClient client)
		{
			PitBattle battle = client.MyBattle;
			if (battle == null)
				return;

			PitBattleFighters fighters = battle.Fighters;

			FighterInstance attack = fighters.Get(AttackerId);
			if (attack == null)
				return;

			// The target is looked up only to be handed to the event, yet if it is missing, the
			// whole command is still dropped.
			FighterInstance target = fighters.Get(TargetId);
			if (target == null)
				return;

			attack.SetActionTime(AttackerActionTime);

			// A false flag means the attacker's offhand slot.
			WeaponItem weapon = MainHandWeapon ? attack.MainHand : attack.Offhand;
			// The event constructor takes HitChanceMod after ResistMod rather than in wire order,
			// so these arguments are matched by position to that signature.
			FighterMissedTargetEventArgs eventArgs =
				new FighterMissedTargetEventArgs(battle, attack.MyFighter, target.MyFighter, weapon,
				IsCounterAttack, BaseRoll, LuckMod, FlankMod, DefenseMod,
				EvasionMod, ResistMod, HitChanceMod, DisplayActionTime);
			client.FireEvent(eventArgs);
		}


		/// <summary>
		/// The parameters follow the event's order, with hitChanceMod after resistMod. Only the
		/// attacker's action time is read from the fighter here, so set it before calling.
		/// </summary>
		public static BattleAttackMissedTargetCommand Get(
			FighterInstance attacker, FighterInstance target, WeaponItem weapon, bool isCounterAttack,
			int baseRoll, float luckMod, float flankMod, float defenseMod, float evasionMod, float resistMod,
			float hitChanceMod, int displayActionTime)
		{
			_cache.Cache = null;
			_cache.AttackerId = attacker.Id;
			_cache.MainHandWeapon = weapon == attacker.MainHand;

			_cache.TargetId = target.Id;
			_cache.IsCounterAttack = isCounterAttack;
			// baseRoll has to fit in -128..127 to pass through the sbyte cast unchanged.
			_cache.BaseRoll = (sbyte)baseRoll;
			_cache.LuckMod = luckMod;
			_cache.FlankMod = flankMod;
			_cache.HitChanceMod = hitChanceMod;
			_cache.DefenseMod = defenseMod;
			_cache.EvasionMod = evasionMod;
			_cache.ResistMod = resistMod;
			_cache.DisplayActionTime = displayActionTime;
			_cache.AttackerActionTime = attacker.ActionTime;
			return _cache;
		}
	}
}
