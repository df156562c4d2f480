/*
 * Declares the per-connection server session that the game logic works against. It adds game state
 * (player, dungeon, battle and the nodes and squads visible to this session) to the base session
 * contract. It also adds calls for taking queued client requests, sending popups and auth results,
 * filtering events by fighter or player, and tracking explored dungeon nodes.
 */
using NUtility.Shared.Network;
using System;
using System.Collections.Generic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network
{
    public interface IServerSession : ISbServerSession
    {
        PitPlayer Player { get; set; }

        PitDungeon Dungeon { get; set; }
        PitBattle Battle { get; set; }
        /// <summary>
        /// These sets are get-only, so callers change their contents rather than replacing them.
        /// </summary>
        HashSet<DungeonNode> MyVisibleNodes { get; }
        HashSet<PitSquad> MyVisibleSquads { get; }

        string Device { get; set; }
        string Info { get; set; }

        DateTime LastRequestUtc { get; set; }

        ClientRequest GetNextRequest();

        void Popup(string title, string text, bool cache);

        void AuthFailed(string message);

        void AuthSuccess(string message);

        bool CaresAboutEvents(PitFighter fighter);

        bool CaresAboutEvents(FighterInstance fighter);

        bool CaresAboutEvents(PitPlayer player);

        bool IsExplored(DungeonNode node);

        /// <summary>
        /// The explorePermanent flag and the tested set are passed through as given; their handling
        /// is left to the implementation.
        /// </summary>
        void Explore(DungeonNode node, bool explorePermanent, HashSet<ISbNetSendable> tested);

        bool Unexplore(DungeonNode node);
    }
}
