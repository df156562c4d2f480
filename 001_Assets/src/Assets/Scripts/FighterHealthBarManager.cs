/*
 * Draws per-frame world-space overlays that depend on the client mode. In battle, each fighter
 * that asks for one gets a health bar; in dungeons, active squads, portals and relics get floating
 * labels. Each update picks one mode, fills pooled objects from index 0 upward and disables every
 * pooled object past the last one used, so the pools only grow and are recycled rather than
 * destroyed. Battle fighters are ranked by camera distance through reusable sort objects before
 * bars are assigned. A static hide request suppresses both kinds of overlay until a deadline
 * passes.
 */
using System;
using System.Collections.Generic;
using Brarator.Unity;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Players;
using UnityEngine;
using Random = UnityEngine.Random;

public class FighterHealthBarManager : SbManager<FighterHealthBarManager>
{
    public FighterHealthBar FighterHealthBarPrefab;
    public DungeonFloatingText DungeonFloatingTextPrefab;

    // sort the distance between the Camera/Player and the FighterController.
    private readonly List<FighterHealthBar> _healthBarsBattle = new List<FighterHealthBar>();
    /// <summary>
    /// Sort objects filled during this frame; emptied at the end of every battle update.
    /// </summary>
    private readonly List<BattleDistanceSortObj> _sortObjsBattle = new List<BattleDistanceSortObj>();
    /// <summary>
    /// Sort objects kept across frames; grows to the largest number of fighters with bars seen in a
    /// single frame.
    /// </summary>
    private readonly List<BattleDistanceSortObj> _sortObjPoolBattle = new List<BattleDistanceSortObj>();
    private readonly List<DungeonFloatingText> _dungeonTexts = new List<DungeonFloatingText>();
    /// <summary>
    /// Deadline in Time.time until which all overlays stay hidden; float.MinValue means no hide is
    /// pending.
    /// </summary>
    private float _hideBarsTime = float.MinValue;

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

        if (UiManager.IsLoadPending)
        {
            // We are loading a new scene, we can't use any Camera/GameObject data
            return;
        }

        // While a hide request is active, every pooled bar and text is disabled whatever the mode.
        if (Time.time < _hideBarsTime)
        {
            HideBattleBars(0);
            HideSquadFloatingText(0);
            return;
        }

