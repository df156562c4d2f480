using Brarator.Unity;
using TMPro;
using ThePit.Logic.Fighters;

public class FighterActionsPanel : DirePanelBase
{
	public TextMeshProUGUI TitleText;

	private PitFighter _fighter;

	public void Set(PitFighter fighter)
	{
		_fighter = fighter;
		TitleText.text = fighter.Name;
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
	}

	protected override void OnPanelHide()
	{
		_fighter = null;
	}

	protected override void OnPanelUpdate()
	{
	}

	public void OnClick_SuperUser()
	{
		var panel = PanelManager.ShowPanel<FighterSuperUserPanel>();
		panel.Set(_fighter);
	}

	public void OnClick_Rename()
	{
		ClientManager.Client.DoFighterRename(_fighter);
	}

	public void OnClick_ReRollStats()
	{
		ClientManager.Client.DoFighterReRollStats(_fighter);
	}

	public void OnClick_Ascend()
	{
		ClientManager.Client.DoFighterAscend(_fighter);
	}

	public void OnClick_RepairAll()
	{
		ClientManager.Client.DoFighterRepairAll(_fighter);
	}

	public void OnClick_ToggleAi()
	{
		ClientManager.Client.DoFighterToggleAi(_fighter);
	}

	public void OnClick_ToggleHelm()
	{
		ClientManager.Client.DoFighterToggleHelm(_fighter);
	}

	public void OnClick_ToggleSex()
	{
		ClientManager.Client.DoFighterToggleSex(_fighter);
	}

	public void OnClick_ToggleVanity()
	{
		ClientManager.Client.DoFighterToggleVanity(_fighter);
	}
}
