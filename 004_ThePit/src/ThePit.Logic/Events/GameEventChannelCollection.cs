/*
 * Keeps one event channel per channel type for a parent game object, and builds each channel's
 * name and channel string from the type and the parent's Id. Subclasses register their supported
 * types in their constructors through Add, and callers then look channels up with Get.
 */
using System;
using System.Collections.Generic;

namespace ThePit.Logic.Events;

public abstract class GameEventChannelCollection<T> where T : PitObject
{
    private readonly Dictionary<GameEventChannelType, GameEventChannel> _values = new();
    public readonly T Parent;

    public IEnumerable<GameEventChannel> Values => _values.Values;

    protected GameEventChannelCollection(T parent)
    {
        Parent = parent;
    }

    protected void Add(GameEventChannelType type)
    {
        // Adding the same type again replaces the earlier channel. The Channel string joins the
        // type's string form, "_0_" and Parent.Id, so channels of the same type on different
        // parents get different strings.
        _values[type] = new GameEventChannel
        {
            Type = type,
            Name = type.GetName(),
            Channel = type + "_0_" + Parent.Id
        };
    }

    public GameEventChannel Get(GameEventChannelType type)
    {
        // Asking for a type that no subclass registered throws rather than returning null.
        if (!_values.TryGetValue(type, out var result))
            throw new NotSupportedException("Type " + type + " not supported");
        return result;
    }
}
