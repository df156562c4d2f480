/*
 * Gives each guild an event channel collection that starts with four channel types: all, members,
 * combat and chat.
 */
using ThePit.Logic.Events;

namespace ThePit.Logic.Guilds {
	public class GuildChannels : GameEventChannelCollection<PitGuild> {

        public GuildChannels(PitGuild guild) : base(guild) {
            this.Add(GameEventChannelType.GuildAll);
            this.Add(GameEventChannelType.GuildMembers);
            this.Add(GameEventChannelType.GuildCombat);
            this.Add(GameEventChannelType.GuildChat);
        }
    }
}
