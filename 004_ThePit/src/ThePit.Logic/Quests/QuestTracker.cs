/*
 * Records per-quest progress, keyed by quest id, with kill counts per fighter AI type and a
 * completion flag. Any change to counts, completion or the set of quests raises OnChanged, which
 * the network base class uses for sending. Overloads that take a PitQuest throw on null and then
 * defer to the id-based versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Quests;

public abstract class QuestTracker : SbNetSendable
{
    /// <summary>
    /// Entries are added or removed by building a new dictionary rather than editing this one, so a
    /// Values sequence taken earlier keeps enumerating its old snapshot without failing.
    /// </summary>
    private Dictionary<int, QuestProgress> _byQuestId = [];

    public IEnumerable<QuestProgress> Values
    {
        get => _byQuestId.Values;
        set
        {
            // ToDictionary throws if two entries share a QuestId.
            _byQuestId = value.ToDictionary(o => o.QuestId);
            OnChanged();
        }
    }

    /// <summary>
    /// Creates the entry if missing, and raises OnChanged only when the flag actually changes from
    /// false to true.
    /// </summary>
    public void Complete(PitQuest quest)
    {
        var progress = GetOrCreate(quest.Id);
        if (progress.IsComplete)
            return;
        progress.IsComplete = true;
        OnChanged();
    }

    public bool IsComplete(PitQuest quest)
    {
        if (quest == null)
            throw new ArgumentNullException(nameof(quest));
        return IsComplete(quest.Id);
    }

    public bool IsComplete(int questId)
    {
        // An unknown quest counts as not complete.
        return _byQuestId.TryGetValue(questId, out var progress) && progress.IsComplete;
    }

    public bool Contains(PitQuest quest)
    {
        if (quest == null)
            throw new ArgumentNullException(nameof(quest));
        return Contains(quest.Id);
    }

    public bool Contains(int questId)
    {
        return _byQuestId.ContainsKey(questId);
    }

    public bool HasRequirements(PitQuest quest)
    {
        if (quest == null)
            throw new ArgumentNullException(nameof(quest));
        return _byQuestId.TryGetValue(quest.Id, out var progress) && progress.HasRequirements(quest);
    }

    public int Get(PitQuest quest, FighterAiType aiType)
    {
        if (quest == null)
            throw new ArgumentNullException(nameof(quest));
        return Get(quest.Id, aiType);
    }
    
    public int Get(int questId, FighterAiType aiType)
    {
        // An unknown quest reports 0 for every AI type.
        return _byQuestId.TryGetValue(questId, out var progress) ? progress.Get(aiType) : 0;
    }

    public QuestProgress Get(PitQuest quest)
    {
        if (quest == null)
            throw new ArgumentNullException(nameof(quest));
        return Get(quest.Id);
    }
    
    public QuestProgress Get(int questId)
    {
        // Returns null when the quest has no entry.
        _byQuestId.TryGetValue(questId, out var progress);
        return progress;
    }

    public bool Remove(PitQuest quest)
    {
        if (quest == null)
            throw new ArgumentNullException(nameof(quest));
        return Remove(quest.Id);
    }

    /// <summary>
    /// Returns false without raising OnChanged when the id is absent.
    /// </summary>
    public bool Remove(int questId)
    {
        if (!_byQuestId.ContainsKey(questId))
            return false;
        var newDictionary = new Dictionary<int, QuestProgress>(_byQuestId);
        newDictionary.Remove(questId);
        _byQuestId = newDictionary;
        OnChanged();
        return true;
    }

    public void Set(PitQuest quest, FighterAiType aiType, int amt)
    {
        if (quest == null)
            throw new ArgumentNullException(nameof(quest));
        Set(quest.Id, aiType, amt);
    }
    
    public void Set(int questId, FighterAiType aiType, int amt)
    {
        // A count of zero or less removes the whole entry for the quest, including the other AI
        // types and the completion flag; for example, Set(5, t, 0) forgets quest 5 entirely.
        if (amt > 0)
        {
            var progress = GetOrCreate(questId);
            // OnChanged is raised only when the stored count differs from amt.
            if (progress.Get(aiType) != amt)
            {
                progress.Set(aiType, amt);
                OnChanged();
            }
        }
        else
        {
            Remove(questId);
        }
    }

    /// <summary>
    /// With no entry yet, a quest can be incremented only if it requires more than 0 of this AI
    /// type.
    /// </summary>
    public bool CanIncrement(PitQuest quest, FighterAiType aiType)
    {
        return _byQuestId.TryGetValue(quest.Id, out var progress)
            ? progress.CanIncrement(quest, aiType)
            : quest.GetRequirement(aiType) > 0;
    }
    
    public int Increment(PitQuest quest, FighterAiType aiType)
    {
        if (quest == null)
            throw new ArgumentNullException(nameof(quest));
        return Increment(quest.Id, aiType);
    }
    
    public int Increment(int questId, FighterAiType aiType)
    {
        // Raises OnChanged on every call, before the count changes, and returns the value from
        // progress.Increment.
        var progress = GetOrCreate(questId);
        OnChanged();
        return progress.Increment(aiType);
    }

    /// <summary>
    /// OnChanged is not raised here, so every caller raises it after making its own change.
    /// </summary>
    private QuestProgress GetOrCreate(int questId)
    {
        if (_byQuestId.TryGetValue(questId, out var progress))
            return progress;
        progress = new QuestProgress { QuestId = questId };
        _byQuestId = new Dictionary<int, QuestProgress>(_byQuestId) { { questId, progress } };
        return progress;
    }
}
