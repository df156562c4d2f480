/*
 * Reports a weapon attack that healed its target. On the server, Get fills a shared instance;
 * Serialize and Deserialize move the fields in the same order; and on the client, Execute applies
 * them and fires a healed-target event. Compared with the damage command, it carries only the luck
 * and hit-chance modifiers and no counter or stun data. It also updates only the attacker's action
 * time and the target's health.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Commands
{
	public class BattleAttackHealedTargetCommand : ServerCommand
	{
		/// <summary>
		/// Shared by every call to Get, so each call overwrites the fields of the previous one.
		/// </summary>
		private static readonly BattleAttackHealedTargetCommand _cache =
			new BattleAttackHealedTargetCommand();

		public int AttackerId, TargetId;
		public bool MainHandWeapon;
		public int Damage, DisplayActionTime, AttackerActionTime;
		public sbyte BaseRoll;

		public float LuckMod, HitChanceMod;
		
		public int TargetHealth;


		public override byte TypeIdentityByte => PitCommandType.CommandBattleAttackHealedTarget;

		/// <summary>
		/// Six 4-byte ints, two 4-byte floats, the bool and the sbyte add up to 34, which is
		/// exactly what Serialize writes.
		/// </summary>
		protected override int GetCacheBufferSize()
		{ return 34; }

		
		/// <summary>
		/// Must stay in step with Deserialize, field for field.
		/// </summary>
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(AttackerId);
			data.Write(MainHandWeapon);
			data.Write(TargetId);

			data.Write(Damage);
			data.Write(BaseRoll);
			data.Write(LuckMod);
			data.Write(HitChanceMod);
			data.Write(DisplayActionTime);
			data.Write(AttackerActionTime);

			data.Write(TargetHealth);
		}


		public override void Deserialize(IBinaryBuffer data)
		{
			AttackerId = data.GetInt();
			MainHandWeapon = data.GetBool();
			TargetId = data.GetInt();

			Damage = data.GetInt();
			BaseRoll = data.GetSByte();
			LuckMod = data.GetFloat();
			HitChanceMod = data.GetFloat();
			DisplayActionTime = data.GetInt();
			AttackerActionTime = data.GetInt();

			TargetHealth = data.GetInt();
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

			FighterInstance target = fighters.Get(TargetId);
			if (target == null)
				return;

			attack.SetActionTime(AttackerActionTime);

			// The target's facing and action time are left alone here, unlike with a damaging hit.
			target.SetHealth(TargetHealth);

			// A false flag resolves to the attacker's offhand slot on this client.
			WeaponItem weapon = MainHandWeapon ? attack.MainHand : attack.Offhand;
			FighterHealedTargetEventArgs eventArgs =
				new FighterHealedTargetEventArgs(battle, attack.MyFighter, target.MyFighter, weapon,
				Damage, BaseRoll, LuckMod, HitChanceMod, DisplayActionTime, TargetHealth);
			client.FireEvent(eventArgs);
		}


		/// <summary>
		/// Unlike the damage command, the target's health is read from target.Health, so the heal
		/// must already be applied before Get is called. The attacker's action time is likewise
		/// read at this moment.
		/// </summary>
		public static BattleAttackHealedTargetCommand Get(
			FighterInstance attacker, FighterInstance target, WeaponItem weapon,
			int damage, int baseRoll, float luckMod, float hitChanceMod, int displayActionTime)
		{
			_cache.Cache = null;
			_cache.AttackerId = attacker.Id;
			_cache.MainHandWeapon = weapon == attacker.MainHand;

			_cache.TargetId = target.Id;
			_cache.Damage = damage;
			// baseRoll must fit in -128..127, or the sbyte cast changes its value.
			_cache.BaseRoll = (sbyte)baseRoll;
			_cache.LuckMod = luckMod;
			_cache.HitChanceMod = hitChanceMod;
			_cache.DisplayActionTime = displayActionTime;
			_cache.AttackerActionTime = attacker.ActionTime;

			_cache.TargetHealth = target.Health;
			return _cache;
		}
	}
}
