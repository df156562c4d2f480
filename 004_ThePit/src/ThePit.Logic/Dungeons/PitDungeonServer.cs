/*
 * Server-side dungeon settings: event bonus flags, lock state, a required gate key and two
 * comma-separated whitelists, one of player names and one of guild names. Each whitelist setter
 * parses its text into a lowercase set that HasAccess checks once the dungeon is locked.
 */
using System;
using System.Collections.Generic;
using ThePit.Logic.Players;

namespace ThePit.Logic.Dungeons
{
	public class PitDungeonServerComponent
	{
		public bool EventXpBonus;
		public bool EventLootBonus;
		public bool EventGuildBonus;
		public bool AlwaysShowQuickTravel;
		public bool NoQuests;
		public bool NoTreasureHunts;
		public bool IsLocked;
		public string DungeonTemplateId;
		public string RequiredGateKey;
		public bool IsStartingDungeon;

		private string _accessWhitelist;
		private HashSet<string> _accessWhitelistHash;
		private string _guildWhitelist;
		private HashSet<string> _guildWhitelistHash;

		public string AccessWhitelist
		{
			get { return _accessWhitelist; }

			set
			{
				if (_accessWhitelist == value)
				{
					return;
				}

				_accessWhitelist = value;
				// "Alice, Bob,," becomes {"alice", "bob"}; null or empty text drops the set so no
				// name matches.
				if (!string.IsNullOrEmpty(_accessWhitelist))
				{
					_accessWhitelistHash = new HashSet<string>();
					string[] names = _accessWhitelist.Split(new [] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					foreach (string name in names)
					{
						_accessWhitelistHash.Add(name.ToLower().Trim());
					}
				}
				else
				{
					_accessWhitelistHash = null;
				}
			}
		}

		public string GuildWhitelist
		{
			get { return _guildWhitelist; }

			set
			{
				if (_guildWhitelist == value)
				{
					return;
				}

				_guildWhitelist = value;
				if (!string.IsNullOrEmpty(_guildWhitelist))
				{
					_guildWhitelistHash = new HashSet<string>();
					string[] names = _guildWhitelist.Split(new [] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					foreach (string name in names)
					{
						_guildWhitelistHash.Add(name.ToLower().Trim());
					}
				}
				else
				{
					_guildWhitelistHash = null;
				}
			}
		}

		public bool HasAccess(PitPlayer player)
		{
			if (player == null)
			{
				return false;
			}

			// AI players and staff pass before any lock or key test.
			if (player.IsAI)
			{
				return true;
			}

			if (player.StaffMember)
			{
				return true;
			}

			// An unlocked dungeon needs only the gate key, if one is set, and ignores both
			// whitelists.
			if (!IsLocked)
			{
				return (string.IsNullOrEmpty(RequiredGateKey) || player.Keychain.Contains(RequiredGateKey));
			}

			// The player's name is lowercased but not trimmed before the lookup.
			if (_accessWhitelistHash != null && _accessWhitelistHash.Contains(player.Name.ToLower()))
			{
				return true;
			}

			if (player.Guild != null && _guildWhitelistHash != null && _guildWhitelistHash.Contains(player.Guild.Name.ToLower()))
			{
				return true;
			}

			return false;
		}
	}
}
