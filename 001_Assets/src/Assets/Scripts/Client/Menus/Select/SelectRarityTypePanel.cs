using System;
using Brarator.Unity;
using ThePit.Logic;
using UnityEngine;

public class SelectRarityTypePanel : DirePanelBase
{
    public TMPro.TextMeshProUGUI R1;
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
        R1.text = useFighterNames ? RarityType.Common.GetFighterName() : RarityType.Common.GetItemName();
        R2.text = useFighterNames ? RarityType.Uncommon.GetFighterName() : RarityType.Uncommon.GetItemName();
        R3.text = useFighterNames ? RarityType.Rare.GetFighterName() : RarityType.Rare.GetItemName();
        R4.text = useFighterNames ? RarityType.Mega_Rare.GetFighterName() : RarityType.Mega_Rare.GetItemName();
        R5.text = useFighterNames ? RarityType.Set.GetFighterName() : RarityType.Set.GetItemName();
        R6.text = useFighterNames ? RarityType.God.GetFighterName() : RarityType.God.GetItemName();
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
        _callback = null;
    }

    protected override void OnPanelUpdate()
    {
    }

    public void OnClick_Null() => Select(RarityType.None);

    public void OnClick_R1() => Select(RarityType.Common);

    public void OnClick_R2() => Select(RarityType.Uncommon);

    public void OnClick_R3() => Select(RarityType.Rare);

    public void OnClick_R4() => Select(RarityType.Mega_Rare);

    public void OnClick_R5() => Select(RarityType.Set);

    public void OnClick_R6() => Select(RarityType.God);

    private void Select(RarityType type)
    {
        Action<RarityType> callback = _callback;
        Hide();
        callback?.Invoke(type);
    }
}
