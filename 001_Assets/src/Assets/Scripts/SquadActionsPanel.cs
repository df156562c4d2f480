/*
 * Shows one squad's details and the actions available on it. Set stores the squad and draws at
 * once; each later update rebuilds the title, faction, status, action icon and progress, and
 * location. It also turns buttons on or off depending on ownership, battle state, friendship,
 * starter-region limits and guild rank. Click handlers send commands through DireDungeonManager or
 * the client, or open sub-panels. Following another squad can take two list steps: pick a
 * category, then pick a squad in the selected squad's dungeon.
 */
using NUtility.Shared;
using Brarator.Unity;
using System;
using System.Linq;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// _squad is set by Set and cleared on hide. OnPanelUpdate and the click handlers use it without a
/// null check.
/// </summary>
public class SquadActionsPanel : DirePanelBase
{
    // Unity UI
    //-----------------------------------------------------------------------------------------------------------------
    public GameObject FollowButton;
    public GameObject SuperUserButton;
    public GameObject AttackButton;
    public GameObject JoinBattleButton;
    public TextMeshProUGUI JoinBattleButtonText;
    public GameObject SelectSquadButton;
    public GameObject GuardButton;
    public GameObject SearchButton;
    public GameObject ExitDungeonButton;
    public GameObject LeaderButton;
    public GameObject DeployGuildHallButton;
    public GameObject BuildGuildRoomButton;
    public GameObject ProtectedIcon;
    public TextMeshProUGUI FollowButtonText;
    public Image FollowButtonForeground;

    public Image ActionIcon;
    public GameObject ActionIconContainer;
    public TextMeshProUGUI TextTitle;
    public TextMeshProUGUI TextFaction;
    public TextMeshProUGUI TextSubtitle;
    public TextMeshProUGUI TextStatus;
    public TextMeshProUGUI TextLocation;
    public TextMeshProUGUI PlayerLeaderButtonNameText;
    public UiBar ActionTimeBar;
    
    
    // Vars
    //-----------------------------------------------------------------------------------------------------------------
    PitSquad _squad;
    
    
    // Steps
    //-----------------------------------------------------------------------------------------------------------------
    readonly ISelectTextOption _followSquadStepA_MySquad = new SelectTextOption("Follow My Squad", null, null, false);
    /// <summary>
    /// The three category options are kept as fields because OnFollowSquadStepA picks its branch by
    /// comparing the chosen option to these exact instances. A different object with the same text
    /// would get the friend list when the player has no guild, and an exception otherwise.
    /// </summary>
    readonly ISelectTextOption _followSquadStepA_FriendSquad = new SelectTextOption("Follow Friend Squad", null, null, false);
    readonly ISelectTextOption _followSquadStepA_GuildSquad = new SelectTextOption("Follow Guild Squad", null, null, false);

    
    // Access
    //-----------------------------------------------------------------------------------------------------------------
    public void Set(PitSquad squad) 
    {
        _squad = squad;
        // Draws straight away instead of waiting for the next update pass.
        OnPanelUpdate();
    }
    
    
    // Life
    //-----------------------------------------------------------------------------------------------------------------
    protected override void OnPanelAwake()
    {
        // Clears every text and turns off the listed buttons so nothing stale shows before the
        // first Set.
        PlayerLeaderButtonNameText.text = string.Empty;
        
        TextTitle.text = string.Empty;
        TextFaction.text = string.Empty;
        TextSubtitle.text = string.Empty;
        TextStatus.text = string.Empty;
        TextLocation.text = string.Empty;
        
        SuperUserButton.Disable();
        AttackButton.Disable();
        JoinBattleButton.Disable();
        SelectSquadButton.Disable();
        GuardButton.Disable();
        SearchButton.Disable();
        ExitDungeonButton.Disable();
        LeaderButton.Disable();
        DeployGuildHallButton.Disable();
        BuildGuildRoomButton.Disable();
    }
    protected override void OnPanelStart() { }
    protected override void OnPanelDestroy() { }
    protected override void OnPanelShow() { }
    protected override void OnPanelHide()
    {
        // Dropping the squad means a later update needs a fresh Set first, because OnPanelUpdate
        // reads _squad directly.
        _squad = null;
    }
    
