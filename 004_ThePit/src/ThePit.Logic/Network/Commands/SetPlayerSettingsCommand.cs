/*
 * Sends one player's four on/off settings to the client. Set copies them from a PlayerSettings
 * object, and Serialize writes the player id followed by the four flags. Deserialize reads them
 * back in the same order, and Execute finds the player by id and overwrites the settings on that
 * player's existing Settings object.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Network.Commands
{
    public class SetPlayerSettingsCommand : ServerCommand
    {
        public SetPlayerSettingsCommand() { }
        
        public int PlayerId;
        public bool ProfanityFilter;
        public bool ChatTimestamps;
        public bool DungeonCameraSnapback;
        public bool AutoJoinBattles;

        public override byte TypeIdentityByte { get { return PitCommandType.CommandSetPlayerSettings; } }

        /// <summary>
        /// Counts 4 bytes for PlayerId and 1 byte for each of the four flags.
        /// </summary>
        protected override int GetCacheBufferSize()
        {
            return 8;
        }

        /// <summary>
        /// Clears Cache before copying, so nothing kept for a previous player's settings is reused.
        /// </summary>
        public void Set(PlayerSettings value)
        {
            Cache = null;
            PlayerId = value.Player.Id;
            ProfanityFilter = value.ProfanityFilter;
            ChatTimestamps = value.ChatTimestamps;
            DungeonCameraSnapback = value.DungeonCameraSnapback;
            AutoJoinBattles = value.AutoJoinBattles;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(PlayerId);
            data.Write(ProfanityFilter);
            data.Write(ChatTimestamps);
            data.Write(DungeonCameraSnapback);
            data.Write(AutoJoinBattles);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            PlayerId = data.GetInt();
            ProfanityFilter = data.GetBool();
            ChatTimestamps = data.GetBool();
            DungeonCameraSnapback = data.GetBool();
            AutoJoinBattles = data.GetBool();
        }

        public override void Execute(IPitClient client)
        {
            // Expects the player to exist on the client. The Settings object is changed in place
            // rather than replaced.
            var dude = client.Players.Get(PlayerId);
            var settings = dude.Settings;
            settings.ProfanityFilter = ProfanityFilter;
            settings.ChatTimestamps = ChatTimestamps;
            settings.DungeonCameraSnapback = DungeonCameraSnapback;
            settings.AutoJoinBattles = AutoJoinBattles;
        }
    }
}
