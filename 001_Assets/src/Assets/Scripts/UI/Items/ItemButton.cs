/*
 * Renders one PitItem as a clickable button: rarity-tinted name and icon, level, category, sale
 * price, broken state, a speed value, a damage or resistance line and an optional row of stat
 * summaries. Set stores the item, the stats flag and an optional click callback, and the Unity
 * Update message re-renders everything from those stored fields each frame while the component is
 * enabled. OnDisable drops the item and callback, so after being re-enabled the button shows as
 * cleared until Set is called again. The callback also decides what the two click handlers do and
 * which sprite the inspect button shows.
 */
using NUtility.Shared;
using Brarator.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Items;
using ThePit.Logic.Fighters;
using UnityEngine;
using UnityEngine.UI;

public class ItemButton : SbBehaviour
{
    public Image Icon;
    public Image InspectButtonIcon;
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Enchant;
    public TextMeshProUGUI Level;
    public TextMeshProUGUI Subtitle;
    public TextMeshProUGUI Time;
    public TextMeshProUGUI AdditionalInfo;
    public GameObject SummaryContainer;
    public TextMeshProUGUI SummaryStat1;
    public TextMeshProUGUI SummaryStat2;
    public TextMeshProUGUI SummaryStat3;
    public TextMeshProUGUI SummaryStat4;
    public TextMeshProUGUI SummaryStat5;
    public TextMeshProUGUI SummaryStat6;
    public TextMeshProUGUI SummaryStat7;
    public TextMeshProUGUI SummaryStat8;
    public GameObject Hourglass;
    public GameObject BrokenIcon;
    public GameObject ForSaleIcon;
    public GameObject PriceContainer;
    public TextMeshProUGUI PriceText;

    public Image ButtonForeground; //Used for tinting to identify broken items
    public Sprite DefaultEmptyIcon;

    /// <summary>
    /// State written only by Set and read by every Update; a null item makes Update fall back to
    /// Clear.
    /// </summary>
    private PitItem _item;
    private Action<PitItem> _onClickCallback;
    private bool _showStats;

    public Color32 UiEmptyIconColor => UiManager.Instance.UiEmptyIconColor;
    public Color32 UiDurabilityNormalColor => UiManager.Instance.UiDurabilityNormalColor;
    public Color32 UiDurabilityDamagedColor => UiManager.Instance.UiDurabilityDamagedColor;

    public static Color32 UiStatLabelNegative => UiManager.Instance.UiStatLabelNegative;
    public static Color32 UiStatLabelPositive => UiManager.Instance.UiStatLabelPositive;

    #region Unity
    /// <summary>
    /// Starts every button blank so a freshly spawned one shows nothing before Set.
    /// </summary>
    private void Awake()
    {
        Clear();
    }

    /// <summary>
    /// Resets to the empty look: hidden summary, blank texts, the default icon in the empty color,
    /// normal durability tint, and hourglass, broken icon and time hidden.
    /// </summary>
    public void Clear()
    {
        SummaryContainer.Disable();

        Title.text = string.Empty;
        Enchant.text = string.Empty;
        Subtitle.text = string.Empty;
        Level.text = string.Empty;

        Icon.sprite = DefaultEmptyIcon;
        Icon.color = UiEmptyIconColor;
        ButtonForeground.color = UiDurabilityNormalColor;
        Hourglass.Disable();
        BrokenIcon.Disable();
        Time.gameObject.Disable();
    }

    private void OnDisable()
    {
        //Null out callback to ensure no future events are fired
        _onClickCallback = null;
        // With the item gone, Update clears the display and a click handler would pass null along.
        _item = null;
    }

    #endregion

    /// <summary>
    /// When isUpdateThread is true the immediate refresh is skipped and the next Update draws the
    /// new item instead.
    /// </summary>
    public void Set(PitItem item, bool showStats, Action<PitItem> onClickCallback = null, bool isUpdateThread = false)
    {
        this.Enable();
        _item = item;
        _showStats = showStats;
        _onClickCallback = onClickCallback;

        if (!isUpdateThread)
        {
            Update(); //Instantly call update now
        }
    }

