/*
 * Ties a quest tracker to its guild and supplies the network command that sends the tracker's
 * state. When the tracker is sent to a session, the guild is sent as well, and one command object
 * is reused for every send.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Guilds;

public class GuildQuestTracker : QuestTracker
{
    public readonly PitGuild Guild;

    public GuildQuestTracker(PitGuild guild)
    {
        Guild = guild;
    }

    private SetGuildQuestTrackerCommand _command;

    /// <summary>
    /// The shared tested set is passed on, so the guild's own send can use the same set of
    /// already-handled objects.
    /// </summary>
    protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
    {
        Guild.SendTo(session, tested);
    }

    protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
    {
    }

    protected override ISbNetCommand GetNetCommand()
    {
        // The command is created on first use and then refilled from this tracker on each call, so
        // it always carries the current progress.
        _command ??= new SetGuildQuestTrackerCommand();
        _command.Set(this);
        return _command;
    }
}