    protected override void OnPanelUpdate()
    {
        // Basic
        var client = ClientManager.Client;
        var myPlayer = client.MyPlayer;
        var squadPlayer = _squad.Player;
        // Ownership is a reference comparison between the local player and the squad's owner.
        var isMySquad = myPlayer == squadPlayer;
        var squadState = _squad.State;
        var squadNode = _squad.Node;
        var squadDungeon = _squad.MyDungeon;
        var squadGuild = squadPlayer.Guild;
        
        // Protection
        ProtectedIcon.SetEnabled(squadState.IsProtected);
        
        // SU
        SuperUserButton.SetEnabled(myPlayer.SuperUser);
        
        // Configure Display
        TextTitle.text = _squad.GetDisplayName(myPlayer);
        
        PlayerLeaderButtonNameText.text = squadPlayer.Name + ", " + squadPlayer.MyTitle;
        
        // With AiType NULL the subtitle is the owner's name and the faction is the owner's guild,
        // e.g. "<GuildName>", or empty when there is no guild. Otherwise the subtitle is the AI
        // type and the faction shows the owner's name in angle brackets.
        if (_squad.AiType == FighterAiType.NULL)
        {
            TextSubtitle.text = "- " + squadPlayer.Name + " -";
            TextFaction.text = squadGuild == null ? string.Empty : "<" + squadGuild.Name + ">";
        }
        else
        {
            TextSubtitle.text = "- " + _squad.AiType + " -";
            TextFaction.text = "<" + squadPlayer.Name + ">";
        }

        var squadFollowTarget = squadState.FollowTarget;
        var squadAction = squadState.Action;
        // Three status cases. IdleNotGuarding shows nothing. Another idle action with a follow
        // target shows "Follow" plus the target and the follow icon. Anything else shows the
        // status text, with "-> target" appended when following.
        if (squadAction == SquadAction.IdleNotGuarding)
        {
            TextStatus.text = string.Empty;
            ActionIconContainer.Disable();
            ActionTimeBar.gameObject.Disable();
        }
        else if (squadAction.IsIdle() && squadFollowTarget != null)
        {
            TextStatus.text = "Follow " + squadFollowTarget.Name;
            ActionIconContainer.Enable(false);
            ActionIcon.sprite = DireSpriteManager.Instance.Follow;
            ActionTimeBar.gameObject.Disable();
        }
        else
        {
            var icon = DireSpriteManager.Get(squadAction);
            
            TextStatus.text = squadFollowTarget != null 
                ? squadState.StatusText + " -> " + squadFollowTarget.Name 
                : squadState.StatusText;
            
            // DireSpriteManager.Get may have no icon for an action, in which case the icon
            // container is hidden rather than showing an old sprite.
            if (icon != null)
            {
                ActionIconContainer.Enable(false);
                ActionIcon.sprite = icon;
            }
            else
            {
                ActionIconContainer.Disable();
            }

            if (squadAction.UseStatusTime())
            {
                // The fraction is scaled by 100 for the bar, so 0.25 shows as 25. A value near
                // zero hides the bar instead.
                var timePct = squadState.ActionTime.PercentComplete;
                if (!timePct.IsNearZero())
                {
                    ActionTimeBar.gameObject.Enable(false);
                    ActionTimeBar.Percent = timePct * 100;
                }
                else
                {
                    ActionTimeBar.gameObject.Disable();
                }
            }
            else
            {
                ActionTimeBar.gameObject.Disable();
            }
        }
        
        // Falls back from the node's full name to the dungeon name, then to an empty string.
        TextLocation.text = squadNode != null ? squadNode.FullName 
            : (squadDungeon != null ? squadDungeon.Name : string.Empty);
        
        var inBattle = _squad.InBattle;
        if (inBattle)
        {
            JoinBattleButton.Enable(false);
            JoinBattleButtonText.text = isMySquad ? "Join Battle" : "Watch Battle";
        }
        else
        {
            JoinBattleButton.Disable();
        }
        
        // Follow / Unfollow
        var selectedSquad = DireDungeonManager.SelectedSquad;
        var isSelectedSquad = selectedSquad == _squad;
        var selectedSquadFollow = selectedSquad == null ? null : selectedSquad.State.FollowTarget;

        // The follow toggle appears when this squad is the selected one, when the selected squad
        // follows it, or when either player counts as the other's friend.
        if (isSelectedSquad || selectedSquadFollow == _squad || _squad.IsFriend(myPlayer) || myPlayer.Social.IsFriend(squadPlayer))
        {
            FollowButton.Enable(false);
            // && binds tighter than ||. The toggle reads on when this is the selected squad and it
            // follows something, or when the selected squad follows this one.
            var isFollowing = isSelectedSquad && selectedSquadFollow != null || selectedSquadFollow == _squad;
            UiManager.SetUiToggleButton(FollowButtonForeground, FollowButtonText, isFollowing, false);
        }
        else
        {
            FollowButton.Disable();
        }

        var totalLogins = SbConfigManager.GetTotalLogins();
        // All four conditions must hold. With 2 logins, PvP locked, level 4 and a non-PvP dungeon
        // (or none), the value is true: Guard is hidden for own squads, and Attack is hidden on
        // non-AI squads.
        var isStartingRegion = totalLogins < 3 && // First 3 logins
                               !myPlayer.PvPUnlocked && // PvP not unlocked
                               myPlayer.Level < 5 && // Help with leveling
                               (squadDungeon == null || !squadDungeon.IsPvPAllowed); // Not PvP dungeon
        
        // Others
        // This could be a lot prettier but boolean logic games look cool (and it's all disjoint boolean expressions).
        if (isMySquad)
        {
            AttackButton.Disable();
            SelectSquadButton.SetEnabled(!isSelectedSquad);
            GuardButton.SetEnabled(!isStartingRegion && !inBattle);
            SearchButton.SetEnabled(!inBattle);
            ExitDungeonButton.SetEnabled(!inBattle);
            LeaderButton.Disable();
            // Despite its name, inDungeon is true only when the squad's dungeon has a guild. Build
            // Guild Room and Deploy Guild Hall are therefore never shown together.
            var inDungeon = squadDungeon != null && squadDungeon.Guild != null;
            BuildGuildRoomButton.SetEnabled(inDungeon);
            // The rank check depends on GuildRankType ordering, so Commander and every rank above
            // it pass.
            DeployGuildHallButton.SetEnabled(!inDungeon && myPlayer.GuildRank >= GuildRankType.Commander); // In a guild and is major
        }
        else
        {
            if (_squad.IsAI)
            {
                // AI squads can be attacked whenever they are not in battle; the starter-region
                // and friend checks apply only to player squads.
                AttackButton.SetEnabled(!inBattle);
            }
            else
            {
                AttackButton.SetEnabled(!isStartingRegion && !_squad.IsFriend(myPlayer) && !inBattle);
            }
            SelectSquadButton.Disable();
            GuardButton.Disable();
            SearchButton.Disable();
            ExitDungeonButton.Disable();
            LeaderButton.Enable(false);
            BuildGuildRoomButton.Disable();
            DeployGuildHallButton.Disable();
        }
    }
    

