/*
 * Holds one fighter's four equipment slots and keeps each item's location in step with the slot it
 * occupies. Each slot setter swaps the field, releases the old item's location if it still names
 * this fighter, points the new item at the fighter and raises OnChanged. Remove reuses that
 * bookkeeping, and RemoveAll repeats it in one pass with a single OnChanged. Stat and resist
 * totals are summed across the slots, counting a broken item's penalties but not its bonuses. When
 * the object is sent to a session, the equipped items go first, then the fighter, then a reused
 * SetFighterEquipmentCommand filled from this object.
 */
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Items;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Fighters
{
	public class FighterEquipment : SbNetSendable
	{
		/// <summary>
		/// Passed to each item's location when the item is equipped, and compared against to decide
		/// whether an unequipped item's location should be cleared.
		/// </summary>
		public readonly PitFighter Fighter;

		private WeaponItem _mainHand;
		private WeaponItem _offhand;
		private ArmorItem _armor;
		private TrinketItem _trinket;
		
		/// <summary>
		/// Created on the first send and reused afterwards; GetNetCommand refills it from the
		/// current slots each time.
		/// </summary>
		private SetFighterEquipmentCommand _command;

		public WeaponItem MainHand
		{
			get => _mainHand;
			set
			{
				// Equal references return early, so reassigning the same item raises no change.
				if (_mainHand == value)
					return;

				var oldItem = _mainHand;
				_mainHand = value;
				
				// The old item's location is cleared only while it still points at this fighter,
				// so an item already moved elsewhere keeps its new location.
				if (oldItem != null)
				{
					if (oldItem.Location.Fighter == Fighter)
						oldItem.Location.Remove();
				}

				if (_mainHand != null)
					_mainHand.Location.Set(Fighter);

				// The Offhand, Armor and Trinket setters follow the same steps in the same order.
				OnChanged();
			}
		}

		public WeaponItem Offhand
		{
			get => _offhand;
			set
			{
				if (_offhand == value)
					return;

				var oldItem = _offhand;
				_offhand = value;

				if (oldItem != null)
				{
					if (oldItem.Location.Fighter == Fighter)
						oldItem.Location.Remove();
				}

				if (_offhand != null)
					_offhand.Location.Set(Fighter);

				OnChanged();
			}
		}

		public ArmorItem Armor
		{
			get => _armor;
			set
			{
				if (_armor == value)
					return;

				var oldItem = _armor;
				_armor = value;

				if (oldItem != null)
				{
					if (oldItem.Location.Fighter == Fighter)
						oldItem.Location.Remove();
				}

				if (_armor != null)
					_armor.Location.Set(Fighter);

				OnChanged();
			}
		}

		public TrinketItem Trinket
		{
			get => _trinket;
			set
			{
				if (_trinket == value)
					return;

				var oldItem = _trinket;
				_trinket = value;

				if (oldItem != null)
				{
					if (oldItem.Location.Fighter == Fighter)
						oldItem.Location.Remove();
				}

				if (_trinket != null)
					_trinket.Location.Set(Fighter);

				OnChanged();
			}
		}

		public FighterEquipment(PitFighter fighter)
		{
			Fighter = fighter;
		}

		/// <summary>
		/// Matches by reference in slot order; null, or an item not equipped here, yields
		/// EquipmentSlot.NULL.
		/// </summary>
		public EquipmentSlot GetSlot(EquipmentItem item)
		{
			if (item == null)
				return EquipmentSlot.NULL;

			if (item == _mainHand)
				return EquipmentSlot.MainHandWeapon;
			if (item == _offhand)
				return EquipmentSlot.OffhandWeapon;
			if (item == _armor)
				return EquipmentSlot.Armor;
			if (item == _trinket)
				return EquipmentSlot.Trinket;

			return EquipmentSlot.NULL;
		}

		/// <summary>
		/// Unlike GetSlot, this throws EnumValueException for EquipmentSlot.NULL or any unlisted
		/// value instead of returning null.
		/// </summary>
		public EquipmentItem Get(EquipmentSlot slot)
		{
			switch (slot)
			{
				case EquipmentSlot.MainHandWeapon:
					return _mainHand;
				case EquipmentSlot.OffhandWeapon:
					return _offhand;
				case EquipmentSlot.Armor:
					return _armor;
				case EquipmentSlot.Trinket:
					return _trinket;
				default:
					throw new EnumValueException();
			}
		}

		/// <summary>
		/// The comparison is strict, so an item whose Level equals the argument does not count.
		/// </summary>
		public bool HasItemOverLevel(int level)
		{
			return
				(_mainHand != null && _mainHand.Level > level) ||
				(_armor != null && _armor.Level > level) ||
				(_offhand != null && _offhand.Level > level) ||
				(_trinket != null && _trinket.Level > level);
		}

		public bool Contains(EquipmentItem item)
		{
			if (item == null)
				return false;

			return item == _mainHand || item == _offhand || item == _armor || item == _trinket;
		}

		public bool GetHasAny()
		{
			return _mainHand != null || _offhand != null || _armor != null || _trinket != null;
		}

		/// <summary>
		/// True when any equipped item has a Condition of zero or below.
		/// </summary>
		public bool GetHasDamaged()
		{
			return
				(_mainHand != null && _mainHand.Condition <= 0) ||
				(_offhand != null && _offhand.Condition <= 0) ||
				(_armor != null && _armor.Condition <= 0) ||
				(_trinket != null && _trinket.Condition <= 0);
		}

		/// <summary>
		/// Only checks whether the weapon fits with the current hands; it equips nothing, and item
		/// must not be null. A two-handed weapon needs both hands empty. A one-hander is refused
		/// while either slot holds a two-hander, when it is an offhand weapon and the offhand is
		/// taken, or when both hands are full. Example: a one-handed main weapon with an empty
		/// offhand accepts another one-handed, non-offhand weapon.
		/// </summary>
		internal bool CanEquipNow(WeaponItem item, out string errorMsg)
		{
			if (item.IsTwoHanded)
			{
				if(_mainHand != null)
				{
					errorMsg = "Must unequip main weapon first!";
					return false;
				}

				if(_offhand != null)
				{
					errorMsg = "Must unequip offhand weapon first!";
					return false;
				}
			}
			else
			{
				if (_mainHand != null && _mainHand.IsTwoHanded)
				{
					errorMsg = "Must unequip main weapon first!";
					return false;
				}

				if (_offhand != null && _offhand.IsTwoHanded)
				{
					errorMsg = "Must unequip offhand weapon first!";
					return false;
				}

				if (item.IsOffhand && _offhand != null)
				{
					errorMsg = "Must unequip offhand weapon first!";
					return false;
				}

				if (_mainHand != null && _offhand != null)
				{
					errorMsg = "Must unequip a weapon first!";
					return false;
				}
			}

			errorMsg = null;
			return true;
		}
		
		/// <summary>
		/// Negative values always count, but positive ones count only while Condition is above
		/// zero. Example: a broken item (Condition 0) carrying +5 on one stat and -2 on another
		/// adds 0 to the first and -2 to the second.
		/// </summary>
		public float GetStat(StatType stat)
		{
			float result = 0;

			if (_mainHand != null)
			{
				float value = _mainHand.Stats.Get(stat);

				if (value < 0 || _mainHand.Condition > 0)
					result += value;
			}

			if (_offhand != null)
			{
				float value = _offhand.Stats.Get(stat);

				if (value < 0 || _offhand.Condition > 0)
					result += value;
			}

			if (_armor != null)
			{
				float value = _armor.Stats.Get(stat);

				if (value < 0 || _armor.Condition > 0)
					result += value;
			}

			if (_trinket != null)
			{
				float value = _trinket.Stats.Get(stat);

				if (value < 0 || _trinket.Condition > 0)
					result += value;
			}

			return result;
		}

		/// <summary>
		/// Applies the same rule as GetStat to each item's resist against the given damage type.
		/// </summary>
		public float GetResist(DamageType damage)
		{
			float result = 0;

			if (_mainHand != null)
			{
				float value = _mainHand.GetResist(damage);

				if (value < 0 || _mainHand.Condition > 0)
					result += value;
			}

			if (_offhand != null)
			{
				float value = _offhand.GetResist(damage);

				if (value < 0 || _offhand.Condition > 0)
					result += value;
			}

			if (_armor != null)
			{
				float value = _armor.GetResist(damage);

				if (value < 0 || _armor.Condition > 0)
					result += value;
			}

			if (_trinket != null)
			{
				float value = _trinket.GetResist(damage);

				if (value < 0 || _trinket.Condition > 0)
					result += value;
			}

			return result;
		}

		/// <summary>
		/// Locations are cleared before the fields are nulled, because GetAll reads the fields.
		/// Setting the fields directly raises OnChanged once instead of once per slot.
		/// </summary>
		public void RemoveAll()
		{
			foreach (EquipmentItem item in GetAll())
				item.Location.Remove();

			_mainHand = null;
			_offhand = null;
			_armor = null;
			_trinket = null;
			
			OnChanged();
		}

		/// <summary>
		/// Goes through the slot setters, so the item's location is released and OnChanged is
		/// raised. Returns false for null or for an item not equipped here.
		/// </summary>
		public bool Remove(EquipmentItem item)
		{
			if (item == null)
				return false;
			if (item == _mainHand)
				MainHand = null;
			else if (item == _offhand)
				Offhand = null;
			else if (item == _armor)
				Armor = null;
			else if (item == _trinket)
				Trinket = null;
			else
				return false;

			return true;
		}

		/// <summary>
		/// Yields only occupied slots, in main hand, offhand, armor, trinket order; with nothing
		/// equipped it yields nothing.
		/// </summary>
		public System.Collections.Generic.IEnumerable<EquipmentItem> GetAll()
		{
			if (_mainHand != null) yield return _mainHand;
			if (_offhand != null) yield return _offhand;
			if (_armor != null) yield return _armor;
			if (_trinket != null) yield return _trinket;
		}

		protected override void PreSendTo(ISbServerSession session, System.Collections.Generic.HashSet<ISbNetSendable> tested)
		{
			if (_mainHand != null)
				_mainHand.SendTo(session, tested);
			if (_offhand != null)
				_offhand.SendTo(session, tested);
			if (_armor != null)
				_armor.SendTo(session, tested);
			if (_trinket != null)
				_trinket.SendTo(session, tested);

			Fighter.SendTo(session, tested); // Send the fighter after their inventory
		}

		protected override void PostSendTo(ISbServerSession session, System.Collections.Generic.HashSet<ISbNetSendable> tested)
		{
		}

		/// <summary>
		/// Returns the same instance on every call, so a caller that kept an earlier result sees it
		/// overwritten.
		/// </summary>
		protected override ISbNetCommand GetNetCommand()
		{
			if (_command == null)
				_command = new SetFighterEquipmentCommand();

			_command.Set(this);

			return _command;
		}
	}
}