    /// <summary>
    /// Rebuilds the whole display from scratch each call, so any change to the stored item shows up
    /// by the next frame.
    /// </summary>
    private void Update()
    {
        if (_item == null)
        {
            Clear();
            return;
        }

        // An item counts as broken at condition zero or below; it gets the broken icon and the
        // damaged tint.
        BrokenIcon.SetEnabled(_item.Condition <= 0);
        ButtonForeground.color = _item.Condition > 0 ?
            UiDurabilityNormalColor : UiDurabilityDamagedColor;

        if (_item.SalePrice > 0)
        {
            PriceContainer.Enable(false);
            ForSaleIcon.Enable(false);
            if (PriceText != null)
            {
                // The "#,0" format groups thousands with the current culture's separator, so 12500
                // reads "12,500" where commas are used.
                PriceText.text = _item.SalePrice.ToString("#,0");
            }
        }
        else
        {
            PriceContainer.Disable();
            ForSaleIcon.Disable();
        }

        Title.text = _item.Name;
        Title.color = UiManager.GetColor(_item.Rarity);

        // The summary needs both the flag from Set and an assigned container; otherwise the whole
        // block stays hidden.
        if (_showStats && SummaryContainer != null)
        {
            //Get stats to display
            _item.GetDisplayInfo(out string c1, out string c2, out string c3, out string c4);
            // Only the second display value is shown, and only when it is non-empty.
            if (!String.IsNullOrEmpty(c2))
            {
                AdditionalInfo.gameObject.Enable(false);
                AdditionalInfo.text = c2;
            }
            else
            {
                AdditionalInfo.gameObject.Disable();
            }

            SetSummaryLabel(SummaryStat1, _item, StatType.Attack);
            SetSummaryLabel(SummaryStat2, _item, StatType.Aim);
            SetSummaryLabel(SummaryStat3, _item, StatType.Magic);
            SetSummaryLabel(SummaryStat4, _item, StatType.Defense);
            SetSummaryLabel(SummaryStat5, _item, StatType.Evasion);
            SetSummaryLabel(SummaryStat6, _item, StatType.Deflect);
            SetSummaryLabel(SummaryStat7, _item, StatType.Luck);
            SetSummaryLabel(SummaryStat8, _item, StatType.MaxHealth);

            // activeSelf reads each label's own flag, not the hierarchy, so the test still works
            // while the container itself is hidden; the container shows only if the extra info or
            // at least one stat label was switched on above.
            var any = GetSummaryTexts().Any(o => o.gameObject.activeSelf);
            SummaryContainer.SetEnabled(any);
        }
        else
        {
            SummaryContainer.Disable();
        }

        //Damage(Or healing)/level/time
        var damage = (_item as EquipmentItem)?.Enchant.GetDamage() ?? default(DamageType);
        // Weapons show attack speed beside the hourglass and either their healing or their damage,
        // so MaxDamage 12 reads "12 <type> Damage" in that type's color.
        if (_item is WeaponItem weapon)
        {
            Hourglass.Enable(false);
            Time.gameObject.Enable(false);
            Time.text = weapon.AttackSpeed.ToString();
            if (weapon.CanHeal)
            {
                Enchant.text = weapon.MaxHealing + " Healing";
                Enchant.color = SbManager<UiManager>.Instance.DamageHealing;
            }
            else
            {
                Enchant.text = weapon.MaxDamage + " " + damage + " Damage";
                Enchant.color = UiManager.GetColor(damage);
            }
        }
        else
        {
            if (_item is ArmorItem armor)
            {
                Hourglass.Enable(false);
                Time.gameObject.Enable(false);
                Time.text = armor.MoveSpeed.ToString();
            }
            else
            {
                Hourglass.Disable();
                Time.gameObject.Disable();
            }

            //Everything but weapons shows its resistance for the damage type
            var resist = _item.GetResist(damage);
            if (!NFloat.IsNearZero(resist))
            {
                Enchant.color = UiManager.GetColor(damage);
                if (resist > 0)
                {
                    Enchant.text = "+" + resist + " " + damage + " Resist";
                }
                else
                {
                    Enchant.text = resist + " " + damage + " Resist";
                }
            }
            else if (_item is ArmorItem)
            {
                Enchant.color = Color.white;
                Enchant.text = "Move Speed";
            }
            else
            {
                //Anything else, empty string!
                Enchant.text = string.Empty;
            }
        }

        Subtitle.text = _item.GetCategoryDescription();
        Level.text = "Level " + _item.Level;

        // Falls back to the default sprite when no icon is found for the item.
        var icon = DireSpriteManager.Get(_item);
        if (icon == null)
        {
            icon = DefaultEmptyIcon;
        }
        Icon.sprite = icon;
        // Must run after Title.color is set above, since the icon copies the rarity color.
        Icon.color = Title.color; //Tint the icon to match rarity

        // The sprite matches what OnClick_Inspect will do: the settings sprite when there is no
        // callback, since the click then opens the actions panel, and the inspect sprite when a
        // callback is set, since it then inspects.
        if (InspectButtonIcon != null)
        {
            InspectButtonIcon.sprite = _onClickCallback == null ?
                SbManager<DireSpriteManager>.Instance.Settings :
                SbManager<DireSpriteManager>.Instance.Inspect;
        }
    }

