/*
 * Lets the player pick one stat, or none, and passes it to a callback. Set toggles the none button
 * and stores the callback. Each button handler passes a fixed StatType to Select, which hides the
 * panel and then calls the callback with it.
 */
using System;
using Brarator.Unity;
using ThePit.Logic;
using UnityEngine;

public class SelectStatTypePanel : DirePanelBase
{
    public GameObject NoneButton;
    private Action<StatType> _callback;

    /// <summary>
    /// Only the none button is toggled here; the stat buttons stay as laid out in the scene.
    /// </summary>
    public void Set(bool allowNull, Action<StatType> callback)
    {
        NoneButton.SetEnabled(allowNull);
        _callback = callback;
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
        // Clearing the callback on hide means a panel that is reopened without a new Set reports
        // to nobody.
        _callback = null;
    }

    protected override void OnPanelUpdate()
    {
    }

    /// <summary>
    /// One handler per stat button, each fixed to one StatType. The None handler sends
    /// StatType.NULL.
    /// </summary>
    public void OnClick_Evasion() => Select(StatType.Evasion);

    public void OnClick_Defense() => Select(StatType.Defense);

    public void OnClick_Magic() => Select(StatType.Magic);

    public void OnClick_Luck() => Select(StatType.Luck);

    public void OnClick_MaxHealth() => Select(StatType.MaxHealth);

    public void OnClick_Attack() => Select(StatType.Attack);

    public void OnClick_Aim() => Select(StatType.Aim);

    public void OnClick_Deflect() => Select(StatType.Deflect);

    public void OnClick_LightningResist() => Select(StatType.LightningResist);

    public void OnClick_FireResist() => Select(StatType.FireResist);

    public void OnClick_FrostResist() => Select(StatType.FrostResist);

    public void OnClick_DiseaseResist() => Select(StatType.DiseaseResist);

    public void OnClick_PoisonResist() => Select(StatType.PoisonResist);

    public void OnClick_HolyResist() => Select(StatType.HolyResist);

    public void OnClick_None() => Select(StatType.NULL);

    private void Select(StatType stat)
    {
        // Copied before Hide because OnPanelHide nulls _callback; the local still holds the
        // caller.
        Action<StatType> callback = _callback;
        Hide();
        callback?.Invoke(stat);
    }
}
