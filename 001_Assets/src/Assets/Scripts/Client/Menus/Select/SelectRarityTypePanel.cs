/*
 * Lets the player pick a rarity, or none, and passes it to a callback. Set enables the none button
 * as told and labels the six rarity buttons with either fighter names or item names. Each rarity
 * button goes through Select, which hides the panel and then calls the callback.
 */
using System;
using Brarator.Unity;
using ThePit.Logic;
using UnityEngine;

public class SelectRarityTypePanel : DirePanelBase
{
    /// <summary>
    /// Text labels for the six rarity buttons. Set rewrites them on each call, so the panel can
    /// switch between fighter and item naming.
    /// </summary>
    public TMPro.TextMeshProUGUI R1;
    /// <summary>
    /// Enabled or disabled by allowNull in Set.
    /// </summary>
    public GameObject NullButton;
    public TMPro.TextMeshProUGUI R2;
    public TMPro.TextMeshProUGUI R3;
    public TMPro.TextMeshProUGUI R4;
    public TMPro.TextMeshProUGUI R5;
    public TMPro.TextMeshProUGUI R6;
    private Action<RarityType> _callback;

    public void Set(Action<RarityType> callback, bool allowNull, bool useFighterNames)
    {
        _callback = callback;
        NullButton.SetEnabled(allowNull);
        // With useFighterNames true every label uses GetFighterName, otherwise GetItemName; all
        // six follow the same flag.
        R1.text = useFighterNames ? RarityType.R1.GetFighterName() : RarityType.R1.GetItemName();
        R2.text = useFighterNames ? RarityType.R2.GetFighterName() : RarityType.R2.GetItemName();
        R3.text = useFighterNames ? RarityType.R3.GetFighterName() : RarityType.R3.GetItemName();
        R4.text = useFighterNames ? RarityType.R4.GetFighterName() : RarityType.R4.GetItemName();
        R5.text = useFighterNames ? RarityType.R5.GetFighterName() : RarityType.R5.GetItemName();
        R6.text = useFighterNames ? RarityType.R6.GetFighterName() : RarityType.R6.GetItemName();
    }

    protected override void OnPanelAwake()
    {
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
        // The callback is dropped on hide so a stale caller is never called.
        _callback = null;
    }

    protected override void OnPanelUpdate()
    {
    }

    public void OnClick_Null() => Select(RarityType.NULL);

    public void OnClick_R1() => Select(RarityType.R1);

    public void OnClick_R2() => Select(RarityType.R2);

    public void OnClick_R3() => Select(RarityType.R3);

    public void OnClick_R4() => Select(RarityType.R4);

    public void OnClick_R5() => Select(RarityType.R5);

    public void OnClick_R6() => Select(RarityType.R6);

    private void Select(RarityType type)
    {
        // Copied before Hide because OnPanelHide clears _callback.
        Action<RarityType> callback = _callback;
        Hide();
        callback?.Invoke(type);
    }
}
