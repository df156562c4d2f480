/*
 * Lets the player pick a fighter type together with a hardcore flag and passes both to a callback
 * supplied by the caller. Set chooses which of the None, Hero and Hardcore buttons are enabled,
 * stores the callback and clears the flag. The update redraws the hardcore toggle and warning from
 * that flag. Each type button goes through Select, which hides the panel and then reports the
 * choice.
 */
using System;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Fighters;
using UnityEngine;
using UnityEngine.UI;

public class SelectFighterTypePanel : DirePanelBase
{
    public GameObject NoneButton;
    public GameObject HeroButton;
    public GameObject HardcoreButton;
    public GameObject HardcoreWarning;
    public TMPro.TextMeshProUGUI HardcoreWarningText;
    public TMPro.TextMeshProUGUI ToggleHardcoreText;
    public Image ToggleHardcoreForeground;
    /// <summary>
    /// Starts false on every Set. It is flipped only by the toggle button and is sent along with
    /// whichever type is picked.
    /// </summary>
    private bool _hardcoreFilter;
    private Action<FighterType, bool> _callback;

    public void Set(bool allowNull, bool allowHero, bool allowHardcore, Action<FighterType, bool> callback)
    {
        NoneButton.SetEnabled(allowNull);
        HeroButton.SetEnabled(allowHero);
        HardcoreButton.SetEnabled(allowHardcore);
        _callback       = callback;
        // The flag is cleared here so that a hardcore choice from an earlier opening does not
        // carry over into a new one.
        _hardcoreFilter = false;
    }

    protected override void OnPanelAwake()
    {
        HardcoreWarningText.text = PitConstants.HARDCORE_WARNING;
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
        _callback = null;
    }

    protected override void OnPanelUpdate()
    {
        // The toggle and the warning are redrawn from the flag on each update, so a click only has
        // to flip the bool.
        UiManager.SetUiToggleButton(ToggleHardcoreForeground, ToggleHardcoreText, _hardcoreFilter, true);
        HardcoreWarning.SetEnabled(_hardcoreFilter);
    }

    public void OnClick_ToggleHardcore() => _hardcoreFilter = !_hardcoreFilter;

    public void OnClick_None() => Select(FighterType.NULL);

    public void OnClick_Hero() => Select(FighterType.Hero);

    public void OnClick_Mage() => Select(FighterType.Mage);

    public void OnClick_Rogue() => Select(FighterType.Rogue);

    public void OnClick_Paladin() => Select(FighterType.Paladin);

    public void OnClick_Archer() => Select(FighterType.Archer);

    public void OnClick_Warrior() => Select(FighterType.Warrior);

    public void OnClick_Healer() => Select(FighterType.Healer);

    private void Select(FighterType type)
    {
        // The callback is copied to a local before Hide, so the call still happens even though
        // OnPanelHide nulls the field.
        Action<FighterType, bool> callback = _callback;
        Hide();
        callback?.Invoke(type, _hardcoreFilter);
    }
}
