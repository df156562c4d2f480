/*
 * Sends one page of a player search as a page number, a page count and a list of player ids. Get
 * refills a single shared instance with a fresh id array. GetNull returns an empty result whose
 * page equals pageMax, cached per value. On the client, Execute resolves the ids to players and
 * passes them with the page numbers in an event.
 */
using System.Collections.Generic;
using System.Linq;
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands
{
  public class SearchResultPlayersCommand : ServerCommand
  {
    private static readonly SearchResultPlayersCommand _cache = new SearchResultPlayersCommand();
    private static readonly Dictionary<byte, SearchResultPlayersCommand> _nullCache = new Dictionary<byte, SearchResultPlayersCommand>();
    public byte Page;
    public byte MaxPage;
    public int[] PlayerIds;
    public override byte TypeIdentityByte => PitCommandType.CommandSearchResultPlayers;
    /// <summary>
    /// Three header bytes plus four per id; 10 ids give 43.
    /// </summary>
    protected override int GetCacheBufferSize() => 1 + 1 + 1 + (PlayerIds == null || PlayerIds.Length == 0 ? 0 : PlayerIds.Length * 4);
    
    public static SearchResultPlayersCommand Get(byte page, byte maxPage, IEnumerable<PitPlayer> values)
    {
      _cache.Cache = null;
      _cache.Page = page;
      _cache.MaxPage = maxPage;
      // ToArray copies the ids at this point, so later changes to the source sequence do not
      // affect this command.
      _cache.PlayerIds = values.Select(o => o.Id).ToArray();
      return _cache;
    }

    public static SearchResultPlayersCommand GetNull(byte pageMax)
    {
      if (!_nullCache.TryGetValue(pageMax, out var result))
      {
        // PlayerIds stays null here. Serialize writes a zero count for it, and Deserialize then
        // yields an empty array.
        result = new SearchResultPlayersCommand { Page = pageMax, MaxPage = pageMax };
        _nullCache[pageMax] = result;
      }
      return result;
    }

    public override void Serialize(IBinaryBuffer data)
    {
      data.Write(Page);
      data.Write(MaxPage);
      if (PlayerIds == null || PlayerIds.Length == 0)
      {
        data.Write((byte)0);
        return;
      }
      // The count is written as one byte, matching the single byte Deserialize reads before the
      // ids.
      data.Write((byte)PlayerIds.Length);
      for (var i = 0; i <PlayerIds.Length; i++)
      {
        data.Write(PlayerIds[i]);
      }
    }

    public override void Deserialize(IBinaryBuffer data)
    {
      Page = data.GetByte();
      MaxPage = data.GetByte();
      var n = data.GetByte();
      PlayerIds = new int[n];
      for (var i = 0; i < n; i++)
      {
        PlayerIds[i] = data.GetInt();
      }
    }


    public override void Execute(IPitClient client)
    {
      // Each id goes through client.Players.Get, and the players stay in the order the server
      // sent.
      var players = PlayerIds.Select(client.Players.Get);
      SearchResultPlayersEventArgs e = new SearchResultPlayersEventArgs(players.ToArray(), Page, MaxPage);
      client.FireEvent(e);
    }
  }
}
