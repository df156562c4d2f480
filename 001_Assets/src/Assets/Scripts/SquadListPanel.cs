using System;
using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SquadListPanel : DirePanelBase
{
    public TextMeshProUGUI TitleText;
    public ScrollRect ListScroll;
    public GameObject ButtonContainer;
    public GameObject EmptyQueryWarning;
    public DungeonSquadListButton ButtonPrefab;

    private readonly List<DungeonSquadListButton> _buttons = new List<DungeonSquadListButton>();
    private PitPlayer _player;
    private Action<PitSquad> _onSelectedCallback;

    private void Reset()
    {
        _player = null;
        _onSelectedCallback = null;
        Disable(EmptyQueryWarning);
        ListScroll.verticalNormalizedPosition = 1;
        _buttons.ForEach(o => o.Disable());
    }

    public void Set(PitPlayer player, Action<PitSquad> onSelectedCallback)
    {
        Reset();
        _player = player;
        _onSelectedCallback = onSelectedCallback;
        TitleText.text = player == ClientManager.MyPlayer ? "My Squads" : player.Name + "'s Squads";
        OnPanelUpdate();
    }

    protected override void OnPanelAwake()
    {
        Reset();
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
        Reset();
    }

    protected override void OnPanelUpdate()
    {
        if (_player == null)
        {
            return;
        }

        var myPlayer = ClientManager.MyPlayer;
        var selectedSquad = DireDungeonManager.SelectedSquad;

        int index = 0;
        foreach (var squad in _player.MySquads.OrderBy(o => o.Name))
        {
            while (_buttons.Count <= index)
            {
                var button = Instantiate(ButtonPrefab);
                button.transform.SetParent(ButtonContainer.transform, false);
                _buttons.Add(button);
            }
            _buttons[index].Set(myPlayer, squad, selectedSquad, OnSquadSelected);
            index++;
        }

        SetEnabled(EmptyQueryWarning, index <= 0);

        for (; index < _buttons.Count; index++) _buttons[index].Disable();
    }

    private void OnSquadSelected(PitSquad squad)
    {
        var callback = _onSelectedCallback;
        Hide();

        if (callback == null)
        {
            DireDungeonManager.TrySelectSquad(squad, true);
        }
        else
        {
            callback(squad);
        }
    }
}
