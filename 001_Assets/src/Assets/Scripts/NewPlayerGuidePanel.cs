/*
 * Guide panel. When a player exists, it shows the top-right buttons and binds the quest whose name
 * matches NewPlayerQuestName, ignoring case; without a matching quest it hides the quest button.
 * Showing the panel scrolls it to the top and arms a timer, so 5 seconds later an update brings
 * the panel to the front once.
 */
using Brarator.Unity;
using System.Linq;
using ThePit.Logic.Quests;
using UnityEngine;
using UnityEngine.UI;

public class NewPlayerGuidePanel : DirePanelBase
{
	public string NewPlayerQuestName = "The Conquest of Dire";

	public ScrollRect Scroll;
	public QuestButton NewPlayerQuestButton;
	public GameObject TopRightButtons;
	bool _forceToTop;
	float _forceToTopTime;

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
		Scroll.verticalNormalizedPosition = 1;
		_forceToTop = true;
		_forceToTopTime = Time.time + 5;
	}

	protected override void OnPanelHide()
	{
	}

	protected override void OnPanelUpdate()
	{
		var player = ClientManager.MyPlayer;
		if (null != player)
		{
			SbBehaviour.Enable(TopRightButtons, false);
			var client = ClientManager.Client;
			// If several quests share the name, the first one in the dictionary's enumeration
			// order is used.
			var quest = client.Quests.Values.FirstOrDefault(o => o.Name.Equals(NewPlayerQuestName, System.StringComparison.OrdinalIgnoreCase));
			if (quest != null)
			{
				NewPlayerQuestButton.Set(player, quest, null);
			}
			else
			{
				SbBehaviour.Disable(NewPlayerQuestButton.gameObject);
			}
		}
		else
		{
			SbBehaviour.Disable(NewPlayerQuestButton.gameObject);
			SbBehaviour.Disable(TopRightButtons);
		}
		// For example, a panel shown at Time.time 10 is brought to the front on the first update
		// at or after 15; the flag is then cleared, so this runs once per show.
		if (_forceToTop && Time.time >= _forceToTopTime)
		{
			_forceToTop = false;
			BringToFront();
		}
	}
}
