/*
 * Guild ranks from Recruit to Leader after NULL; DoMailSendGuild takes one as a minimum.
 */
namespace ThePit.Logic.Guilds
{
    public enum GuildRankType
    {
        NULL,
        Recruit,
        Member,
        Officer,
        Commander,
        Leader
    }
}
