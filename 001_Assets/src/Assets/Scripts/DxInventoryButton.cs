/*
 * Draws one fighter as a list button: portrait, type icon, name, subtitle, level, owner, price,
 * status icons and an optional stats panel. Set stores the fighter and callback and redraws at
 * once unless isUpdateThread is true. Either way, Update redraws every frame while the button is
 * enabled. With a callback, the main click calls it and the inspect button opens the inspector.
 * Without one, the main click inspects and the inspect button toggles the stats panel.
 */
using System;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Fighters;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FighterButton : SbBehaviour
{
    public Image PortraitImage;
    public Image IconImage;

    public Image ButtonForeground;
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Subtitle;
    public TextMeshProUGUI Level;
    public TextMeshProUGUI Owner;
    public GameObject ForSaleIcon;
    public GameObject InCombatIcon;
    public GameObject InSquadIcon;
    public GameObject PriceContainer;
    public GameObject DamagedGearIcon;
    public GameObject HardcoreLabel;
    public TextMeshProUGUI Price;
    public GameObject StatsContainer;

    public Image InspectButtonForeground;
    public Image InspectButtonIcon;

    public FighterStatsContainer Stats;

    private PitFighter _fighter;
    private Action<PitFighter> _onClickCallback;
    private bool _showStats;

    void Awake()
    {
        Clear();
    }

    private void Clear()
    {
        Title.text = string.Empty;
        Subtitle.text = string.Empty;
        Level.text = string.Empty;
        Owner.text = string.Empty;
        Price.text = string.Empty;
        Disable(HardcoreLabel);
        HideStats();
    }

    public void ShowStats(FighterStatsDisplayMode mode)
    {
        _showStats = true;
        Enable(StatsContainer, false);
        // Fills the panel from the current _fighter, so Set must run first for the right fighter
        // to show.
        Stats.Set(_fighter);
        Stats.DisplayMode = mode;
    }

    public void HideStats()
    {
        _showStats = false;
        Disable(StatsContainer);
    }

    private void OnDisable()
    {
        _onClickCallback = null;
        _fighter = null;
        HideStats();
    }

    public void Set(PitFighter fighter, Action<PitFighter> onClickCallback, bool isUpdateThread)
    {
        Enable();
        // Switching to a different fighter hides the stats panel. Setting the same fighter again
        // keeps it open.
        if (_fighter != fighter)
        {
            HideStats();
            _fighter = fighter;
        }
        _onClickCallback = onClickCallback;
        if (!isUpdateThread)
        {
            Update();
        }
    }

    private void Update()
    {
        if (_fighter == null)
        {
            Clear();
            return;
        }

        PortraitImage.sprite = DirePortraitManager.Get(_fighter);
        IconImage.sprite = DireSpriteManager.Get(_fighter.Type);
        IconImage.color = UiManager.GetUiColor(_fighter);

        Title.text = _fighter.LongName;
        var sub = _fighter.Race.GetName() + " " + _fighter.Type.GetName(_fighter.Race);
        // The rarity prefix appears only for non-hero fighters whose AiType casts below 1. A
        // non-hero with AiType 0 gets the rarity name before race and type, and the Hardcore
        // prefix then goes in front of both.
        if (_fighter.Type != FighterType.Hero && (int)_fighter.AiType < 1)
        {
            sub = _fighter.Rarity.GetFighterName() + " " + sub;
        }
        if (_fighter.IsHardcore)
        {
            sub = "Hardcore " + sub;
        }
        Subtitle.text = sub;
        // AiType values that cast to 1 or more are appended to the level text by their enum name.
        if ((int)_fighter.AiType >= 1)
        {
            Level.text = "Level " + _fighter.Level + " " + _fighter.AiType;
        }
        else
        {
            Level.text = "Level " + _fighter.Level;
        }
        SetEnabled(ForSaleIcon, _fighter.SalePrice > 0);
        SetEnabled(InCombatIcon, _fighter.Squad != null && _fighter.Squad.InBattle);
        SetEnabled(InSquadIcon, _fighter.Squad != null);
        SetEnabled(DamagedGearIcon, _fighter.Equipment.GetHasDamaged());
        SetEnabled(HardcoreLabel, _fighter.IsHardcore);

        // Without a callback, the inspect button is the stats toggle, so it shows the dropdown
        // icon and its toggle state follows _showStats. With a callback, it shows the inspect icon
        // on plain white.
        if (_onClickCallback == null)
        {
            if (InspectButtonIcon != null)
            {
                InspectButtonIcon.sprite = DireSpriteManager.Instance.DropdownMenu;
            }
            if (InspectButtonForeground != null)
            {
                UiManager.SetUiToggleButton(InspectButtonForeground, null, _showStats, false);
            }
        }
        else
        {
            if (InspectButtonIcon != null)
            {
                InspectButtonIcon.sprite = DireSpriteManager.Instance.Inspect;
            }
            if (InspectButtonForeground != null)
            {
                InspectButtonForeground.color = Color.white;
            }
        }

        // The price uses the current culture's group separator, so 1234567 shows as 1,234,567.
        if (_fighter.SalePrice > 0)
        {
            Enable(PriceContainer, false);
            Enable(ForSaleIcon, false);
            Price.text = _fighter.SalePrice.ToString("#,0");
        }
        else
        {
            Disable(PriceContainer);
            Disable(ForSaleIcon);
        }

        if (_showStats)
        {
            Enable(StatsContainer, false);
            Stats.Set(_fighter);
        }
        else
        {
            Disable(StatsContainer);
        }

        if (_fighter.Player == null)
        {
            Owner.text = "- No Owner -";
            Owner.color = UiManager.Instance.UiButtonTextOff;
        }
        else
        {
            Owner.text = _fighter.Player.Name;
            Owner.color = UiManager.GetColor(_fighter.Player);
        }
        var battle = ClientManager.Battle;
        // The foreground takes a battle color only when a client battle exists and includes this
        // fighter. Otherwise it stays white.
        if (battle == null || !battle.Fighters.Contains(_fighter))
        {
            ButtonForeground.color = Color.white;
        }
        else
        {
            ButtonForeground.color = UiManager.GetBattleColor(_fighter);
        }
    }

    public void OnClick()
    {
        if (_onClickCallback != null)
        {
            _onClickCallback(_fighter);
        }
        else
        {
            UiManager.Inspect(_fighter);
        }
    }

    public void OnClick_Inspect()
    {
        if (_onClickCallback != null)
        {
            UiManager.Inspect(_fighter);
        }
        else
        {
            // Only flips the flag. The next Update shows or hides the stats panel to match.
            _showStats = !_showStats;
        }
    }
}
