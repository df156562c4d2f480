/*
 * Guild hall editing panel for one dungeon node, which Set must supply before any button is used
 * and which hiding clears. Each room or path action opens a direction picker limited to open or
 * closed paths, then sends DoGuildHallEdit with the chosen direction. Building a room adds a
 * second step to pick the room's map type. Donating opens a number entry and sends the amount as a
 * guild deposit.
 */
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

public class ModifyGuildHallPanel : DirePanelBase
{
    private DungeonNode _node;

    public ModifyGuildHallPanel()
    {
    }

    public void Set(DungeonNode node)
    {
        this._node = node;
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
        this._node = null;
    }

    protected override void OnPanelUpdate()
    {
    }

    public void OnClick_DonateSilvers()
    {
        var panel = PanelManager.ShowPanel<NumberEntryPanel>();
        panel.Set("Donate Silvers", silvers =>
        {
            ClientManager.Client.DoGuildDeposit(silvers);
        }, 999999999);
    }

    public void OnClick_DestroyRoom()
    {
        var panel = PanelManager.ShowPanel<SelectDirectionPanel>();
        // The lambdas read _node when they run, not when they are created, so they use whichever
        // node is set at that moment.
        panel.SetOpenPaths("Destroy Room Direction", this._node, o => ClientManager.Client.DoGuildHallEdit(this._node, GuildHallEdit.DestroyRoom, o, MapType.NULL));
    }

    public void OnClick_BuildRoom()
    {
        var panel = PanelManager.ShowPanel<SelectDirectionPanel>();
        // Building offers closed paths, while destroying and swapping offer open ones.
        panel.SetClosedPaths("Build Room Direction", this._node, this.OnBuildRoomSelectDirection);
    }

    private void OnBuildRoomSelectDirection(Direction dir)
    {
        var panel = PanelManager.ShowPanel<SelectGuildHallRoomPanel>();
        // The direction from the first picker is captured and sent together with the chosen map
        // type.
        panel.Set(map => { ClientManager.Client.DoGuildHallEdit(this._node, GuildHallEdit.BuildRoom, dir, map); });
    }

    public void OnClick_SwapRoom()
    {
        var panel = PanelManager.ShowPanel<SelectDirectionPanel>();
        panel.SetOpenPaths("Swap Room Direction", this._node, o => ClientManager.Client.DoGuildHallEdit(this._node, GuildHallEdit.SwapRoom, o, MapType.NULL));
    }

    public void OnClick_OpenPath()
    {
        var panel = PanelManager.ShowPanel<SelectDirectionPanel>();
        // Opening and closing both send TogglePath; the direction list offered decides which one
        // happens.
        panel.SetClosedPaths("Open Path Direction", this._node, o => ClientManager.Client.DoGuildHallEdit(this._node, GuildHallEdit.TogglePath, o, MapType.NULL));
    }

    public void OnClick_ClosePath()
    {
        var panel = PanelManager.ShowPanel<SelectDirectionPanel>();
        panel.SetOpenPaths("Close Path Direction", this._node, o => ClientManager.Client.DoGuildHallEdit(this._node, GuildHallEdit.TogglePath, o, MapType.NULL));
    }
}
