/*
 * Carries the result of an attack that damaged a target from the server to the client. On the
 * server, Get fills one shared instance, and Serialize writes its fields in a fixed order. On the
 * client, Deserialize reads them back in that same order, and Execute updates both fighters'
 * action times and the target's health and facing. Execute then fires a damaged-target event that
 * carries the roll and every modifier. A command whose battle, attacker or target can't be found
 * on the client is dropped without effect.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Commands
{
	public class BattleAttackDamagedTargetCommand : ServerCommand
	{
		/// <summary>
		/// Every call to Get returns this same instance and overwrites the previous call's fields,
		/// so a caller must be finished with the returned command before calling Get again.
		/// </summary>
		private static readonly BattleAttackDamagedTargetCommand _cache =
			new BattleAttackDamagedTargetCommand();

		public int AttackerId, TargetId;
		public bool MainHandWeapon, IsCounterAttack;
		public int Damage, DisplayActionTime, AttackerActionTime;
		public sbyte BaseRoll;
		public byte StunDuration;
		public float LuckMod, FlankMod, HitChanceMod,
			DefenseMod, EvasionMod, ResistMod;
		
		/// <summary>
		/// The target's state after the hit, which Execute copies onto the client's fighter.
		/// </summary>
		public int TargetHealth, TargetActionTime;
		public Direction TargetFacing;


		public override byte TypeIdentityByte => PitCommandType.CommandBattleAttackDamagedTarget;

		protected override int GetCacheBufferSize()
		{ return 62; }

		
		/// <summary>
		/// The write order must match Deserialize field for field. Adding, removing or reordering a
		/// field on only one side misaligns every value read after it.
		/// </summary>
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(AttackerId);
			data.Write(MainHandWeapon);
			data.Write(TargetId);

			data.Write(IsCounterAttack);
			data.Write(Damage);
			data.Write(BaseRoll);
			data.Write(LuckMod);
			data.Write(FlankMod);
			data.Write(HitChanceMod);
			data.Write(DefenseMod);
			data.Write(EvasionMod);
			data.Write(ResistMod);
			data.Write(DisplayActionTime);
			data.Write(AttackerActionTime);
			data.Write(StunDuration);

			data.Write(TargetHealth);
			data.Write(TargetActionTime);
			data.Write((byte)TargetFacing);
		}


		public override void Deserialize(IBinaryBuffer data)
		{
			AttackerId = data.GetInt();
			MainHandWeapon = data.GetBool();
			TargetId = data.GetInt();

			IsCounterAttack = data.GetBool();
			Damage = data.GetInt();
			BaseRoll = data.GetSByte();
			LuckMod = data.GetFloat();
			FlankMod = data.GetFloat();
			HitChanceMod = data.GetFloat();
			DefenseMod = data.GetFloat();
			EvasionMod = data.GetFloat();
			ResistMod = data.GetFloat();
			DisplayActionTime = data.GetInt();
			AttackerActionTime = data.GetInt();
			StunDuration = data.GetByte();

			TargetHealth = data.GetInt();
			TargetActionTime = data.GetInt();
			TargetFacing = (Direction)data.GetByte();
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

			// The server's action times, health and facing replace the client's before the event
			// fires, so listeners already see the state after the attack.
			attack.SetActionTime(AttackerActionTime);

			target.SetActionTime(TargetActionTime);
			target.SetHealth(TargetHealth);
			target.Facing = TargetFacing;

			// Only a flag travels on the wire. The weapon is looked up here from the attacker's
			// own slots, so a false flag always means the offhand.
			WeaponItem weapon = MainHandWeapon ? attack.MainHand : attack.Offhand;
			FighterDamagedTargetEventArgs eventArgs =
				new FighterDamagedTargetEventArgs(battle, attack.MyFighter, target.MyFighter, weapon,
				IsCounterAttack, Damage, BaseRoll, LuckMod, FlankMod, HitChanceMod,
				DefenseMod, EvasionMod, ResistMod, DisplayActionTime, StunDuration, TargetHealth);
			client.FireEvent(eventArgs);
		}


		/// <summary>
		/// Builds the command on the server. The attacker's and target's action times and the
		/// target's facing are read from the fighters at this moment, so they must be updated
		/// before Get is called. The target's health, by contrast, comes from the targetHealth
		/// argument.
		/// </summary>
		public static BattleAttackDamagedTargetCommand Get(
			FighterInstance attacker, FighterInstance target, WeaponItem weapon,
			bool isCounterAttack, int damage, int baseRoll, float luckMod, float flankMod, float hitChanceMod,
			float defenseMod, float evasionMod, float resistMod, int displayActionTime, byte stunDuration, int targetHealth)
		{
			_cache.Cache = null;
			_cache.AttackerId = attacker.Id;
			// Any weapon other than the attacker's main hand is sent as the offhand.
			_cache.MainHandWeapon = weapon == attacker.MainHand;
			_cache.IsCounterAttack = isCounterAttack;

			_cache.TargetId = target.Id;
			_cache.Damage = damage;
			// baseRoll must lie in -128..127 to survive the sbyte cast; for example, 200 would
			// arrive as -56.
			_cache.BaseRoll = (sbyte)baseRoll;
			_cache.LuckMod = luckMod;
			_cache.FlankMod = flankMod;
			_cache.HitChanceMod = hitChanceMod;
			_cache.DefenseMod = defenseMod;
			_cache.EvasionMod = evasionMod;
			_cache.ResistMod = resistMod;
			_cache.DisplayActionTime = displayActionTime;
			_cache.AttackerActionTime = attacker.ActionTime;
			_cache.StunDuration = stunDuration;

			_cache.TargetHealth = targetHealth;
			_cache.TargetActionTime = target.ActionTime;
			_cache.TargetFacing = target.Facing;
			return _cache;
		}
	}
}
