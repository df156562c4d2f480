/*
 * Holds a player's item and fighter limits and the number of paid increases each limit has had.
 * Each increase adds 4 to a limit and costs 1000 times the number of that purchase. The
 * CanIncrease properties keep the next limit within its maximum. Every change raises OnChanged,
 * and GetNetCommand refills one reused command from this object.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Players
{
	public class PlayerCaps : SbNetSendable
	{
		public readonly PitPlayer Player;
		public const int FIGHTER_STARTING_MAX = 6;
		public const int ITEM_STARTING_MAX = 15;
		/// <summary>
		/// These maximums are reached exactly in steps of 4: items go 15, 19 ... 123 after 27
		/// increases, and fighters go 6, 10 ... 122 after 29.
		/// </summary>
		public const int ITEM_CAP_MAX = 123;
		public const int FIGHTER_CAP_MAX = 122;
		private int _items = ITEM_STARTING_MAX;
		private int _fighters = FIGHTER_STARTING_MAX;
		private byte _increaseCountItems = 0;
		private byte _increaseCountFighters = 0;

		private SetPlayerCapsCommand _command;


		public PlayerCaps(PitPlayer player)
		{
			Player = player;
		}


		/// <summary>
		/// True while one more step stays within the maximum. At 123 items the next step would be
		/// 127, so this returns false.
		/// </summary>
		public bool CanIncreaseItems
		{ get { return NextItemsCap <= ITEM_CAP_MAX; } }


		public bool CanIncreaseFighters
		{ get { return NextFightersCap <= FIGHTER_CAP_MAX; } }


		/// <summary>
		/// The price of the next purchase: 1000 for the first, 2000 for the second and so on. The
		/// count is stored as a byte.
		/// </summary>
		public int IncreaseItemsCost
		{ get { return (_increaseCountItems + 1) * 1000; } }


		public int IncreaseFightersCost
		{ get { return (_increaseCountFighters + 1) * 1000; } }


		public int NextItemsCap
		{ get { return _items + 4; } }


		public int NextFightersCap
		{ get { return _fighters + 4; } }


		public int Items
		{
			get { return _items; }
			set
			{
				// Out-of-range values are clamped rather than rejected (0 becomes 15, 200 becomes
				// 123), and OnChanged fires only if the clamped value differs.
				if (value < ITEM_STARTING_MAX)
					value = ITEM_STARTING_MAX;

				else if (value > ITEM_CAP_MAX)
					value = ITEM_CAP_MAX;

				if (_items == value)
					return;

				_items = value;
				OnChanged();
			}
		}


		public int Fighters
		{
			get { return _fighters; }
			set
			{
				if (value < FIGHTER_STARTING_MAX)
					value = FIGHTER_STARTING_MAX;

				else if (value > FIGHTER_CAP_MAX)
					value = FIGHTER_CAP_MAX;

				if (_fighters == value)
					return;

				_fighters = value;
				OnChanged();
			}
		}


		public byte IncreaseCountItems
		{
			get { return _increaseCountItems; }
			set
			{
				if (_increaseCountItems == value)
					return;

				_increaseCountItems = value;
				OnChanged();
			}
		}


		public byte IncreaseCountFighters
		{
			get { return _increaseCountFighters; }
			set
			{
				if (_increaseCountFighters == value)
					return;

				_increaseCountFighters = value;
				OnChanged();
			}
		}


		/// <summary>
		/// Adds 4 without any clamp, unlike the Items setter, so callers must check
		/// CanIncreaseItems first. OnChanged is raised without comparing old and new values.
		/// </summary>
		public void IncreaseItems()
		{
			_increaseCountItems++;
			_items = NextItemsCap;
			OnChanged();
		}


		/// <summary>
		/// Likewise unclamped; check CanIncreaseFighters before calling.
		/// </summary>
		public void IncreaseFighters()
		{
			_increaseCountFighters++;
			_fighters = NextFightersCap;
			OnChanged();
		}


		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{ Player.SendTo(session, tested); }


		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{ /* Nothing to see here */ }


		/// <summary>
		/// The single command is created on first use and refilled from this object on every call.
		/// </summary>
		protected override ISbNetCommand GetNetCommand()
		{
			if (_command == null)
				_command = new SetPlayerCapsCommand();
			_command.Set(this);
			return _command;
		}
	}
}
