/*
 * Callbacks for links found in chat text. Each gets the link target, a URL or a numeric id, plus
 * the start index and length of the link text, so the handler can locate the linked span.
 */
namespace ThePit.Logic.Events
{
    public interface IChatLinkHandler
    {
        void OnUrl(string url, int linkTextIndex, int linkTextLength);

        void OnPlayer(int id, int linkTextIndex, int linkTextLength);

        void OnFighter(int id, int linkTextIndex, int linkTextLength);

        void OnItem(int id, int linkTextIndex, int linkTextLength);

        void OnGuild(int id, int linkTextIndex, int linkTextLength);

        void OnDungeon(int id, int linkTextIndex, int linkTextLength);

        void OnQuest(int id, int linkTextIndex, int linkTextLength);

        void OnSquad(int id, int linkTextIndex, int linkTextLength);
    }
}
