using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StoryPanel : DirePanelBase
{
	public TextMeshProUGUI StoryText;
	public ScrollRect StoryScroll;

	public void Set(string story)
	{
		StoryText.text = story;
		StoryScroll.verticalNormalizedPosition = 1f;
	}

	protected override void OnPanelAwake() { }
	protected override void OnPanelStart() { }
	protected override void OnPanelDestroy() { }
	protected override void OnPanelShow() { }
	protected override void OnPanelHide()
	{
		StoryText.text = string.Empty;
	}
	protected override void OnPanelUpdate() { }

	public void OnClick_Close()
	{
		Hide();
	}
}
