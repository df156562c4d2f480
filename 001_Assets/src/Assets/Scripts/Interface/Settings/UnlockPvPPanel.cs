using Brarator.Unity;

public class UnlockPvPPanel : DirePanelBase
{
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
    }

    protected override void OnPanelUpdate()
    {
    }

    public void OnClick_UnlockPvP()
    {
        Hide();
        ClientManager.Client.DoUnlockPvP();
    }

    public void OnClick_Cancel()
    {
        Hide();
    }
}
