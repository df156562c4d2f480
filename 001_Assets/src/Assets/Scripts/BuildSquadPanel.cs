/*
 * Lets the player pick up to three fighters to send to a dungeon checkpoint, then deploy them as a
 * squad. Set stores the checkpoint and draws the panel; each OnPanelUpdate redraws the three slots
 * and rebuilds the pool of eligible fighters. Pool buttons call OnSelectFighter, which checks the
 * fighter and then fills the next free slot. Filling the third slot submits the squad. A snapshot
 * of the player's squads is kept so that a squad appearing after deployment gets selected. Reset
 * clears all of this state when the panel is awakened or hidden.
 */
using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildSquadPanel : DirePanelBase
{
    public TextMeshProUGUI TitleText;
    public FighterButton FighterButtonPrefab;
    public GameObject EmptyQueryWarning;
    public ScrollRect FighterPoolScroll;
    public GameObject FighterPoolContainer;
    public TextMeshProUGUI FighterANameText;
    public TextMeshProUGUI FighterBNameText;
    public TextMeshProUGUI FighterCNameText;
    public Image FighterAPortraitImage;
    public Image FighterBPortraitImage;
    public Image FighterCPortraitImage;
    public Image FighterAClassIconImage;
    public Image FighterBClassIconImage;
    public Image FighterCClassIconImage;
    public GameObject FighterAContainer;
    public GameObject FighterBContainer;
    public GameObject FighterCContainer;
    public GameObject NoFightersSelectedBanner;

    /// <summary>
    /// Pool buttons are created only when needed and reused by index across updates, so the list
    /// only grows.
    /// </summary>
    private readonly List<FighterButton> _fighterPoolButtons = new List<FighterButton>();

    /// <summary>
    /// Null after Reset, so OnPanelUpdate hides the panel until Set supplies a checkpoint.
    /// </summary>
    private DungeonNode _checkpoint;
    private PitFighter _fighterA;
    private PitFighter _fighterB;
    private PitFighter _fighterC;
    /// <summary>
    /// Squads the player owned at the first update after Reset; a squad missing from it counts as
    /// newly created.
    /// </summary>
    private HashSet<PitSquad> _lastSquads;

    /// <summary>
    /// Reset runs first, so opening for a new checkpoint drops any fighters picked for the previous
    /// one.
    /// </summary>
    public void Set(DungeonNode checkpoint)
    {
        Reset();

        _checkpoint = checkpoint;

        OnPanelUpdate();
    }

    private void Reset()
    {
        TitleText.text = string.Empty;
        FighterANameText.text = string.Empty;
        FighterBNameText.text = string.Empty;
        FighterCNameText.text = string.Empty;
        FighterPoolScroll.verticalNormalizedPosition = 1f;
        SbBehaviour.Disable(FighterAContainer);
        SbBehaviour.Disable(FighterBContainer);
        SbBehaviour.Disable(FighterCContainer);
        SbBehaviour.Disable(EmptyQueryWarning);

        _fighterA = null;
        _fighterB = null;
        _fighterC = null;
        _checkpoint = null;
        _lastSquads = null;
    }

    protected override void OnPanelAwake()
    {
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
    }

    protected override void OnPanelHide()
    {
        Reset();
    }

    protected override void OnPanelUpdate()
    {
        var player = ClientManager.MyPlayer;

        // Without a player or checkpoint there is nothing to build, so the panel closes instead of
        // drawing stale data.
        if (player == null || _checkpoint == null)
        {
            Hide();
            return;
        }

        TitleText.text = "Send Fighters to " + _checkpoint.Dungeon.Name;

        SbBehaviour.SetEnabled(NoFightersSelectedBanner,
            _fighterA == null && _fighterB == null && _fighterC == null);

        SetFighterButton(_fighterA, FighterAContainer, FighterANameText, FighterAPortraitImage, FighterAClassIconImage);
        SetFighterButton(_fighterB, FighterBContainer, FighterBNameText, FighterBPortraitImage, FighterBClassIconImage);
        SetFighterButton(_fighterC, FighterCContainer, FighterCNameText, FighterCPortraitImage, FighterCClassIconImage);

        var n = 0;
        // Button n shows the n-th fighter from GetMyFighters; a new button is made only when the
        // pool runs out, e.g. 7 fighters with 5 buttons creates 2 more.
        foreach (var o in GetMyFighters())
        {
            if (n >= _fighterPoolButtons.Count)
            {
                var e = Instantiate(FighterButtonPrefab);
                _fighterPoolButtons.Add(e);
                e.transform.SetParent(FighterPoolContainer.transform, false);
            }

            var e2 = _fighterPoolButtons[n];
            n++;

            e2.Set(o, OnSelectFighter, true);
        }

        // The warning shows only when no eligible fighter was listed.
        SbBehaviour.SetEnabled(EmptyQueryWarning, n <= 0);

        // Disable extras

        for (; n < _fighterPoolButtons.Count; n++)
        {
            _fighterPoolButtons[n].Disable();
        }

        // Check if a new squad was created and select it
        {
            var squads = player.MySquads;

            // The first update after Reset only records the current squads, so nothing is selected
            // then.
            if (_lastSquads == null) _lastSquads = new HashSet<PitSquad>(squads);

            foreach (var e in squads)
            {
                if (_lastSquads.Contains(e)) continue;
                // Only the first unseen squad is selected.
                DireDungeonManager.TrySelectSquad(e, true);
                break;
            }
        }
    }

    private bool IsSelected(PitFighter fighter)
    {
        return fighter == _fighterA || fighter == _fighterB || fighter == _fighterC;
    }

    private void OnSelectFighter(PitFighter fighter)
    {
        // A fighter already in a slot is ignored, so no slot can hold the same fighter twice.
        if (IsSelected(fighter)) return;

        var player = ClientManager.MyPlayer;
        if (!PitUtility.ValidateFighterForSquad(player, fighter, true, out var error))
        {
            PopupManager.Show("Invalid Fighter", error);
            return;
        }

        var maxItemLevel = _checkpoint.Dungeon.MaxItemLevel;
        // Only the first item above the limit is reported; e.g. with a max of 10 and an item at
        // level 12, the player must accept before the fighter is added.
        foreach (var e in fighter.Equipment.GetAll())
        {
            if (e.Level <= maxItemLevel) continue;
            var message = "[" + e.Name + "] is Level " + e.Level + "!\n" +
                          fighter.Name + " has an item too powerful for this dungeon!\n(Level " + maxItemLevel +
                          " Max)\n\nThey cannot join battles here! Select them anyway?";
            PopupManager.ShowAcceptDecline(0, "Item Too Powerful", message, () => FinalSelectFighter(fighter), null);
            return;
        }

        FinalSelectFighter(fighter);
    }

    /// <summary>
    /// Fills the first empty slot in A, B, C order, and filling C sends the squad straight away.
    /// </summary>
    private void FinalSelectFighter(PitFighter fighter)
    {
        if (_fighterA == null) _fighterA = fighter;
        else if (_fighterB == null) _fighterB = fighter;
        else if (_fighterC == null)
        {
            _fighterC = fighter;
            OnClick_Submit();
        }
        else PopupManager.Show("Too Many Fighters",
            "Squads cannot have more than 3 fighters!\nSelect a portrait to remove one first!");
    }

    /// <summary>
    /// Lists fighters that can still be picked: the hero first, then the rest by XP from highest,
    /// with fighters that have no squad ahead on equal XP. Fighters with a non-NULL status, already
    /// in a slot or with a non-zero sale price are skipped.
    /// </summary>
    private IEnumerable<PitFighter> GetMyFighters()
    {
        var player = ClientManager.MyPlayer;
        var fighters = player.Fighters;

        {
            // NOTICE: Hero always goes first
            var fighter = fighters.MyHero;
            if (!IsSelected(fighter) && fighter.Status == FighterStatusType.NULL) yield return fighter;
        }

        var select = fighters.Values.OrderByDescending(o => o.Xp).ThenBy(o => o.Squad != null);
        foreach (var fighter in select)
        {
            if (fighter.Status != FighterStatusType.NULL) continue;
            // The hero was already handled above, so it is skipped here to avoid listing it twice.
            if (fighter == fighters.MyHero) continue;
            if (IsSelected(fighter)) continue;
            if (fighter.SalePrice != 0) continue;
            yield return fighter;
        }
    }

    public void OnClick_Submit()
    {
        ClientManager.Client.DoDeploySquad(_checkpoint, _fighterA, _fighterB, _fighterC);
    }

    /// <summary>
    /// Slots stay packed from A: removing A moves B into A and C into B, so A, B, C holding x, y, z
    /// becomes y, z, empty.
    /// </summary>
    public void RemoveFighterA()
    {
        if (_fighterB != null)
        {
            _fighterA = _fighterB;
            RemoveFighterB();
        }
        else
        {
            _fighterA = null;
        }
    }

    public void RemoveFighterB()
    {
        if (_fighterC != null)
        {
            _fighterB = _fighterC;
            _fighterC = null;
        }
        else
        {
            _fighterB = null;
        }
    }

    public void RemoveFighterC()
    {
        _fighterC = null;
    }

    private static void SetFighterButton(PitFighter fighter,
        GameObject container, TextMeshProUGUI nameText, Image portraitImage, Image classIconImage)
    {
        if (fighter != null)
        {
            // Fills the slot's name, portrait, class icon and class color, or hides the slot when
            // it is empty.
            SbBehaviour.Enable(container, false);
            nameText.text = fighter.Name;
            portraitImage.sprite = DirePortraitManager.Get(fighter);
            classIconImage.sprite = DireSpriteManager.Get(fighter.Type);
            classIconImage.color = UiManager.GetUiColor(fighter);
        }
        else
        {
            SbBehaviour.Disable(container);
        }
    }
}
