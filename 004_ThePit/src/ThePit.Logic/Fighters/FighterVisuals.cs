/*
 * Holds a fighter's appearance settings and derives portrait file names and URLs from them. Each
 * setter stores a changed value and calls OnChanged, which this class overrides to drop all six
 * cached portrait strings before the base notification; the getters rebuild and cache them on next
 * use. Changing PortraitVersion also records the new active file name on the owning player for
 * non-AI heroes. When the object is sent, the fighter goes first and a reused
 * SetFighterVisualsCommand is filled from this object.
 */
using System;
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Items;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Fighters
{
	public class FighterVisuals : SbNetSendable
	{
		public readonly PitFighter Fighter;

		private RaceType _race;
		private SexType _sex;
		private bool _showHelm;
		private bool _showVanity;
		private byte _skinColor;
		private byte _hairColor;
		private byte _hairType;
		private byte _portraitVersion;
		private FighterPortraitPedestal _pedestal;
		private byte _pose;
		private byte _portraitBackground;

		private SetFighterVisualsCommand _command;

		/// <summary>
		/// Cached portrait names and URLs; a null or empty value means not yet built, and
		/// ClearPortraitCache resets all six.
		/// </summary>
		private string _activePortraitName;
		private string _previousPortraitName;
		private string _defaultPortraitName;
		private string _activePortraitUrl;
		private string _previousPortraitUrl;
		private string _defaultPortraitUrl;

		/// <summary>
		/// Version 0 means there is no uploaded portrait. Above 1, a previous version (the version
		/// minus one) also exists to fall back to.
		/// </summary>
		public bool HasActivePortrait => _portraitVersion > 0;
		public bool HasFallbackPortrait => _portraitVersion > 1;

		public RaceType Race
		{
			get => _race;
			set
			{
				if (_race == value)
					return;

				_race = value;
				OnChanged();
			}
		}

		public SexType Sex
		{
			get => _sex;
			set
			{
				if (_sex == value)
					return;

				_sex = value;
				OnChanged();
			}
		}

		public bool ShowHelm
		{
			get => _showHelm;
			set
			{
				if (_showHelm == value)
					return;

				_showHelm = value;
				OnChanged();
			}
		}

		public bool ShowVanity
		{
			get => _showVanity;
			set
			{
				if (_showVanity == value)
					return;

				_showVanity = value;
				OnChanged();
			}
		}

		public byte SkinColor
		{
			get => _skinColor;
			set
			{
				if (_skinColor == value)
					return;

				_skinColor = value;
				OnChanged();
			}
		}

		public byte HairColor
		{
			get => _hairColor;
			set
			{
				if (_hairColor == value)
					return;

				_hairColor = value;
				OnChanged();
			}
		}

		public byte HairType
		{
			get => _hairType;
			set
			{
				if (_hairType == value)
					return;

				_hairType = value;
				OnChanged();
			}
		}

		public byte PortraitVersion
		{
			get => _portraitVersion;
			set
			{
				if (_portraitVersion == value)
					return;

				_portraitVersion = value;
				// OnChanged runs first so the cache is cleared; otherwise GetActivePortraitName
				// below would return the old version's name instead of building the new one.
				OnChanged();

				if (HasActivePortrait && Fighter.Type == FighterType.Hero && !Fighter.IsAI)
					Fighter.Player.LastHeroPortraitFileName = GetActivePortraitName();
			}
		}

		public FighterPortraitPedestal Pedestal
		{
			get => _pedestal;
			set
			{
				if (_pedestal == value)
					return;

				_pedestal = value;
				OnChanged();
			}
		}

		public byte Pose
		{
			get => _pose;
			set
			{
				if (_pose == value)
					return;

				_pose = value;
				OnChanged();
			}
		}

		public byte PortraitBackground
		{
			get => _portraitBackground;
			set
			{
				if (_portraitBackground == value)
					return;

				_portraitBackground = value;
				OnChanged();
			}
		}

		public FighterVisuals(PitFighter fighter)
		{
			Fighter = fighter;
		}

		public string GetActivePortraitName()
		{
			if (!string.IsNullOrEmpty(_activePortraitName))
				return _activePortraitName;

			// Example: fighter Id 42 at version 3 gives "fighter_42_3.jpg".
			_activePortraitName = "fighter_" + Fighter.Id + "_" + _portraitVersion + ".jpg";
			return _activePortraitName;
		}

		public string GetPreviousPortraitName()
		{
			if (!string.IsNullOrEmpty(_previousPortraitName))
				return _previousPortraitName;

			// For Id 42 at version 3 this is "fighter_42_2.jpg"; check HasFallbackPortrait before
			// relying on it.
			_previousPortraitName = "fighter_" + Fighter.Id + "_" + (_portraitVersion - 1) + ".jpg";
			return _previousPortraitName;
		}

		public string GetDefaultPortraitName()
		{
			if (!string.IsNullOrEmpty(_defaultPortraitName))
				return _defaultPortraitName;

			// Non-AI heroes share one fixed default file; every other fighter gets a name built
			// from race, sex, armor number and variant.
			if (Fighter.Type == FighterType.Hero && !Fighter.IsAI)
			{
				_defaultPortraitName = "portrait_default.jpg";
				return _defaultPortraitName;
			}

			// Example: Id -7 gives variant 1.
			int variantNo = Math.Abs(Fighter.Id) % 3; // There are currently 3 variants.

			int typeArmorNo;
			// Types not listed take their armor number from the equipped armor, which is why
			// OnArmorChanged must clear this cache.
			switch (Fighter.Type)
			{
				default:
					typeArmorNo = GetDefaultPortraitArmorId(Fighter.Armor);
					break;
				case FighterType.Mage:
				case FighterType.Healer:
					typeArmorNo = 0; // Cloth
					break;
				case FighterType.Archer:
				case FighterType.Rogue:
					typeArmorNo = 1; // Leather
					break;
				case FighterType.Warrior:
					typeArmorNo = 2; // Mail
					break;
				case FighterType.Paladin:
					typeArmorNo = 3; // Plate
					break;
			}

			_defaultPortraitName = "fighter_default_" + _race + "_" + _sex + "_" + typeArmorNo + "_" + variantNo + ".jpg";
			// Lowercasing the whole name also lowercases the race and sex enum names. For a
			// Warrior with Id 7, the name ends in "_2_1.jpg".
			_defaultPortraitName = _defaultPortraitName.ToLower();

			return _defaultPortraitName;
		}

		public string GetActivePortraitUrl()
		{
			if (!string.IsNullOrEmpty(_activePortraitUrl))
				return _activePortraitUrl;

			string fileName = GetActivePortraitName();
			// Built from the cached file name and the server id, so it changes whenever the active
			// name does.
			_activePortraitUrl = "https://www.game-host.example/dire/portraits/" + PitConstants.ServerId + "/" + fileName;
			return _activePortraitUrl;
		}

		public string GetPreviousPortraitUrl()
		{
			if (!string.IsNullOrEmpty(_previousPortraitUrl))
				return _previousPortraitUrl;

			string fileName = GetPreviousPortraitName();
			_previousPortraitUrl = "https://www.game-host.example/dire/portraits/" + PitConstants.ServerId + "/" + fileName;
			return _previousPortraitUrl;
		}

		public string GetDefaultPortraitUrl()
		{
			if (!string.IsNullOrEmpty(_defaultPortraitUrl))
				return _defaultPortraitUrl;

			string fileName = GetDefaultPortraitName();
			// Unlike the active and previous URLs, this one does not include the server id.
			_defaultPortraitUrl = "https://files.game-host.example/hodassets/defaultportraits/" + fileName;
			return _defaultPortraitUrl;
		}

		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			Fighter.SendTo(session, tested);
		}

		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
		}

		protected override ISbNetCommand GetNetCommand()
		{
			if (_command == null)
				_command = new SetFighterVisualsCommand();

			_command.Set(this);

			return _command;
		}

		/// <summary>
		/// Writes fields directly, so only one OnChanged is raised and the PortraitVersion side
		/// effect on the player is skipped. Fighter is not copied.
		/// </summary>
		public void CopyFrom(FighterVisuals other)
		{
			_race = other._race;
			_sex = other._sex;
			_showHelm = other._showHelm;
			_showVanity = other._showVanity;
			_skinColor = other._skinColor;
			_hairColor = other._hairColor;
			_hairType = other._hairType;
			_portraitVersion = other._portraitVersion;
			_pedestal = other._pedestal;
			_pose = other._pose;
			_portraitBackground = other._portraitBackground;

			OnChanged();
		}

		/// <summary>
		/// Clears the cache without calling OnChanged, so no change notification is raised when
		/// only the armor changed.
		/// </summary>
		internal void OnArmorChanged()
		{
			ClearPortraitCache();
		}

		protected override void OnChanged()
		{
			ClearPortraitCache();
			base.OnChanged();
		}

		private void ClearPortraitCache()
		{
			_activePortraitName = null;
			_previousPortraitName = null;
			_defaultPortraitName = null;
			_activePortraitUrl = null;
			_previousPortraitUrl = null;
			_defaultPortraitUrl = null;
		}

		/// <summary>
		/// Null armor and any unlisted armor type fall back to 0, the same number as cloth.
		/// </summary>
		private static int GetDefaultPortraitArmorId(ArmorItem armor)
		{
			if (armor == null)
				return 0;

			switch (armor.Type)
			{
				default:
				case ArmorType.Cloth:
					return 0;
				case ArmorType.Leather:
					return 1;
				case ArmorType.Mail:
					return 2;
				case ArmorType.Plate:
					return 3;
			}
		}
	}
}
