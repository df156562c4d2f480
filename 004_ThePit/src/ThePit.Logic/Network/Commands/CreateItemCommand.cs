/*
 * Server commands that create or refresh items on the client. CreateItemCommand carries the fields
 * every PitItem shares and writes them in a fixed order. CreateEquipmentItemCommand adds an
 * enchant byte after them and CreateConsumableItemCommand adds a type byte; each calls the base
 * first so reading order matches writing order. A subclass's Execute finds or creates the concrete
 * item, lets the base copy the common fields, then sets its own.
 */
using System;
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Commands
{
  public abstract class CreateItemCommand : ServerCommand
	{
		public int ItemId;
		private string _name;
		private RarityType _rarity;
		private byte _maxCondition;
		private byte _condition;
		private byte _level;
		private bool _noDrop;
		private bool _basicItem;
		private int _salePrice;
		/// <summary>
		/// For example, a 10-character name gives a 34-byte estimate.
		/// </summary>
		protected override int GetCacheBufferSize() => 24 + _name.Length;
		protected void Set(PitItem value)
		{
			// Cache is cleared before the fields change, so whatever it held for the previous item
			// is dropped.
			Cache = null;
			ItemId = value.Id;
		  _name = value.Name;
			_rarity = value.Rarity;
			_maxCondition = value.MaxCondition;
			_condition = value.Condition;
			_level = value.Level;
			_noDrop = value.NoDrop;
		  _basicItem = value.BasicItem;
		  _salePrice = value.SalePrice;
    }

		public override void Serialize(IBinaryBuffer data)
		{
      data.Write(ItemId);
			data.Write(_name);
			// Rarity travels as one byte and is cast back in Deserialize, so its enum values must
			// fit in 0 to 255.
			data.Write((byte) _rarity);
			data.Write(_maxCondition);
			data.Write(_condition);
			data.Write(_level);
			data.Write(_noDrop);
		  data.Write(_basicItem);
		  data.Write(_salePrice);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
      ItemId = data.GetInt();
      _name = data.GetString();
			_rarity =(RarityType) data.GetByte();
			_maxCondition = data.GetByte();
			_condition = data.GetByte();
			_level = data.GetByte();
			_noDrop = data.GetBool();
		  _basicItem = data.GetBool();
		  _salePrice = data.GetInt();
		}

		protected void Execute(IPitClient client, PitItem value)
		{
			value.Name = _name;
			value.Rarity = _rarity;
			value.MaxCondition = _maxCondition;
			value.Condition = _condition;
			value.Level = _level;
			value.NoDrop = _noDrop;
		  value.BasicItem = _basicItem;
		  value.SalePrice = _salePrice;
		}
  }

  public abstract class CreateEquipmentItemCommand : CreateItemCommand
  {
    private EnchantType Enchant;
    /// <summary>
    /// Adds the enchant on top of the shared item fields; the protected Execute overload applies it
    /// after the base fields are copied.
    /// </summary>
    protected void Set(EquipmentItem value)
    {
      base.Set(value);
      Enchant = value.Enchant;
    }

    public override void Serialize(IBinaryBuffer data)
		{
			base.Serialize(data);

			data.Write((byte) Enchant);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			base.Deserialize(data);
			Enchant = (EnchantType) data.GetByte();
		}

		protected void Execute(IPitClient client, EquipmentItem value)
		{
			base.Execute(client, value);

			value.Enchant = Enchant;
		}
	}

  public class CreateConsumableItemCommand : CreateItemCommand
	{
    public override byte TypeIdentityByte => PitCommandType.CommandCreateConsumableItem;
    public ConsumableType Type;
		public void Set(ConsumableItem value)
		{
			base.Set(value);
			Type = value.Type;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			base.Serialize(data);
			data.Write((byte) Type);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			base.Deserialize(data);
			Type = (ConsumableType) data.GetByte();
		}


		public override void Execute(IPitClient client)
		{
			// If the id is unknown or belongs to an item of another class, a new ConsumableItem is
			// created and added under that id.
			if (!(client.Items.Get(ItemId) is ConsumableItem item))
			{
        item = new ConsumableItem() { Id = ItemId };
        client.Items.Add(item);
      }

			Execute(client, item);
			// Type is set last, after the common fields are in place. Its setter recomputes the
			// category and raises OnChanged.
			item.Type = Type;
		}
  }
}
