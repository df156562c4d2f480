using Brarator.Unity;
using ThePit.Logic;

/// <summary>
/// Lines are given defaults in the inspector. When a new event shows up, it is added to the end of
/// the list and the oldest event is deleted, thus the order of the lines is maintained.
/// </summary>
public class ChatEventLog : SbBehaviour
{
    public ChatEventLogLine[] Lines;
    public float DefaultEventDuration = 90;
    public float CombatEventDuration = 20;
    // World/Dungeon/Guild/Market
    public float DefaultFontSize;
    public float CombatEventFontSize;
    public bool PassClicksThroughToWorld;

    public ChatFilters Filters = new ChatFilters();

    void Awake()
    {
        MessageManager.Subscribe<DireChatEventArgs>(this, OnChatEvent);
    }

    private void OnDisable()
    {
        Clear();
    }

    public void Clear()
    {
        foreach (ChatEventLogLine line in Lines)
        {
            line.Clear();
        }
    }

    private void OnChatEvent(DireChatEventArgs e)
    {
        if (Filters.IsVisible(e.Filter))
        {
            Append(e);
        }
    }

    private void Append(DireChatEventArgs e)
    {
        for (var i = 0; i < Lines.Length - 1; i++)
        {
            var curr = Lines[i];
            var next = Lines[i + 1];
            var fontSize = GetFontSize(next.Event);

            curr.Set(next.Event, next.Duration, fontSize, PassClicksThroughToWorld);
        }
        Lines[Lines.Length - 1].Set(e, GetDuration(e), GetFontSize(e), PassClicksThroughToWorld);
    }

    private float GetDuration(DireChatEventArgs e)
    {
        switch (e.Filter)
        {
            default:
                return DefaultEventDuration;

            case ChatFilterType.BattleEvent:
            case ChatFilterType.DungeonEvent:
            case ChatFilterType.Market:
                return CombatEventDuration;
        }
    }

    private float GetFontSize(DireChatEventArgs e)
    {
        if (e == null) return 1f;

        switch (e.Filter)
        {
            case ChatFilterType.BattleEvent:
                return CombatEventFontSize;

            default:
                return DefaultFontSize;
        }
    }
}
