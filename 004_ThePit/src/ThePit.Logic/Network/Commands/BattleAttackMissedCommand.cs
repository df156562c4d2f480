/*
 * Announces an attack that missed without naming any target. Only the attacker's id, which hand's
 * weapon was used and the attacker's new action time travel. Get fills the shared instance on the
 * server; on the client, Execute updates the attacker's action time and fires a missed event.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Commands
{
	public class BattleAttackMissedCommand : ServerCommand
	{
		private static readonly BattleAttackMissedCommand _cache =
			new BattleAttackMissedCommand();

		public int AttackerId, ActionTime;
		public bool MainHandWeapon;


		public override byte TypeIdentityByte => PitCommandType.CommandBattleAttackMissed;

		/// <summary>
		/// Two 4-byte ints and the one-byte flag, matching what Serialize writes.
		/// </summary>
		protected override int GetCacheBufferSize()
		{ return 2 * 4 + 1; }

		
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(AttackerId);
			data.Write(MainHandWeapon);
			data.Write(ActionTime);
		}


		public override void Deserialize(IBinaryBuffer data)
		{
			AttackerId = data.GetInt();
			MainHandWeapon = data.GetBool();
			ActionTime = data.GetInt();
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

			// This is the only state the command changes on the client.
			attack.SetActionTime(ActionTime);

			WeaponItem weapon = MainHandWeapon ? attack.MainHand : attack.Offhand;
			FighterAttackMissedEventArgs eventArgs =
				new FighterAttackMissedEventArgs(battle, attack.MyFighter, weapon, ActionTime);
			client.FireEvent(eventArgs);
		}


		/// <summary>
		/// Returns the one shared instance, so its fields reflect only the latest call. ActionTime
		/// is read from the attacker at this moment, so update it first. Any weapon other than the
		/// main hand is sent as the offhand.
		/// </summary>
		public static BattleAttackMissedCommand Get(FighterInstance attacker, WeaponItem weapon)
		{
			_cache.Cache = null;
			_cache.AttackerId = attacker.Id;
			_cache.MainHandWeapon = weapon == attacker.MainHand;
			_cache.ActionTime = attacker.ActionTime;
			return _cache;
		}
	}
}