    /// <summary>
    /// With no callback a click inspects the item; otherwise the callback gets the current item.
    /// </summary>
    public void OnClick() //This runs the onclick logic currently set
    {
        if (_onClickCallback == null)
        {
            UiManager.Inspect(_item);
        }
        else
        {
            _onClickCallback(_item);
        }
    }

    /// <summary>
    /// Mirrors OnClick: without a callback it opens the item actions panel, with one it inspects
    /// instead.
    /// </summary>
    public void OnClick_Inspect()
    {
        if (_onClickCallback == null)
        {
            var panel = PanelManager.ShowPanel<ItemActionsPanel>();
            panel.Set(_item);
        }
        else
        {
            UiManager.Inspect(_item);
        }
    }

    /// <summary>
    /// Every text whose visibility decides whether the summary container is shown, the extra info
    /// first and then the eight stat labels.
    /// </summary>
    private IEnumerable<TextMeshProUGUI> GetSummaryTexts()
    {
        yield return AdditionalInfo;
        yield return SummaryStat1;
        yield return SummaryStat2;
        yield return SummaryStat3;
        yield return SummaryStat4;
        yield return SummaryStat5;
        yield return SummaryStat6;
        yield return SummaryStat7;
        yield return SummaryStat8;
    }

    private static void SetSummaryLabel(TextMeshProUGUI label, PitItem item, StatType stat)
    {
        SetSummaryLabel(label, stat, item.GetStat(stat));
    }

    /// <summary>
    /// Stats that are NULL or near zero are hidden. A remaining value below 0.000001 takes the
    /// negative color and prints its own sign, anything larger gets a leading "+" in the positive
    /// color. Health is rounded to a whole number and other stats keep one decimal, so MaxHealth
    /// 24.6 reads "+25 Health" and a stat of 2 reads "+2.0 &lt;stat name&gt;".
    /// </summary>
    private static void SetSummaryLabel(TextMeshProUGUI label, StatType stat, float value)
    {
        if (stat == StatType.NULL || NFloat.IsNearZero(value))
        {
            label.gameObject.Disable();
        }
        else if (value < 0.000001f)
        {
            label.gameObject.Enable(false);
            label.color = UiStatLabelNegative;
            if (stat == StatType.MaxHealth)
            {
                label.text = value.ToString("0") + " Health";
            }
            else
            {
                label.text = value.ToString("0.0") + " " + stat.GetName();
            }
        }
        else
        {
            label.gameObject.Enable(false);
            label.color = UiStatLabelPositive;
            if (stat == StatType.MaxHealth)
            {
                label.text = "+" + value.ToString("0") + " Health";
            }
            else
            {
                label.text = "+" + value.ToString("0.0") + " " + stat.GetName();
            }
        }
    }
}
