/*
 * Market entry panel with two buttons, each of which hides this panel and opens either the fighter
 * search or the item search. Both of those panels return here through their back buttons.
 */
using Brarator.Unity;
public class MarketPanelMain : DirePanelBase
{
    public MarketPanelMain()
    {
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
    }

    protected override void OnPanelUpdate()
    {
    }

    public void OnClick_PlayerFighters()
    {
        this.Hide();
        PanelManager.ShowPanel<MarketPanelFighters>();
    }

    public void OnClick_PlayerItems()
    {
        this.Hide();
        PanelManager.ShowPanel<MarketPanelItems>();
    }
}
