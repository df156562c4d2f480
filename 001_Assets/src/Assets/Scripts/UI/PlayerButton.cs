using System;
using ThePit.Logic.Players;
using Brarator.Unity;
using TMPro;
using UnityEngine;

public class PlayerButton : SbBehaviour
{
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Level;
    public TextMeshProUGUI PlayerTitle;
    public GameObject OnlineIcon;
    public GameObject SelectIcon;

    private PitPlayer _player;
    private Action<PitPlayer> _onClickCallback;

    void OnDisable()
    {
        _onClickCallback = null;
        _player = null;
    }

    public void Set(PitPlayer player, Action<PitPlayer> onClickCallback, bool selectable)
    {
        Enable();
        _player = player;
        _onClickCallback = onClickCallback;
        this.Title.text = player.Name;
        this.Level.text = "Level " + player.Level;
        this.PlayerTitle.text = player.MyTitle;
        SetEnabled(this.OnlineIcon, player.OnlineStatus.IsOnline);
        SetEnabled(this.SelectIcon, selectable);
    }

    public void OnClick()
    {
        if (_onClickCallback != null)
        {
            _onClickCallback(_player);
        }
    }
}
