/*
 * Holds a dungeon given through Set and drops it when hidden. Its per-frame update is empty, and
 * nothing here reads the stored dungeon.
 */
using ThePit.Logic.Dungeons;
using Brarator.Unity;
using UnityEngine;
using UnityEngine.UI;

public class DungeonSuperUserPanel : DirePanelBase
{
	private PitDungeon _dungeon;

	public void Set(PitDungeon dungeon)
	{
		_dungeon = dungeon;
	}
	protected override void OnPanelAwake() { }
	protected override void OnPanelStart() { }
	protected override void OnPanelDestroy() { }
	protected override void OnPanelShow() { }
	protected override void OnPanelHide()
	{
		_dungeon = null;
	}
	protected override void OnPanelUpdate()
	{

	}
}