    // Events
    //-----------------------------------------------------------------------------------------------------------------
    public void OnClick_SuperUser()
    {
        var panel = PanelManager.ShowPanel<SquadSuperUserPanel>();
        panel.Set(_squad);
    }

    public void OnClick_Leader()
    {
        UiManager.Inspect(_squad.Player);
    }
    
    public void OnClick_Attack()
    {
        var attacker = DireDungeonManager.SelectedSquad;
        // The currently selected squad becomes the attacker of the squad shown here.
        DireDungeonManager.DoSquadAttack(attacker, _squad);
        
        Hide();
    }

    public void OnClick_JoinBattle()
    {
        // Checked again at click time, since the button only reflects the last update.
        if (_squad.InBattle)
        {
            ClientManager.Client.DoBattleJoin(_squad.BattleStatus.BattleId);
            PanelManager.HideNonCriticalPanels();
        }
    }
    
    public void OnClick_SelectSquad()
    {
        DireDungeonManager.TrySelectSquad(_squad, true);
    }

    public void OnClick_InspectFighters()
    {
        var panel = PanelManager.ShowPanel<FighterListPanel>();
        panel.SetSquad(_squad);
    }

    public void OnClick_LinkInChat()
    {
        UiManager.LinkInChat(_squad);
        Hide();
    }

    public void OnClick_ExitDungeon()
    {
        DireDungeonManager.DoSquadExit(_squad);
        Hide();
    }

    public void OnClick_Search()
    {
        DireDungeonManager.DoSquadSearch(_squad);
        Hide();
    }

    public void OnClick_Guard()
    {
        DireDungeonManager.DoSquadGuard(_squad);
        Hide();
    }

    public void OnClick_DeployGuildHall()
    {
        ClientManager.Client.DoGuildHallDeploy(_squad.Node);
        Hide();
    }
    
