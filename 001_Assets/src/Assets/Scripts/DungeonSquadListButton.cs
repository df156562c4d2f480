/*
 * Renders one squad as a list button and forwards clicks to a callback chosen by whoever fills the
 * list. Set enables the object, stores the squad and callback, and recomputes the visuals from the
 * squad's current state, so it can be called every frame on a reused button. Faction text,
 * subtitle and rank icon are null-checked and skipped when unassigned. Disabling clears the stored
 * squad and callback.
 */
using System;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Players;
using Brarator.Unity;
using UnityEngine;
using UnityEngine.UI;
using NFloat = NUtility.Shared.NFloat;
using TMPro;

public class DungeonSquadListButton : SbBehaviour
{
	[Header("Graphic Assignments")]
	public GameObject SelectedGraphic;
	public GameObject FollowedGraphic;
	public Image ButtonForeground;
	public Image ActionIcon;
	public Image RankIcon;
	public GameObject ActionIconContainer;
	public GameObject InCombatIcon;
	public GameObject ProtectedIcon;

	[Header("Text Output")]
	public TextMeshProUGUI TextTitle;
	public TextMeshProUGUI TextFaction;
	public TextMeshProUGUI TextSubtitle;
	public TextMeshProUGUI TextStatus;
	public UiBar ActionTimeBar;

	private PitSquad _squad;
	private Action<PitSquad> _onSelectedCallback;
	
	private void Awake()
	{
		TextTitle.text = string.Empty;

		if (TextFaction != null)
			TextFaction.text = string.Empty;
		if (TextSubtitle != null)
			TextSubtitle.text = string.Empty;
		TextStatus.text = string.Empty;
		if (RankIcon != null)
			RankIcon.gameObject.Disable();
	}

	private void OnDisable()
	{
		_squad = null;
		_onSelectedCallback = null;
	}

	
	public void Set(
		PitPlayer myPlayer,
		PitSquad squad,
		PitSquad selectedSquad,
		Action<PitSquad> onSelectedCallback
	)
	{
		Enable();

		_squad = squad;
		_onSelectedCallback = onSelectedCallback;

		var uiManager = UiManager.Instance;
		var squadDungeon = squad.MyDungeon;
		var state = squad.State;
		var squadAction = state.Action;
		var followTarget = state.FollowTarget;
		var selectedFollowTarget = selectedSquad == null ? null : selectedSquad.State.FollowTarget;

		// Set any foreground colors
		if (squad == selectedSquad)
		{
			SelectedGraphic.Enable(false);
			ButtonForeground.color = uiManager.UiButtonForegroundGreen;
		}
		else
		{
			var selectedDungeon = selectedSquad == null ? null : selectedSquad.MyDungeon;

			SelectedGraphic.Disable();

			// Colour priority: a squad in a different dungeon from the selected one is greyed,
			// whatever its owner. After that come own squads (white), friends (blue), AI (red) and
			// the rest (yellow). With no selection, selectedDungeon is null, so only squads
			// without a dungeon skip the grey.
			if (squadDungeon != selectedDungeon)
			{
				ButtonForeground.color = uiManager.UiForegroundTogglesOff;
			}
			else if (myPlayer == squad.Player)
			{
				ButtonForeground.color = Color.white;
			}
			else if (squad.IsFriend(myPlayer))
			{
				ButtonForeground.color = uiManager.UiButtonForegroundBlue;
			}
			else if (squad.IsAI)
			{
				// Add a little "red" in there so these don't stand out so much
				ButtonForeground.color = uiManager.UiButtonForegroundRed;
			}
			else
			{
				ButtonForeground.color = uiManager.UiButtonForegroundYellow;
			}
		}

		ProtectedIcon.SetEnabled(squad.State.IsProtected);
		// Marks this squad when the selected squad is following it.
		FollowedGraphic.SetEnabled(selectedFollowTarget == squad);

		// Name updates
		TextTitle.text = squad.GetDisplayName(myPlayer);
		InCombatIcon.SetEnabled(squadAction.IsFighting());
		
		
		// Faction or Guild
		if (TextFaction != null)
		{
			var player = squad.Player;

			// Squads without a faction fall back to the player's guild name in angle brackets, or
			// an empty label when there is no guild.
			if (squad.Faction == DireFaction.NULL)
			{
				TextFaction.text = player.Guild == null
					? string.Empty
					: $"<{player.Guild.Name}>";
			}
			else
			{
				TextFaction.text = $"<{squad.Faction.GetName()}>";
			}
		}

		// Sub-Title text display
		if (TextSubtitle != null)
		{
			// The subtitle prefers the node's full name, then the dungeon name, and is otherwise
			// empty.
			TextSubtitle.text = squad.Node != null
				? squad.Node.FullName
				: squadDungeon == null
					? string.Empty
					: squadDungeon.Name;
		}

		// If no action
		if(squadAction == SquadAction.NULL)
		{
			TextStatus.text = string.Empty;
			ActionIconContainer.Disable();
		}
		// Is following someone
		else if (followTarget != null)
		{
			// Following takes precedence over the action's own status text and sprite.
			TextStatus.text = $"--> {followTarget.Name}";
			ActionIconContainer.Enable(false);
			ActionIcon.sprite = DireSpriteManager.Instance.Follow;
		}
		// Doing OTHER THINGS
		else
		{
			var spriteForAction = DireSpriteManager.Get(squadAction);

			TextStatus.text = state.StatusText;

			if (spriteForAction != null)
			{
				ActionIconContainer.Enable(false);
				ActionIcon.sprite = spriteForAction;
			}
			else
			{
				ActionIconContainer.Disable();
			}
		}

		if (squadAction.UseStatusTime())
		{
			var percentComplete = state.ActionTime.PercentComplete;

			// Near-zero progress hides the bar instead of drawing it empty. Otherwise the fraction
			// becomes a percent, so 0.5 shows 50.
			if (!NFloat.IsNearZero(percentComplete))
			{
				ActionTimeBar.gameObject.Enable(false);
				ActionTimeBar.Percent = percentComplete *100f;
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
		
		if (RankIcon != null)
		{
			var spriteForRank = DireSpriteManager.GetAiIcon(squad.AiType);

			if (spriteForRank != null)
			{
				RankIcon.gameObject.Enable(false);
				RankIcon.sprite = spriteForRank;
			}
			else
			{
				RankIcon.gameObject.Disable();
			}
		}
	}

	/// <summary>
	/// Does nothing after OnDisable, because the callback was cleared.
	/// </summary>
	public void OnClick()
	{
		if (_onSelectedCallback != null)
			_onSelectedCallback(_squad);
	}
}
