/*
 * Builds event text through overloaded Append calls. The argument's static type picks the
 * overload, so strings, numbers and player, fighter, item, guild or dungeon objects each append
 * differently.
 */
using ThePit.Logic.Players;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Guilds;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Events
{
    public interface IGameEventStringBuilder
    {
        void Append(string value);

        void Append(int value);

        void Append(float value);

        void Append(PitPlayer value);

        void Append(PitFighter value);

        void Append(PitItem value);

        void Append(PitGuild value);

        void Append(PitDungeon value);
    }
}
