/*
 * Provides the debug submenu. Each frame it shows debug flags on its button labels, and its clicks
 * flip those flags, clear the asset bundle cache, or force a map type and weather. Forcing a map
 * takes two steps. The map-type list's callback stores an override on the scene manager, and for
 * any map other than Dungeon it opens a second list whose callback stores a weather override. The
 * debug-info flag is saved through SbConfigManager.Save, while the test-assets flag is only
 * flipped on the config manager instance. Escape and the back button both return to the main
 * settings panel.
 */
using System.Linq;
using NUtility.Shared;
using Brarator.Unity.AssetBundles;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Brarator.Unity;

public class SettingsDebugPanel : DirePanelBase
{
    public TextMeshProUGUI DebugTestAssetsButtonText;
    public TextMeshProUGUI FpsCounterButtonText;

    internal override void OnEscapePressed()
    {
        OnClick_GoBackToSettings();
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
    }

    protected override void OnPanelUpdate()
    {
        // The labels are rebuilt on every update, so they follow changes made anywhere without an
        // explicit refresh.
        var scene = SbManager<DireSceneManager>.Instance;

        var config = SbConfigManager.GetConfig();

        var manager = SbManager<SbConfigManager>.Instance;
        // The label shows "?" only when no scene manager exists, although the value comes from the
        // config manager; with a scene manager but no config manager it reads OFF.
        DebugTestAssetsButtonText.text = scene == null ? "Test\nAssets\n?" : 
            "Test\nAssets\n" + (manager != null && manager.UseTestAssets ? "ON" : "OFF");
        // With no loaded config the debug-info label is left blank instead of showing ON or OFF.
        FpsCounterButtonText.text = config == null ? string.Empty : "Debug\nInfo\n" + (config.ShowDebugInfo ? "ON" : "OFF");
    }

    public void OnClick_GoBackToSettings()
    {
        Hide();
        PanelManager.ShowPanel<SettingsPanel>();
    }

    public void OnClick_DebugLog()
    {
        Hide();
        PanelManager.ShowPanel<SettingsDebugLogPanel>();
    }

    public void OnClick_DebugForceMap()
    {
        // Each MapType value becomes one option, none preselected, whose State carries the enum
        // value that OnSelectedMapCallback casts back.
        var options = EnumUtil.GetValues<MapType>().ToArray()
           .Select(type => (ISelectTextOption)new SelectTextOption(type.GetName(), null, type, false)).ToArray();

        var list = PanelManager.ShowPanel<SelectTextListPanel>();
        list.Set("Select Map Type", options, OnSelectedMapCallback);
    }  
    
    public void OnClick_DebugTestAssets()
    {
        var manager = SbManager<SbConfigManager>.Instance;
        if (manager != null)
        {
            // This flip is in memory only; no Save follows, unlike the debug-info toggle.
            manager.UseTestAssets = !manager.UseTestAssets;
        }
    }

    public void OnClick_DebugFpsCounter()
    {
        var config = SbConfigManager.GetConfig();
        config.ShowDebugInfo = !config.ShowDebugInfo;
        
        // Saving right after the flip keeps the stored config in step with the label built in
        // OnPanelUpdate.
        SbConfigManager.Save();
    }

    public void OnClick_ClearCache()
    {
        var bundles = SbManager<AssetBundleManager>.Instance;
        if (bundles != null)
        {
            // The clear is attempted only when the bundle manager exists, and whatever
            // TryClearCache reports is ignored here.
            bundles.TryClearCache();
        }
    }

    private void OnSelectedMapCallback(ISelectTextOption option)
    {
        var map = (MapType) option.State;
        SbManager<DireSceneManager>.Instance.OverrideMapType = map;
        // Choosing Dungeon skips the weather prompt, so any weather override set earlier stays as
        // it was.
        if (map != MapType.Dungeon)
        {
            var weathers = EnumUtil.GetValues<MapWeather>().ToArray();
            // Weather labels come from ToString, while map labels use GetName.
            var weatherOptions = weathers.Select(weather => new SelectTextOption(weather.ToString(), null, weather, false)).ToArray();
            var list = PanelManager.ShowPanel<SelectTextListPanel>();
            list.Set("Select Map Weather", weatherOptions, OnSelectedWeatherCallback);
        }
    }

    private static void OnSelectedWeatherCallback(ISelectTextOption option)
    {
        var type = (MapWeather) option.State;
        SbManager<DireSceneManager>.Instance.OverrideMapWeather = type;
    }
}
