/*
 * Shows up to eight direction buttons, with only those enabled through Set visible, and reports
 * the one clicked to a callback. SetOpenPaths shows the cardinal directions that have a
 * neighbouring node, and SetClosedPaths shows the ones that do not. Both keep the four diagonals
 * hidden.
 */
using System;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using TMPro;
using UnityEngine;
using Brarator.Unity;

[AddComponentMenu("")]
public class SelectDirectionPanel : DirePanelBase
{
    public TextMeshProUGUI TitleText;
	public GameObject NW;
	public GameObject NE;
	public GameObject SE;
	public GameObject SW;
	public GameObject N;
	public GameObject S;
	public GameObject E;
	public GameObject W;
	
    private Action<Direction> _onSelectCallback;
	
	/// <summary>
	/// For example, a node with only its N and E links set shows just the N and E buttons.
	/// </summary>
	public void SetOpenPaths(string title, DungeonNode node, Action<Direction> onSelectCallback)
    {
	    Set(title,
		    node.N is not null,
		    node.S is not null,
		    node.E is not null,
		    node.W is not null,
		    false, false, false, false,
		    onSelectCallback);
    }

	public void SetClosedPaths(string title, DungeonNode node, Action<Direction> onSelectCallback)
	{
		Set(title,
			node.N is null,
			node.S is null,
			node.E is null,
			node.W is null,
			false, false, false, false,
			onSelectCallback);
	}

    public void Set(string title,
    	bool n, bool s, bool e, bool w,
    	bool nw, bool ne, bool se, bool sw,
    	Action<Direction> onSelectCallback)
    {
	    TitleText.text = title;
    	
	    NW.SetEnabled(nw);
	    NE.SetEnabled(ne);
	    SW.SetEnabled(sw);
	    SE.SetEnabled(se);
	    N.SetEnabled(n);
	    S.SetEnabled(s);
	    E.SetEnabled(e);
	    W.SetEnabled(w);
    	
	    _onSelectCallback = onSelectCallback;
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
		// The callback is kept only while the panel is shown.
		_onSelectCallback = null;
	}

	protected override void OnPanelUpdate()
	{
		
	}

	public void OnClick_NW()
	{
		OnClick_Select(Direction.NW);
	}

	public void OnClick_NE()
	{
		OnClick_Select(Direction.NE);
	}

	public void OnClick_SE()
	{
		OnClick_Select(Direction.SE);
	}

	public void OnClick_SW()
	{
		OnClick_Select(Direction.SW);
	}

	public void OnClick_N()
	{
		OnClick_Select(Direction.N);
	}

	public void OnClick_S()
	{
		OnClick_Select(Direction.S);
	}

	public void OnClick_E()
	{
		OnClick_Select(Direction.E);
	}

	public void OnClick_W()
	{
		OnClick_Select(Direction.W);
	}

	public void OnClick_Select(Direction dir)
	{
		// The callback is copied before Hide because hiding clears the stored field. Without the
		// copy, nothing would be invoked.
		var callback = _onSelectCallback;
		Hide();
		callback?.Invoke(dir);
	}
}
