/*
 * Lists the local player's map checkpoints as pooled CheckpointButton rows. Each update sorts the
 * checkpoints and fills buttons in that order, creating new ones from the prefab only when the
 * pool is too short, then disables the leftovers. Hiding scrolls back to the top and disables
 * every pooled button.
 */
using System.Collections.Generic;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using TMPro;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class CheckpointListPanel : DirePanelBase
{
    public TextMeshProUGUI TitleText;
    public ScrollRect      ListScroll;
    public GameObject      ButtonContainer;
    public GameObject      EmptyQueryWarning;
    public CheckpointButton ButtonPrefab;

    /// <summary>
    /// Button pool: it only grows, and entries from 0 up line up with the sorted checkpoints of the
    /// last update.
    /// </summary>
    private readonly List<CheckpointButton> _buttons  = new List<CheckpointButton>();
    

    private void Reset()
    {
        Disable(EmptyQueryWarning);
        // A normalized vertical position of 1 is the top of the scroll view.
        ListScroll.verticalNormalizedPosition = 1;
        _buttons.ForEach(o => o.Disable());
    }

    protected override void OnPanelAwake()
    {
        TitleText.text    = "Quick Travel Destination";
        Reset();
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    protected override void OnPanelShow()
    {
        OnPanelUpdate();
    }

    protected override void OnPanelHide()
    {
        Reset();
    }

    protected override void OnPanelUpdate()
    {
        var player   = ClientManager.MyPlayer;

        var checkpts = player.Map.Checkpoints;
        // Sort order: false sorts before true, so guild-hall checkpoints come first. Then come
        // dungeons with more squads, then region ascending, then highest level first, then name.
        var queried   = checkpts.OrderBy(o => o.Dungeon.Guild == null).ThenByDescending(o => o.Dungeon.Squads.Count).ThenBy(o => o.Dungeon.Region).ThenByDescending(o => o.Dungeon.Level).ThenBy(o => o.Dungeon.Name);

        // Checkpoint buttons
        int index     = 0;
        foreach (var tavern in queried)
        {
            // Make as many buttons as we need
            while (_buttons.Count <= index)
            {
                var button = Instantiate(ButtonPrefab);
                // Passing false keeps the prefab's local layout under the container instead of its
                // world position.
                button.transform.SetParent(ButtonContainer.transform, false);
                _buttons.Add(button);
            }
            var b     = _buttons[index];
            b.Set(player, tavern);
            index++;
        }

        // Empty Query Warning
        SetEnabled(EmptyQueryWarning, index <= 0);

        // Extra Buttons
        for (; index < _buttons.Count; index++) _buttons[index].Disable();
    }
}
