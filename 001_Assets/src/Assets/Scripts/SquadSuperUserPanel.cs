using ThePit.Logic.Dungeons;
using Brarator.Unity;

public class SquadSuperUserPanel : DirePanelBase
{
    private PitSquad _squad;

    public void Set(PitSquad squad)
    {
        _squad = squad;
    }
    protected override void OnPanelAwake() { }
    protected override void OnPanelStart() { }
    protected override void OnPanelDestroy() { }
    protected override void OnPanelShow() { }
    protected override void OnPanelHide()
    {
        _squad = null;
    }
    protected override void OnPanelUpdate()
    {

    }
}
