/*
 * Lets the user pick one chat channel. Each button maps to a ChatFilterType, which is handed to
 * the callback given through Set before the panel closes. The Events button maps to MajorEvent.
 */
using System;
using ThePit.Logic;

[UnityEngine.AddComponentMenu("")]
public class SelectChatChannelPanel : DirePanelBase
{
	private Action<ChatFilterType> _callback;
	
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
		_callback = null;
	}

	protected override void OnPanelUpdate()
	{
		
	}

	public void Set(Action<ChatFilterType> callback)
	{
		_callback = callback;
	}

	public void OnClick_Battle()
	{
		Select(ChatFilterType.Battle);
	}
	
	public void OnClick_Team()
	{
		Select(ChatFilterType.Team);
	}
	
	public void OnClick_World()
	{
		Select(ChatFilterType.World);
	}
	
	public void OnClick_Dungeon()
	{
		Select(ChatFilterType.Dungeon);
	}
	
	public void OnClick_Guild()
	{
		Select(ChatFilterType.Guild);
	}
	
	public void OnClick_Market()
	{
		Select(ChatFilterType.Market);
	}
	
	public void OnClick_Events()
	{
		Select(ChatFilterType.MajorEvent);
	}

	private void Select(ChatFilterType value)
	{
		// With no callback set the choice is dropped, but the panel still hides.
		if (_callback is not null)
		{
			_callback.Invoke(value);
		}

		Hide();
	}
}