    public void OnClick_BuildGuildRoom()
    {
        var panel = PanelManager.ShowPanel<ModifyGuildHallPanel>();
        panel.Set(_squad.Node);
    }

    public void OnClick_ToggleFollow()
    {
        // With no selected squad there is nothing to issue a follow command for.
        var selected = DireDungeonManager.SelectedSquad;
        if (selected == null) return;
        
        var client = ClientManager.Client;
        var followTarget = selected.State.FollowTarget;
        // A different squad is selected: it stops following if it already follows this one,
        // otherwise it starts following this one.
        if (selected != _squad)
        {
            var isYou = _squad == followTarget;
            client.DoSquadFollow(selected, isYou ? null : _squad);
        }
        else if (followTarget != null)
        {
            client.DoSquadFollow(selected, null);
        }
        else // (followTarget == null)
        {
            // This squad is selected and follows nothing, so the user picks a category first and
            // OnFollowSquadStepA builds the squad list.
            var options = new[]
            {
                _followSquadStepA_MySquad,
                _followSquadStepA_FriendSquad,
                _followSquadStepA_GuildSquad
            };
        
            var panel = PanelManager.ShowPanel<SelectTextListPanel>();
            panel.Set("Follow Squad", options, OnFollowSquadStepA);
        }
    }

    public void OnClick_Rename()
    {
        var panel = PanelManager.ShowPanel<TextEntryPanel>();
        panel.SetFighterName("Set Squad Name", "New Squad Name", OnRenameSquad);
    }

    void OnRenameSquad(string newName)
    {
        // Surrounding whitespace is trimmed from the new name before it is stored as the override.
        _squad.DisplayNameOverride = newName.Trim();
        _squad.Client.UseDisplayNameOverride = true;
    }
    
    void OnFollowSquadStepA(ISelectTextOption option)
    {
        var selected = DireDungeonManager.SelectedSquad;
        if (selected == null) return;
         
        var myPlayer = selected.Player;
        var mySocial = myPlayer.Social;
        var myGuild = myPlayer.Guild;
        var myDungeon = selected.MyDungeon;
        // Candidates come only from the selected squad's own dungeon.
        var squads = myDungeon.Squads.Values;
        
        // My Squad lists the player's other squads, never the selected one. Friend, and any choice
        // when the player has no guild, lists non-AI squads of friends ordered by player. Guild
        // lists other players' squads in the same guild. Any other option throws.
        var searchResult = option == _followSquadStepA_MySquad
            ? squads.Where(o => o != selected && o.Player == myPlayer).ToArray()
            : myGuild == null || option == _followSquadStepA_FriendSquad
                ? squads.Where(o => !o.IsAI && mySocial.IsFriend(o.Player)).OrderBy(o => o.Player).ToArray()
                : option == _followSquadStepA_GuildSquad
                    ? squads.Where(o => o.Player != myPlayer && o.Guild == myGuild).ToArray()
                    : throw new Exception("Invalid OnFollowSquadStepA.ISelectTextOption");

        // An empty result shows a popup and ends the flow without opening a second list.
        if (searchResult.Length == 0)
        {
            PopupManager.Show("Follow Squad Failed", "No squads of that type nearby!");
            return;
        }
        
        var options = new ISelectTextOption[searchResult.Length];
        for (var i = 0; i < options.Length; i++)
        {
            var s = searchResult[i];
            // The location column uses the dungeon name when the squad has no node.
            var location = s.Node == null ? s.MyDungeon.Name : s.Node.FullName;
            // The squad itself is stored as the option's state so step B can read it back.
            options[i] = new SelectTextOption(s.GetDisplayName(myPlayer), location, s, false);
        }
        
        var panel = PanelManager.ShowPanel<SelectTextListPanel>();
        panel.Set("Follow Squad", options, OnFollowSquadStepB);
    }

    static void OnFollowSquadStepB(ISelectTextOption option)
    {
        var selected = DireDungeonManager.SelectedSquad;
        if (selected == null) return;
        
        var client = ClientManager.Client;
        // The cast relies on every option from step A carrying a PitSquad as its state.
        var newFollowTarget = (PitSquad)option.State;
        client.DoSquadFollow(selected, newFollowTarget);

        // When the new target belongs to the local player, that squad is also selected.
        if (newFollowTarget.Player == client.MyPlayer)
        {
            DireDungeonManager.TrySelectSquad(newFollowTarget, true);
        }
    }
}
