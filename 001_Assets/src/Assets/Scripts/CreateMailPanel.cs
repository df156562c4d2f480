/*
 * Composes outgoing mail to one of three targets: a single player, a guild, or all players. The
 * target is chosen by which Set overload or SetMailEveryone runs, and each of these calls Reset
 * first. OnPanelUpdate draws the form for the target it finds, checking everyone, then guild, then
 * player, and hides the panel when none is set. Player mail can carry silvers and one item, picked
 * through NumberEntryPanel and ItemListPanel callbacks that write the private fields; guild mail
 * picks a minimum rank instead. Submit sends player mail at once, while guild and everyone mail
 * first ask for an expiry in days and are sent from that callback.
 */
using System;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class CreateMailPanel : DirePanelBase
{
    public TextMeshProUGUI      AttachedItemNameText;
    public TextMeshProUGUI      AttachedItemSubtitleText;
    public TextMeshProUGUI      AttachedItemLevelText;
    public TextMeshProUGUI      AttachedItemRarityText;
    public Image                AttachedItemButtonForeground;
    public GameObject           AttachAnItemLabel;
    public GameObject           TargetPlayerControls;
    public GameObject           TargetGuildControls;
    public TextMeshProUGUI      TitleText;
    public TextMeshProUGUI      SilversButtonText;
    public TextMeshProUGUI      MinGuildRankText;
    public Image                SilversButtonForeground;
    public TextMeshProUGUI      BodyCharacterCountText;
    public SbTextInput          SbInputSubject;
    public SbTextInput          SbInputBody;

    /// <summary>
    /// Because every entry point resets first, normally only one of the three target fields is set
    /// at a time.
    /// </summary>
    private PitPlayer _targetPlayer;
    private PitGuild  _targetGuild;
    /// <summary>
    /// Zero or less means no silvers are attached.
    /// </summary>
    private int       _silvers;
    private PitItem   _item;
    /// <summary>
    /// Lowest guild rank that receives guild mail. Recruit, the value after Reset, addresses all
    /// members.
    /// </summary>
    private GuildRankType _minGuildRank;
    private bool          _mailEveryone;
    

    public string SubjectText
    {
        get => SbInputSubject.Text;
        set => SbInputSubject.Text = value;
    }

    public string BodyText
    {
        get => SbInputBody.Text;
        set => SbInputBody.Text = value;
    }



    /// <summary>
    /// Tab from the subject moves to the body; from the body, or any other input, it moves to the
    /// subject.
    /// </summary>
    internal override void OnTabPressed(SbTextInput activeInput)
    {
        if (activeInput == SbInputSubject)
            SbInputBody.ActivateInput();
        else
            SbInputSubject.ActivateInput();
    }


    /// <summary>
    /// Reset clears any earlier target, attachment and text before the player form is drawn.
    /// </summary>
    public void Set(PitPlayer receiver)
    {
        Reset();
        _targetPlayer   = receiver;
        OnPanelUpdate();
    }

    public void Set(PitGuild guild)
    {
        Reset();
        _targetGuild   = guild;
        OnPanelUpdate();
    }

    public void SetMailEveryone()
    {
        Reset();
        _mailEveryone  = true;
        OnPanelUpdate();
    }


    /// <summary>
    /// Returns the form to empty with no target, so an OnPanelUpdate before a new target is set
    /// hides the panel.
    /// </summary>
    private void Reset()
    {
        AttachedItemNameText.text     = string.Empty;
        AttachedItemSubtitleText.text = string.Empty;
        AttachedItemLevelText.text    = string.Empty;
        AttachedItemRarityText.text   = string.Empty;
        BodyCharacterCountText.text   = string.Empty;
        TitleText.text                = string.Empty;
        SilversButtonText.text        = string.Empty;
        SubjectText                   = string.Empty;
        BodyText                      = string.Empty;
        MinGuildRankText.text         = string.Empty;
        Disable(TargetPlayerControls);
        Disable(TargetGuildControls);
        Disable(AttachAnItemLabel);
        _item                         = null;
        _targetPlayer                 = null;
        _targetGuild                  = null;
        _silvers                      = 0;
        _minGuildRank                 = GuildRankType.Recruit;
        _mailEveryone                 = false;
    }


    protected override void OnPanelAwake()
    {
        Reset();
        SbInputSubject.Input.characterLimit  = 26;
        // This 500 must match the literal used in the character counter in OnPanelUpdate.
        SbInputBody.Input.characterLimit     = 500;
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
        Reset();
    }
    
    protected override void OnPanelUpdate()
    {
        // For example, a 120-character body shows "120/500".
        BodyCharacterCountText.text = BodyText.Length + "/" + 500;

        if (_mailEveryone)
        {
            TitleText.text = "!! Send Mail To All Players !!";
            Disable(TargetGuildControls);
            Disable(TargetPlayerControls);
        }
        else if (_targetGuild != null)
        {
            Enable(TargetGuildControls);
            Disable(TargetPlayerControls);
            TitleText.text = "Guild Mail To: <" + _targetGuild.Name + ">";
            MinGuildRankText.text = "To: " + GetRankLimitDescription(_minGuildRank);
        }
        else if (_targetPlayer != null)
        {
            Disable(TargetGuildControls);
            Enable(TargetPlayerControls);
            TitleText.text = "Send Mail To: " + _targetPlayer.Name;

            if (_silvers <= 0)
            {
                UiManager.SetUiToggleButton(SilversButtonForeground, SilversButtonText, false, false);
                SilversButtonText.text = "Attach Silvers";
            }
            else
            {
                UiManager.SetUiToggleButton(SilversButtonForeground, null, true, false);
                SilversButtonText.color = SbManager<UiManager>.Instance.UiButtonTextMoney;
                // The "#,0" format groups thousands: 1234567 renders as "Sending\n1,234,567
                // Silvers".
                SilversButtonText.text  = "Sending\n" + _silvers.ToString("#,0") + " Silvers";
            }


            if (_item == null)
            {
                Enable(AttachAnItemLabel, false);
                AttachedItemButtonForeground.color = SbManager<UiManager>.Instance.UiForegroundTogglesOff;
                AttachedItemNameText.text = string.Empty;
                AttachedItemSubtitleText.text = string.Empty;
                AttachedItemLevelText.text = string.Empty;
                AttachedItemRarityText.text = string.Empty;
            }
            else
            {
                Disable(AttachAnItemLabel);
                AttachedItemButtonForeground.color = Color.white;

                var color                          = UiManager.GetColor(_item.Rarity);
                AttachedItemNameText.text          = _item.Name;
                AttachedItemNameText.color         = color;
                AttachedItemSubtitleText.text      = _item.GetCategoryDescription();
                AttachedItemLevelText.text         = "Level " + _item.Level;
                AttachedItemRarityText.text        = _item.Rarity.GetItemName() + " (" + _item.Rarity + ")";
                AttachedItemRarityText.color       = color;
            }
        }
        else
        {
            // No target is set, so there is no form to show.
            Hide();
        }
    }


    public void OnClick_Silvers()
    {
        // Works as a toggle: with no silvers it asks for an amount up to 999999999, stored by the
        // callback; with silvers set, one click clears them to zero.
        if (_silvers <= 0)
        {
            var panel      = PanelManager.ShowPanel<NumberEntryPanel>();
            panel.Set("Silvers to Send", value => _silvers = value, 999999999);
        }
        else
        {
            _silvers       = 0;
        }
    }


    public void OnClick_Item()
    {
        // Same toggle pattern: open the player's own items for picking, or drop the attached item.
        if (_item == null)
        {
            var panel      = PanelManager.ShowPanel<ItemListPanel>();
            panel.SetMyItems(OnSelectItemCallback);
        }
        else
        {
            _item          = null;
        }
    }


    /// <summary>
    /// Runs when an item is picked in the list. The player's CanAttachItemToMail decides; on
    /// success the item is stored and the list hidden, otherwise a popup shows the reason and the
    /// list stays open.
    /// </summary>
    private void OnSelectItemCallback(PitItem item, ItemListPanel panel)
    {
        var player            = ClientManager.MyPlayer;
        if (player.CanAttachItemToMail(item, out var reason))
        {
            string msg        = "Sending item to " + _targetPlayer.Name + ":\n" +
                                "[" + item.Name + "]\n" +
                                "Level " + item.Level + " " + item.Rarity.GetItemName() + " (" + item.Rarity + ")\n" +
                                item.GetCategoryDescription();
            PopupManager.Show("Item Attached", msg);
            _item             = item;
            panel.Hide();
        }
        else
        {
            PopupManager.Show("Attach Item Failed", reason);
        }
    }


    public void OnClick_MinGuildRank()
    {
        // Each option carries its rank as state for the callback. Its title uses the same wording
        // the form shows via GetRankLimitDescription.
        ISelectTextOption[] options = new ISelectTextOption[]
        {
            new SelectTextOption(GetRankLimitDescription(GuildRankType.Recruit),    "Include Recruits",          GuildRankType.Recruit  ),
            new SelectTextOption(GetRankLimitDescription(GuildRankType.Member),     "Not Recruits",              GuildRankType.Member   ),
            new SelectTextOption(GetRankLimitDescription(GuildRankType.Officer),    "Not Regular Members",       GuildRankType.Officer  ),
            new SelectTextOption(GetRankLimitDescription(GuildRankType.Leader),     "Only Guild Leadership",     GuildRankType.Leader   )
        };

        var panel  = PanelManager.ShowPanel<SelectTextListPanel>();

        panel.Set("Select Guild Members", options, o =>
        {
            // State holds the GuildRankType given to that option above, so the cast restores the
            // rank.
            _minGuildRank = (GuildRankType)o.State;
        });
    }


    public void OnClick_Submit()
    {
        // Guild and everyone mail need an expiry, so sending waits for OnSelectExpireDaysCallback.
        // Player mail is sent now, and the panel closes only when DoMailSend returns true,
        // otherwise the form keeps its contents.
        if (_mailEveryone || _targetGuild != null)
        {
            // [ExpireDays]
            var p  = PanelManager.ShowPanel<SelectNumberPanel>();
            p.Set("Expire Mail in Days", OnSelectExpireDaysCallback, null);
            PopupManager.Show("Expire in Days", "How many days until this mail expires?");
        }
        else if (_targetPlayer != null && ClientManager.Client.DoMailSend(_targetPlayer, SubjectText, BodyText, _silvers, _item))
        {
            Hide();
        }
    }


    /// <summary>
    /// Checks the target fields in the same order as Submit. The panel is hidden only when the send
    /// call returns true.
    /// </summary>
    private void OnSelectExpireDaysCallback(int expireInDays, object state)
    {
        if (_mailEveryone)
        {
            if (ClientManager.Client.DoMailSendEveryone(SubjectText, BodyText, expireInDays))
            {
                Hide();
            }
        }
        else if (_targetGuild != null)
        {
            if (ClientManager.Client.DoMailSendGuild(_targetGuild, SubjectText, BodyText, _minGuildRank, expireInDays))
            {
                Hide();
            }
        }
    }


    /// <summary>
    /// Turns a minimum rank into the recipient wording; any value not listed falls back to the
    /// Recruit text "All Guild Members".
    /// </summary>
    private static string GetRankLimitDescription(GuildRankType rank)
    {
        switch (rank)
        {
            case GuildRankType.Recruit:  return "All Guild Members";
            case GuildRankType.Member:   return "All Full Members";
            case GuildRankType.Officer:  return "Guild Officers";
            case GuildRankType.Leader:   return "Guild Leaders";
            default:                     return "All Guild Members";
        }
    }
}
