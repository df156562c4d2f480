/*
 * Places a world-space label with a title and optional subtitle near a dungeon object and turns it
 * toward the main camera. Set does the shared work: it fills and colours the text, hides an empty
 * subtitle, scales the label, pulls it toward the camera and rotates it. TrySetPortal, TrySetRelic
 * and TrySet each choose the anchor, text, colours and scale for one kind of object, then call
 * Set.
 */
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Players;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DungeonFloatingText : SbBehaviour
{
	public TextMeshPro Title;
	public TextMeshPro Subtitle;
	public bool LockRotationX = false;
	public bool LockRotationY = false;
	public bool LockRotationZ = false;
	/// <summary>
	/// Added to the anchor before the move toward the camera; the default raises the label one
	/// world unit.
	/// </summary>
	public Vector3 Offset = Vector3.up;
	/// <summary>
	/// World units the label moves from its anchor toward the camera. Vector3.MoveTowards never
	/// overshoots, so a camera nearer than this puts the label at the camera's position.
	/// </summary>
	public float MoveTowardsCamera = 0.5f;

	public void Set(Vector3 target, string title, Color32 titleColor, string subtitle, Color32 subtitleColor, float targetScale)
	{
		Enable();

		Title.text = title;
		Title.color = titleColor;
		// A null or empty subtitle hides the subtitle object, so passing string.Empty shows the
		// title alone.
		if (string.IsNullOrEmpty(subtitle))
		{
			SbBehaviour.Disable(Subtitle.gameObject);
		}
		else
		{
			SbBehaviour.Enable(Subtitle.gameObject, false);
			Subtitle.text = subtitle;
			Subtitle.color = subtitleColor;
		}

		var t = target + Offset;
		var pCamera = Camera.main.transform.position;

		transform.localScale = new Vector3(targetScale, targetScale, targetScale);
		// Example: anchor (0, 5, 0) plus Offset up gives (0, 6, 0). With the camera 20 units away,
		// the label ends 0.5 units nearer, 19.5 away.
		transform.position = Vector3.MoveTowards(t, pCamera, MoveTowardsCamera);
		transform.LookAt(pCamera);

		// LookAt can tilt the label on every axis. Zeroing the locked Euler angles afterwards
		// keeps those axes level, at the cost of no longer facing the camera exactly.
		var rotation = transform.rotation.eulerAngles;
		if (LockRotationX)
		{
			rotation.x = 0;
		}
		if (LockRotationY)
		{
			rotation.y = 0;
		}
		if (LockRotationZ)
		{
			rotation.z = 0;
		}
		transform.rotation = Quaternion.Euler(rotation);
	}

	public bool TrySetPortal(DungeonNodeDisplay display)
	{
		var node = display.Node;
		// A node with no destination dungeon shows "Level 0" and counts as having no guild.
		var level = node.PortalDestinationDungeon?.Level ?? 0;
		var guild = node.PortalDestinationDungeon?.Guild;

		var target = display.Tile.transform.position;
		// Height is forced to 5 whatever the tile's own height is; TrySetRelic does the same.
		target.y = 5;
		Set(
			target,
			guild == null ? node.Name : "<" + guild.Name + ">",
			SbManager<UiManager>.Instance.DungeonTextColor,
			guild == null ? "Level " + level : "Guild Hall",
			Color.white,
			1
		);
		return true;
	}

	public bool TrySetRelic(DungeonNodeDisplay display)
	{
		var relic = display.Node.Relic;

		var target = display.Relic.transform.position;
		target.y = 5;
		Set(
			target,
			relic.Name,
			UiManager.GetColor(relic.Rarity),
			relic.BonusDescription,
			Color.white,
			0.7f
		);
		return true;
	}

	public bool TrySet(PitPlayer myPlayer, PitSquad selectedSquad, DungeonSquadController controller)
	{
		if (selectedSquad == null)
		{
			return false;
		}

		var squad = controller.Squad;
		if (squad == null || squad.Node == null)
		{
			return false;
		}
		// The player's other squads on the selected squad's node get no label, which leaves that
		// node to the selected squad's label.
		if (squad != selectedSquad && squad.Player == myPlayer && squad.Node == selectedSquad.Node)
		{
			return false;
		}

		string subtitle;
		switch (squad.AiType)
		{
			default:
			{
				// A squad with no guild gets an empty subtitle, which Set hides.
				subtitle = squad.Guild == null ? string.Empty : "<" + squad.Guild.Name + ">";
				break;
			}
			case FighterAiType.Minion:
			{
				subtitle = squad.Faction.GetName();
				break;
			}
			case FighterAiType.Officer:
			case FighterAiType.Leader:
			case FighterAiType.Deity:
			{
				// The enum name is written out, so an Officer gives "Officer - " followed by the
				// faction name.
				subtitle = squad.AiType + " - " + squad.Faction.GetName();
				break;
			}
		}

		Set(
			controller.MP_Top.transform.position,
			squad.GetDisplayName(myPlayer),
			UiManager.GetColor(squad),
			subtitle,
			Color.white,
			0.6f
		);
		return true;
	}
}