        // Switch on the scene Mode.
        switch(UiManager.Mode)
        {
            // Modes other than Battle and Dungeon show nothing, so both pools are disabled.
            default:
                HideBattleBars(0);
                HideSquadFloatingText(0);
                break;
            case ClientGameMode.Battle:
                HideSquadFloatingText(0);
                UpdateForBattle();
                break;
            case ClientGameMode.Dungeon:
                HideBattleBars(0);
                UpdateForDungeon();
                break;
        }
    }

    /// <summary>
    /// Disables pooled bars from index to the end. Passing 0 hides all of them; passing the count
    /// of bars in use hides only the leftovers.
    /// </summary>
    private void HideBattleBars(int index)
    {
        for (; index < _healthBarsBattle.Count; index++)
        {
            _healthBarsBattle[index].Disable();
        }
    }

    private void HideSquadFloatingText(int index)
    {
        // Drops entries whose Unity objects were destroyed, so Disable is never called on them.
        _dungeonTexts.RemoveAll(o => o == null);

        for (; index < _dungeonTexts.Count; index++)
        {
            _dungeonTexts[index].Disable();
        }
    }

    /// <summary>
    /// The first pass gathers fighters with ShowHealthBar set, along with their camera distances;
    /// the second pass assigns bars in sorted order. poolIndex counts sort objects used this frame,
    /// and barIndex counts bars actually set.
    /// </summary>
    private void UpdateForBattle()
    {
        int poolIndex = 0;

        Vector3 cameraPosition = UnityEngine.Camera.main.transform.position;
        IEnumerable<FighterController> allFighters = DireBattleManager.GetAllFighterControllers();
        if (allFighters != null)
        {
            foreach (FighterController controller in allFighters)
            {
                if (controller != null && controller.ShowHealthBar)
                {
                    BattleDistanceSortObj sortObj;
                    // A new sort object is created only when this frame needs more than earlier
                    // frames did.
                    if (poolIndex >= _sortObjPoolBattle.Count)
                    {
                        sortObj = new BattleDistanceSortObj();
                        _sortObjPoolBattle.Add(sortObj);
                    }
                    else
                    {
                        sortObj = _sortObjPoolBattle[poolIndex];
                    }

                    poolIndex++;
                    sortObj.Controller = controller;
                    sortObj.DistToCamera = Vector3.Distance(cameraPosition, controller.transform.position);
                    _sortObjsBattle.Add(sortObj);
                }
            }
        }

        // Display bars for the fighters, sorted by their distance to the Camera.
        int barIndex = 0;
        if (_sortObjsBattle.Count > 0)
        {
            // Sorts farthest first, so the farthest fighter is handed bar 0.
            _sortObjsBattle.Sort();
            foreach (BattleDistanceSortObj sortObj in _sortObjsBattle)
            {
                if (barIndex >= _healthBarsBattle.Count)
                {
                    FighterHealthBar barObj = Instantiate(FighterHealthBarPrefab);
                    barObj.transform.SetParent(transform, false);
                    FighterHealthBar bar = barObj.GetComponent<FighterHealthBar>();
                    _healthBarsBattle.Add(bar);
                }

                FighterHealthBar healthBar = _healthBarsBattle[barIndex];
                // barIndex advances only when TrySet succeeds, so a bar rejected by one fighter is
                // offered to the next. With 4 fighters where one is rejected, barIndex ends at 3
                // and bars from index 3 onward are disabled.
                if (healthBar.TrySet(sortObj.Controller))
                {
                    barIndex++;
                }
            }

            // Clears controller references so pooled sort objects hold no fighter between frames.
            for (int i = 0; i < _sortObjsBattle.Count; i++)
            {
                _sortObjsBattle[i].Controller = null;
            }

            _sortObjsBattle.Clear();
        }

        HideBattleBars(barIndex);
    }

    /// <summary>
    /// Squads, portals and relics share one index into a single text pool and are filled in that
    /// order.
    /// </summary>
    private void UpdateForDungeon()
    {
        _dungeonTexts.RemoveAll(o => o == null);

        int index = 0;

        IEnumerable<DungeonSquadController> squadControllers = DireDungeonManager.GetAllSquadControllers();
        if (squadControllers != null)
        {
            PitPlayer player = ClientManager.MyPlayer;
            PitSquad selectedSquad = DireDungeonManager.SelectedSquad;

            foreach (DungeonSquadController squadController in squadControllers)
            {
                // Skips destroyed squads and those whose GameObject is inactive.
                if (squadController == null || squadController.gameObject.activeSelf == false)
                    continue;

                DungeonFloatingText text = GetNextFloatingText(index);
                if (text.TrySet(player, selectedSquad, squadController))
                {
                    index++;
                }
            }
        }

        IEnumerable<DungeonNodeDisplay> nodeDisplays = DireDungeonManager.GetAllNodeDisplays(true);
        if (nodeDisplays != null)
        {
            foreach (DungeonNodeDisplay nodeDisplay in nodeDisplays)
            {
                // A node can take two texts in one pass, one for its portal and one for its relic;
                // each needs both the node data and the display object.
                if (nodeDisplay.Node.IsPortal && nodeDisplay.Portal != null)
                {
                    DungeonFloatingText text = GetNextFloatingText(index);
                    if (text.TrySetPortal(nodeDisplay))
                    {
                        index++;
                    }
                }
                if (nodeDisplay.Node.Relic != null && nodeDisplay.Relic != null)
                {
                    DungeonFloatingText text = GetNextFloatingText(index);
                    if (text.TrySetRelic(nodeDisplay))
                    {
                        index++;
                    }
                }
            }
        }

        HideSquadFloatingText(index);
    }

    /// <summary>
    /// Returns the pooled text at index, instantiating new ones until the pool is long enough.
    /// Callers advance index by at most one between calls.
    /// </summary>
    private DungeonFloatingText GetNextFloatingText(int index)
    {
        while (_dungeonTexts.Count <= index)
        {
            DungeonFloatingText text = Instantiate(DungeonFloatingTextPrefab);
            _dungeonTexts.Add(text);
        }

        return _dungeonTexts[index];
    }

    /// <summary>
    /// Replaces any pending deadline rather than extending it. At Time.time 10 with the default
    /// duration, overlays stay hidden until 15. Does nothing before the manager instance exists.
    /// </summary>
    public static void RequestHideBars(float duration = 5)
    {
        if (Instance != null)
        {
            Instance._hideBarsTime = Time.time + duration;
        }
    }

    /// <summary>
    /// Resets the deadline so the next update shows overlays again.
    /// </summary>
    public static void RequestUnhideBars()
    {
        if (Instance != null)
        {
            Instance._hideBarsTime = float.MinValue;
        }
    }

    /// <summary>
    /// Pooled pairing of a fighter with its camera distance, used for sorting.
    /// </summary>
    private class BattleDistanceSortObj : IComparable<BattleDistanceSortObj>
    {
        public FighterController Controller;
        public float DistToCamera;

        /// <summary>
        /// Never returns 0; the larger distance sorts first.
        /// </summary>
        public int CompareTo(BattleDistanceSortObj other)
        {
            // Sort largest to smallest
            return DistToCamera > other.DistToCamera ? -1 : +1;
        }
    }
}
