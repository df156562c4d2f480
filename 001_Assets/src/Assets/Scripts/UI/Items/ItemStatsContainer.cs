/*
 * Fills a detailed stat sheet for one item: a label and value for each combat stat, durability as
 * current over maximum, a speed row that depends on the item type and a resistance row. Set(null)
 * hides the sheet; any other item redraws every row. Broken items, those at condition zero or
 * below, grey out positive stats, while negative values keep the "on" label and the negative color
 * either way.
 */
using UnityEngine;
using ThePit.Logic;
using ThePit.Logic.Items;
using TMPro;
using NUtility.Shared;
using Brarator.Unity;

public class ItemStatsContainer : SbBehaviour
{
    public TextMeshProUGUI AttackLabel;
    public TextMeshProUGUI AttackBase;

    public TextMeshProUGUI AimLabel;
    public TextMeshProUGUI AimBase;

    public TextMeshProUGUI MagicLabel;
    public TextMeshProUGUI MagicBase;

    public TextMeshProUGUI DefenseLabel;
    public TextMeshProUGUI DefenseBase;

    public TextMeshProUGUI DeflectLabel;
    public TextMeshProUGUI DeflectBase;

    public TextMeshProUGUI LuckLabel;
    public TextMeshProUGUI LuckBase;

    public TextMeshProUGUI HealthLabel;
    public TextMeshProUGUI HealthBase;

    public TextMeshProUGUI EvasionLabel;
    public TextMeshProUGUI EvasionBase;

    public TextMeshProUGUI ResistLabel;
    public TextMeshProUGUI ResistBase;

    public TextMeshProUGUI SpeedLabel;
    public TextMeshProUGUI SpeedBase;

    public TextMeshProUGUI DurabilityLabel;
    public TextMeshProUGUI DurabilityBase;

    public GameObject BrokenIcon;

    public Color32 UiStatLabelNegative => UiManager.Instance.UiStatLabelNegative;
    public Color32 UiStatLabelPositive => UiManager.Instance.UiStatLabelPositive;
    public Color32 UiStatLabelOn => UiManager.Instance.UiStatLabelOn;
    public Color32 UiStatLabelOff => UiManager.Instance.UiStatLabelOff;

    /// <summary>
    /// Value texts start as a single space until the first Set fills them.
    /// </summary>
    private void Awake()
    {
        AttackBase.text = " ";
        AimBase.text = " ";
        MagicBase.text = " ";
        DefenseBase.text = " ";
        DeflectBase.text = " ";
        LuckBase.text = " ";
        HealthBase.text = " ";
        EvasionBase.text = " ";
        ResistBase.text = " ";
        SpeedBase.text = " ";
        DurabilityBase.text = " ";
    }

    public void Set(PitItem item)
    {
        // A null item hides the whole sheet and leaves the previous values in place.
        if (item == null)
        {
            this.Disable();
            return;
        }

        this.Enable();
        SetStat(item, StatType.Attack, AttackLabel, AttackBase);
        SetStat(item, StatType.Aim, AimLabel, AimBase);
        SetStat(item, StatType.Magic, MagicLabel, MagicBase);
        SetStat(item, StatType.Defense, DefenseLabel, DefenseBase);
        SetStat(item, StatType.Deflect, DeflectLabel, DeflectBase);
        SetStat(item, StatType.Luck, LuckLabel, LuckBase);
        SetStat(item, StatType.MaxHealth, HealthLabel, HealthBase);
        SetStat(item, StatType.Evasion, EvasionLabel, EvasionBase);

        BrokenIcon.SetEnabled(item.Condition <= 0);
        DurabilityBase.text = item.Condition + "/" + item.MaxCondition;
        // A maximum of 5 or less always gives 1 percent, which also keeps a zero maximum away from
        // the division; otherwise integer math applies, so 37 of 50 gives 3700 / 50 = 74.
        int percent = item.MaxCondition <= 5 ? 1 : item.Condition * 100 / item.MaxCondition;
        Color32 durabilityColor = UiManager.GetPercentColor(percent);
        DurabilityLabel.color = durabilityColor;
        DurabilityBase.color = durabilityColor;

        // The casts assume ItemType matches the concrete class and throw if it does not; any other
        // type blanks both speed texts.
        switch (item.ItemType)
        {
            default:
                SpeedLabel.text = " ";
                SpeedBase.text = " ";
                break;
            case PitItemType.Armor:
                var armor = (ArmorItem)item;
                int moveSpeed = armor.MoveSpeed;
                SpeedLabel.text = "Move Speed";
                SpeedBase.text = moveSpeed.ToString();
                SpeedBase.color = UiStatLabelOn;
                break;
            case PitItemType.Weapon:
                var weapon = (WeaponItem)item;
                int attackSpeed = weapon.AttackSpeed;
                SpeedLabel.text = "Attack Speed";
                SpeedBase.text = attackSpeed.ToString();
                SpeedBase.color = UiStatLabelOn;
                break;
        }

        // The resist row is labelled with the resistance type's name and blanked when the amount
        // is near zero.
        item.GetResistStat(out var type, out var amount);
        if (NFloat.IsNearZero(amount))
        {
            ResistLabel.text = " ";
            ResistBase.text = " ";
        }
        else
        {
            ResistLabel.text = type.GetName();
            // A label counts as on when the amount is below 0.000001 or the item is not broken, so
            // negative resistances never grey out.
            ResistLabel.color = amount < 0.000001f || item.Condition > 0 ? UiStatLabelOn : UiStatLabelOff;
            ResistBase.text = amount.ToString("0.0");
            ResistBase.color = amount < 0.0f ? UiStatLabelNegative :
                item.Condition > 0 ? UiStatLabelPositive : UiStatLabelOff;
        }
    }

    /// <summary>
    /// A near-zero stat greys its label and blanks its value. Otherwise the label stays on while
    /// the value is negative or the item is unbroken, and the value gets the negative color, the
    /// positive color, or grey when the item is broken.
    /// </summary>
    private void SetStat(PitItem item, StatType stat, TextMeshProUGUI label, TextMeshProUGUI baseText)
    {
        var value = item.GetStat(stat);
        if (NFloat.IsNearZero(value))
        {
            label.color = UiStatLabelOff;
            baseText.text = " ";
        }
        else
        {
            label.color = value < 0.0f || item.Condition > 0 ? UiStatLabelOn : UiStatLabelOff;
            baseText.text = value.ToString(stat == StatType.MaxHealth ? "0" : "0.0"); //Health never has decimals, just round
            baseText.color = value < 0.0f ? UiStatLabelNegative :
                item.Condition > 0 ? UiStatLabelPositive : UiStatLabelOff;
        }
    }
}
