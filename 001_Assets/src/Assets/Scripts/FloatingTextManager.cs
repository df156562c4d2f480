/*
 * Shows short-lived floating texts attached to GameObjects. Callers build a FloatingTextEvent and
 * pass it to Show, which stamps its start time. Each update drops events that have run for
 * TIME_SHOW_AFTER_START seconds or whose target was destroyed, then ranks the rest by camera
 * distance, farthest first. The ranked events are bound in order to pooled FighterFloatingText
 * objects, and any unused objects are disabled.
 */
using System;
using System.Collections.Generic;
using Brarator.Unity;
using UnityEngine;

public class FloatingTextEvent : IComparable<FloatingTextEvent>
{
    public readonly GameObject Target;
    public readonly string Text;
    public readonly Color TextColor;
    public readonly int ActionTime;
    public readonly bool FixedPosition;
    public readonly bool BigText;

    /// <summary>
    /// Set by FloatingTextManager.Show; an event shown at Time.time 7 counts as expired from
    /// Time.time 10 onward.
    /// </summary>
    public float StartTime;
    /// <summary>
    /// Recomputed every update before sorting; Show resets it to 0.
    /// </summary>
    public float DistToCamera;

    public FloatingTextEvent(GameObject target, string text, Color textColor, int actionTime, bool fixedPosition, bool bigText)
    {
        Target = target;
        Text = text;
        TextColor = textColor;
        ActionTime = actionTime;
        FixedPosition = fixedPosition;
        BigText = bigText;
    }

    public bool IsExpired => StartTime + FloatingTextManager.TIME_SHOW_AFTER_START <= Time.time;
    public float ElapsedTime => Time.time - StartTime;

    /// <summary>
    /// Never returns 0; the farther event sorts first.
    /// </summary>
    public int CompareTo(FloatingTextEvent other)
    {
        // Sort largest to smallest
        return DistToCamera > other.DistToCamera ? -1 : +1;
    }
}

public class FloatingTextManager : SbManager<FloatingTextManager>
{
    public const float TIME_SHOW_AFTER_START = 3;

    public FighterFloatingText FloatingTextPrefab;

    private readonly List<FighterFloatingText> _texts = new List<FighterFloatingText>();
    private readonly List<FloatingTextEvent> _activeEvents = new List<FloatingTextEvent>();

    protected override void OnManagerAwake()
    {
    }

    protected override void OnManagerStart()
    {
    }

    protected override void OnManagerDestroy()
    {
    }

    protected override void OnManagerUpdate()
    {
        // Removal runs before distances are measured, so the transform of a destroyed target is
        // never read.
        _activeEvents.RemoveAll(o => o.IsExpired || o.Target == null);

        int index = 0;

        if (_activeEvents.Count > 0)
        {
            Vector3 cameraPosition = UnityEngine.Camera.main.transform.position;
            foreach (FloatingTextEvent evt in _activeEvents)
            {
                evt.DistToCamera = Vector3.Distance(cameraPosition, evt.Target.transform.position);
            }

            _activeEvents.Sort();

            foreach (FloatingTextEvent evt in _activeEvents)
            {
                if (index >= _texts.Count)
                {
                    FighterFloatingText text = Instantiate(FloatingTextPrefab);
                    text.transform.SetParent(transform, false);
                    _texts.Add(text);
                }

                // index advances only on a successful TrySet, so a rejected text object is reused
                // for the next event.
                if (_texts[index].TrySet(evt))
                    index++;
            }
        }

        // If there is anything left over, hide them.
        for (; index < _texts.Count; index++)
        {
            _texts[index].Disable();
        }
    }

    /// <summary>
    /// Events passed before the manager instance exists are dropped. Passing the same event object
    /// twice adds it to the list twice.
    /// </summary>
    public static void Show(FloatingTextEvent e)
    {
        if (Instance == null) return;

        e.StartTime = Time.time;
        e.DistToCamera = 0;
        Instance._activeEvents.Add(e);
    }
}
