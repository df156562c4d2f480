/*
 * Game events come in through a MessageManager subscription and are queued, except those with the
 * Debug filter. On each LateUpdate, every queued event not marked DelayPrint is turned into text
 * with link objects by the string builder, logged, wrapped in a DireChatEventArgs, added to a
 * history capped at 1000 entries, and republished. Private chat events also keep a
 * most-recent-first reply list of up to seven names that never holds the local player. A
 * disconnect or a missing client clears the queue and the history but leaves the reply list.
 */
using System;
using System.Collections.Generic;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Players;

public class DireChatEventArgs : SbUnityEventArgs
{
    public readonly GameEventArgs Args;
    public readonly string Text;
    public readonly object[] LinkObjects;

    public DireChatEventArgs(GameEventArgs args, string text, object[] linkObjects)
    {
        Args = args;
        Text = text;
        LinkObjects = linkObjects;
    }

    public ChatFilterType Filter { get { return Args.Filter; } }

    /// <summary>
    /// Returns null for any index outside the array instead of throwing; LinkObjects itself must
    /// not be null.
    /// </summary>
    public object GetLinkObject(int index)
    {
        return (index < 0 || index >= LinkObjects.Length) ? null : LinkObjects[index];
    }
}

public class DireChatManager : SbManager<DireChatManager>
{
    private const int MAX_EVENTS = 1000;

    public static string[] GetChatReplyList()
    {
        // ToArray hands out a new array, so callers cannot change the stored list.
        return Instance._replyList.ToArray();
    }

    public static IEnumerable<DireChatEventArgs> GetLastEvents(ChatFilters filters, int max)
    {
        // The result is lazy and yields newest events first.
        return Instance.InternalGetLastEvents(filters, max);
    }

    private readonly List<DireChatEventArgs> _chatEventHistory = new List<DireChatEventArgs>();

    private readonly GameEventStringBuilder _sb = new GameEventStringBuilder();
    private readonly List<string> _replyList = new List<string>();
    private readonly List<GameEventArgs> _pendingEvents = new List<GameEventArgs>();

    private void Reset()
    {
        _pendingEvents.Clear();
        _chatEventHistory.Clear();
    }

    protected override void OnManagerAwake()
    {
        MessageManager.Subscribe<DisconnectEventArgs>(this, OnDisconnect);
        MessageManager.Subscribe<GameEventArgs>(this, QueuePendingEvent);
    }

    protected override void OnManagerStart()
    {
    }

    protected override void OnManagerDestroy()
    {
    }

    protected override void OnManagerUpdate()
    {
    }
    
    void LateUpdate()
    {
        ProcessPendingEvents();
    }

    private void OnDisconnect(DisconnectEventArgs obj)
    {
        Reset();
    }

    private void QueuePendingEvent(GameEventArgs e)
    {
        if (e.Filter == ChatFilterType.Debug)
            return; // Not actually worth printing

        _pendingEvents.Add(e);
    }

    private void ProcessPendingEvents()
    {
        var client = ClientManager.Client;
        if (client == null)
        {
            _pendingEvents.Clear();
            _chatEventHistory.Clear();
            return;
        }

        if (_pendingEvents.Count <= 0)
            return;

        var myPlayer = client.MyPlayer;

        foreach (var e in _pendingEvents)
        {
            if (e.DelayPrint)
                continue;

            var chat = e as ShowChatEventArgs;
            TryAddToReplyList(myPlayer, chat);

            object[] linkObjects;
            var text = _sb.Parse(client, e, out linkObjects);
            UnityEngine.Debug.Log(text);

            var newEvent = new DireChatEventArgs(e, text, linkObjects);
            _chatEventHistory.Add(newEvent);

            // The oldest entries are dropped from the front, so the history never exceeds
            // MAX_EVENTS.
            while (_chatEventHistory.Count > MAX_EVENTS)
                _chatEventHistory.RemoveAt(0);

            MessageManager.Publish(newEvent);
        }

        // Events marked DelayPrint stay queued and are checked again on the next LateUpdate; all
        // others were handled above.
        _pendingEvents.RemoveAll(o => !o.DelayPrint);
    }

    private void TryAddToReplyList(PitPlayer myPlayer, ShowChatEventArgs e)
    {
        if (myPlayer == null || e == null || e.Channel != ChatFilterType.Private)
            return;

        PitPlayer playerFrom = e.Source;
        PitPlayer playerTo = e.Target;

        if (playerFrom != null)
        {
            // Removing before inserting moves a known name to the front instead of duplicating it.
            // For example, with [A, B], a private message from B to the local player gives [B, A].
            _replyList.Remove(playerFrom.Name);

            if (playerFrom != myPlayer)
                _replyList.Insert(0, playerFrom.Name);
        }

        if (playerTo != null)
        {
            _replyList.Remove(playerTo.Name);

            if (playerTo != myPlayer)
                _replyList.Insert(0, playerTo.Name);
        }

        // Keeps only the seven most recent names.
        while (_replyList.Count > 7)
            _replyList.RemoveAt(7);
    }

    IEnumerable<DireChatEventArgs> InternalGetLastEvents(ChatFilters filters, int max)
    {
        int count = 0;
        // Only visible events count toward max, so a max of zero or less yields nothing.
        for (int i = _chatEventHistory.Count - 1; i >= 0 && count < max; i--)
        {
            var e = _chatEventHistory[i];

            if (!filters.IsVisible(e.Filter))
                continue;

            count++;
            yield return e;
        }
    }
}
