/*
 * Ties a quest tracker to its player and supplies the network command that sends the tracker's
 * state. When the tracker is sent to a session, the player is sent as well, and one command object
 * is reused for every send.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Players;

public class PlayerQuestTracker : QuestTracker
{
    public readonly PitPlayer Player;

    public PlayerQuestTracker(PitPlayer player)
    {
        Player = player;
    }

    private SetPlayerQuestTrackerCommand _command;

    /// <summary>
    /// Passes the same tested set to the player's send, so objects already handled in this round
    /// are shared between both sends.
    /// </summary>
    protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
    {
        Player.SendTo(session, tested);
    }

    protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
    {
    }

    protected override ISbNetCommand GetNetCommand()
    {
        // Created lazily, then overwritten from this tracker on every call, so it always holds the
        // current progress.
        _command ??= new SetPlayerQuestTrackerCommand();
        _command.Set(this);
        return _command;
    }
}
