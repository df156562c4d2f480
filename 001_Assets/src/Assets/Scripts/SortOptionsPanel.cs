/*
 * Shows a list of sort orders and reports the one picked to a caller-supplied callback. The caller
 * passes a label and the callback through Set. A click resolves to a SearchSortOrder, drops the
 * stored callback, hides the panel and then invokes the callback once. The stat option opens a
 * stat picker first and converts the chosen stat into a sort order.
 */
using Brarator.Unity;
using System;
using TMPro;
using ThePit.Logic;

/// <summary>
/// Keeps only one pending callback at a time, and any hide clears it.
/// </summary>
public class SortOptionsPanel : DirePanelBase
{
    // Unity UI
    //-----------------------------------------------------------------------------------------------------------------
    public TextMeshProUGUI TypeButtonText;
    
    // Vars
    //-----------------------------------------------------------------------------------------------------------------
    Action<SearchSortOrder> _callback;
    
    
    // Access
    //-----------------------------------------------------------------------------------------------------------------
    public void Set(string typeDescription, Action<SearchSortOrder> callback)
    { 
        // The label goes on the type button. If Set is never called, clicks just hide the panel
        // because Select finds no callback.
        TypeButtonText.text = typeDescription;
        _callback = callback;
    }

    // Life
    //-----------------------------------------------------------------------------------------------------------------
    protected override void OnPanelAwake() { }
    protected override void OnPanelStart() { }
    protected override void OnPanelDestroy() { }
    protected override void OnPanelShow() { }

    protected override void OnPanelHide()
    {
        // Clears the callback on every hide, including the one Select triggers, so a stale
        // callback cannot fire on a later showing.
        _callback = null;
    }
    
    protected override void OnPanelUpdate() { }
    
    
    // Events
    //-----------------------------------------------------------------------------------------------------------------
    public void OnClick_AlphaA()
        => Select(SearchSortOrder.AlphaA);
    
    public void OnClick_AlphaZ()
        => Select(SearchSortOrder.AlphaZ);
    
    public void OnClick_LevelLow()
        => Select(SearchSortOrder.LevelLow);
    
    public void OnClick_LevelHigh()
        => Select(SearchSortOrder.LevelHigh);
    
    public void OnClick_PriceLow()
        => Select(SearchSortOrder.PriceLow);
    
    public void OnClick_PriceHigh()
        => Select(SearchSortOrder.PriceHigh);
    
    public void OnClick_RarityLow()
        => Select(SearchSortOrder.RarityLow);
    
    public void OnClick_RarityHigh()
        => Select(SearchSortOrder.RarityHigh);
    
    public void OnClick_ValueLow()
        => Select(SearchSortOrder.ValueLow);
    
    public void OnClick_ValueHigh()
        => Select(SearchSortOrder.ValueHigh);
    
    public void OnClick_Type()
        => Select(SearchSortOrder.Type);

    /// <summary>
    /// Select runs only when the user picks a stat, and it reads _callback at that moment. The
    /// choice reaches the caller only if this panel has not been hidden in the meantime.
    /// </summary>
    public void OnClick_Stat()
    {
        var panel = PanelManager.ShowPanel<SelectStatTypePanel>();
        panel.Set(false,stat => 
        {
            Select(stat.GetSortType());
        });
    }


    // Utils
    //-----------------------------------------------------------------------------------------------------------------
    void Select(SearchSortOrder option)
    {
        // The callback is copied to a local before Hide, because Hide leads to OnPanelHide setting
        // _callback to null. Clearing it here also stops a second click from invoking it twice.
        var callback = _callback;
        _callback = null;
        
        // Must happen before we invoke, as the callback may wish to create a panel.
        Hide();
        
        callback?.Invoke(option);
    }
}
