/*
 * Shows the graphics settings: quality tier, window mode, battery saver, shadows, camera effects,
 * resolution or orientation, and UI scale. It refreshes on show and on every update. Changes are
 * written to the quality object from SbConfigManager.GetQuality and saved, and the tier, shadow,
 * effect and orientation changes also call ApplyQualitySettings. Resolution and orientation
 * choices go through SelectTextListPanel with static callbacks that cast option.State back to
 * Resolution or ScreenOrientation. On mobile, the window and resolution actions redirect to the
 * orientation picker; on desktop the orientation action redirects to the resolution list.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Brarator.Unity;

public class SettingsGraphicsPanel : DirePanelBase
{
    /// <summary>
    /// The four tier buttons stand for SbQualityLevel OFF, LOW, MID and MAX, so "very low" is OFF.
    /// </summary>
    public Image VeryLowQualityForeground;
    public Image LowQualityForeground;
    public Image MidQualityForeground;
    public Image HighQualityForeground;
    public TextMeshProUGUI VeryLowQualityText;
    public TextMeshProUGUI LowQualityText;
    public TextMeshProUGUI MidQualityText;
    public TextMeshProUGUI HighQualityText;

    public TextMeshProUGUI ResolutionText;

    public Image BatterySaverForeground;
    public TextMeshProUGUI BatterySaverText;

    public Image WindowModeForeground;
    public TextMeshProUGUI WindowModeText;

    public Image ShadowToggleForeground;
    public TextMeshProUGUI ShadowToggleText;

    public Image EffectsToggleForeground;
    public TextMeshProUGUI EffectsToggleText;

    public TextMeshProUGUI UiScaleText;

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
        Refresh();
    }

    protected override void OnPanelHide()
    {
    }

    protected override void OnPanelUpdate()
    {
        Refresh();
    }
    
    private void Refresh()
    {
        var quality = SbConfigManager.GetQuality();
        if (quality == null)
        {
            // With no quality config nothing is updated, and the labels keep whatever they showed
            // last.
            return;
        }

        // At most one tier button lights, the one equal to quality.Value; a value outside these
        // four leaves all four dark.
        UiManager.SetUiToggleButton(VeryLowQualityForeground, VeryLowQualityText, quality.Value == SbQualityLevel.OFF, false);
        UiManager.SetUiToggleButton(LowQualityForeground, LowQualityText, quality.Value == SbQualityLevel.LOW, false);
        UiManager.SetUiToggleButton(MidQualityForeground, MidQualityText, quality.Value == SbQualityLevel.MID, false);
        UiManager.SetUiToggleButton(HighQualityForeground, HighQualityText, quality.Value == SbQualityLevel.MAX, false);

        // This button lights when the game runs windowed, the reverse of Screen.fullScreen.
        UiManager.SetUiToggleButton(WindowModeForeground, WindowModeText, !Screen.fullScreen, false);

        UiManager.SetUiToggleButton(BatterySaverForeground, BatterySaverText, quality.BatterySaverMode, false);
        UiManager.SetUiToggleButton(ShadowToggleForeground, ShadowToggleText, quality.Shadows, false);
        UiManager.SetUiToggleButton(EffectsToggleForeground, EffectsToggleText, quality.CameraEffects, false);

        if (SbConfigManager.IS_MOBILE)
        {
            // Mobile shows the current orientation's name instead of a pixel size.
            ResolutionText.text = "- Orientation -\n" + GetName(Screen.orientation);
        }
        else
        {
            ResolutionText.text = "- Resolution -\n" + Screen.width + " x " + Screen.height;
        }

        // The scale is shown with one decimal, so a CanvasScale of 1.2 reads "1.2" above "UI
        // Scale".
        UiScaleText.text = quality.CanvasScale.ToString("0.0") + "\nUI Scale";
    }

    public void OnClick_GoBackToSettings()
    {
        Hide();
        PanelManager.ShowPanel<SettingsPanel>();
    }

    public void SetQualityVeryLow()
    {
        SetQuality(SbQualityLevel.OFF);
    }

    public void SetQualityLow()
    {
        SetQuality(SbQualityLevel.LOW);
    }

    public void SetQualityMid()
    {
        SetQuality(SbQualityLevel.MID);
    }

    public void SetQualityMax()
    {
        SetQuality(SbQualityLevel.MAX);
    }

    public void SetQuality(SbQualityLevel value)
    {
        var quality = SbConfigManager.GetQuality();
        // Picking the tier that is already active returns early, with no save and no re-apply.
        if (quality == null || quality.Value == value)
        {
            return;
        }

        quality.Value = value;
        // The check uses the enum's ordering, so on mobile LOW and every level ordered below it
        // also switch off shadows and camera effects.
        if (SbConfigManager.IS_MOBILE && value <= SbQualityLevel.LOW)
        {
            quality.Shadows = false;
            quality.CameraEffects = false;
        }

        // The config is saved before ApplyQualitySettings is called, and this order is repeated in
        // the toggles below.
        SbConfigManager.Save();
        SbConfigManager.ApplyQualitySettings();
    }

    public void OnClick_ToggleBatterySaver()
    {
        var config = SbConfigManager.GetConfig();
        var qual = config == null ? null : config.Quality;
        if (qual == null)
        {
            return;
        }

        qual.BatterySaverMode = !qual.BatterySaverMode;
        SbConfigManager.Save();

        // The popup appears only when battery saver is switched on, not when it is switched off.
        if (!qual.BatterySaverMode)
        {
            return;
        }
        
        PopupManager.Show("Battery Saver Mode", "Environment maps will now load as an empty scene!");
    }

    public void OnClick_ToggleWindowMode()
    {
        // Mobile has no window mode, so this button opens the orientation picker there.
        if (SbConfigManager.IS_MOBILE)
        {
            OnClick_Orientation();
        }
        else
        {
            // The current width and height are kept and only the fullscreen flag is inverted.
            Screen.SetResolution(Screen.width, Screen.height, !Screen.fullScreen);
        }
    }

    public void OnClick_ToggleShadows()
    {
        var quality = SbConfigManager.GetQuality();
        quality.Shadows = !quality.Shadows;

        SbConfigManager.Save();
        SbConfigManager.ApplyQualitySettings();
    }

    public void OnClick_ToggleCameraEffects()
    {
        var quality = SbConfigManager.GetQuality();
        quality.CameraEffects = !quality.CameraEffects;

        SbConfigManager.Save();
        SbConfigManager.ApplyQualitySettings();

        // The warning is shown after the change has been saved and applied, and only when effects
        // are enabled on mobile.
        if (quality.CameraEffects && SbConfigManager.IS_MOBILE)
        {
            PopupManager.Show("Performance Warning", "Camera Effects are not optimized for mobile!\n" +
                "You might experience battery drain and visual bugs.\n" +
                "(Some devices will not have any issues)");
        }
    }

    public void OnClick_Orientation()
    {
        if (SbConfigManager.IS_MOBILE)
        {
            // The current orientation is passed to each option so that the matching one is marked
            // as selected.
            var value = Screen.orientation;

            var autoOption = CreateOrientationOption(ScreenOrientation.AutoRotation, value);
            var portraitOption = CreateOrientationOption(ScreenOrientation.Portrait, value);
            var portraitReversedOption = CreateOrientationOption(ScreenOrientation.PortraitUpsideDown, value);
            var landscapeOption = CreateOrientationOption(ScreenOrientation.LandscapeLeft, value);
            var landscapeReversedOption = CreateOrientationOption(ScreenOrientation.LandscapeRight, value);

            var options = new [] { autoOption, portraitOption, portraitReversedOption, landscapeOption, landscapeReversedOption };
            var list = PanelManager.ShowPanel<SelectTextListPanel>();
            list.Set("Screen Orientation", options, OnSelectOrientation);
        }
        else
        {
            OnClick_Resolution();
        }
    }

    public void OnClick_Resolution()
    {
        if (!SbConfigManager.IS_MOBILE)
        {
            // Unity lists resolutions lowest first, so reversing them puts the largest at the top.
            var resolutions = Screen.resolutions.Reverse().ToArray();
            var options = new SelectTextOption[resolutions.Length];

            var currentWidth = Screen.width;
            var currentHeight = Screen.height;

            for (var i = 0; i < resolutions.Length; i++)
            {
                var res = resolutions[i];
                // Only width and height are compared, so several entries of the same size with
                // different refresh rates can all be marked as selected.
                var selected = res.width == currentWidth && res.height == currentHeight;

                options[i] = new SelectTextOption(res.width + " x " + res.height, null, res, selected);
            }

            var list = PanelManager.ShowPanel<SelectTextListPanel>();
            list.Set("Screen Resolution", options, OnSetScreenResolution);
        }
        else
        {
            OnClick_Orientation();
        }
    }

    public void OnClick_UiScaleUp()
    {
        // Each click moves the scale by 0.1, clamped in ChangeUiScale.
        ChangeUiScale(0.1f);
    }

    public void OnClick_UiScaleDown()
    {
        ChangeUiScale(-0.1f);
    }

    private static void ChangeUiScale(float delta)
    {
        var quality = SbConfigManager.GetQuality();
        var value = quality.CanvasScale + delta;
        // The scale is clamped to the range 0.8 to 3. For example, 0.85 - 0.1 = 0.75 becomes 0.8,
        // and 2.95 + 0.1 = 3.05 becomes 3.
        if (value <= 0.8f)
        {
            value = 0.8f;
        }
        else if (value >= 3)
        {
            value = 3;
        }

        quality.CanvasScale = value;
        // The new scale is saved without ApplyQualitySettings; the label picks it up on the next
        // refresh.
        SbConfigManager.Save();
    }

    private static void OnSelectOrientation(ISelectTextOption option)
    {
        var quality = SbConfigManager.GetQuality();
        // option.State holds the ScreenOrientation placed there by CreateOrientationOption.
        quality.Orientation = (ScreenOrientation) option.State;
        SbConfigManager.Save();
        SbConfigManager.ApplyQualitySettings();
    }

    private static SelectTextOption CreateOrientationOption(ScreenOrientation orientation, ScreenOrientation current)
    {
        // The option's label and State both derive from the orientation, and it is preselected
        // when that orientation matches the current one.
        return new SelectTextOption(GetName(orientation), null, orientation, current == orientation);
    }

    private static void OnSetScreenResolution(ISelectTextOption option)
    {
        var resolution = (Resolution) option.State;
        // The chosen size is applied while the current fullscreen mode is kept.
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
    }

    private static string GetName(ScreenOrientation orientation)
    {
        // Off mobile every orientation maps to the same fixed label.
        if (!SbConfigManager.IS_MOBILE)
        {
            return "Desktop PC";
        }

        switch (orientation)
        {
            case ScreenOrientation.AutoRotation:
                return "Auto Rotate";
            case ScreenOrientation.Portrait:
                return "Portrait";
            case ScreenOrientation.PortraitUpsideDown:
                return "Portrait Reversed";
            case ScreenOrientation.LandscapeLeft:
                return "Landscape";
            case ScreenOrientation.LandscapeRight:
                return "Landscape Reversed";
            default:
                return "Unknown";
        }
    }
}
