/*
 * Entry point for finding players. Friend and ignore lists open directly. A name search goes
 * through the alphanumeric input panel, and its results arrive later as a message. The last filter
 * and the page numbers are kept between results so the paging buttons can repeat the same query,
 * and hiding clears them.
 */
using Brarator.Unity;
using ThePit.Logic.Events;

[UnityEngine.AddComponentMenu("")]
public class SearchPanel : DirePanelBase
{
	private int _playerSearchPage;
	private int _playerSearchMaxPage;
	private string _lastPlayerSearchFilter;
	
	protected override void OnPanelAwake()
	{
		// Search results come back through this subscription, not as a return value from
		// DoQueryPlayers.
		MessageManager.Subscribe<SearchResultPlayersEventArgs>(this,
			OnPlayerSearchByNameResult);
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
		_playerSearchPage = 0;
		_playerSearchMaxPage = 0;
		_lastPlayerSearchFilter = null;
	}

	protected override void OnPanelUpdate()
	{
		
	}

	public void OnClick_MyFriends()
	{
		var panel = PanelManager.ShowPanel<PlayerListPanel>();
		panel.SetMyFriendsList();
	}

	public void OnClick_IgnoredPlayers()
	{
		var panel = PanelManager.ShowPanel<PlayerListPanel>();
		panel.SetMyIgnoreList();
	}

	public void OnClick_PlayersByName()
	{
		var panel = PanelManager.ShowPanel<SelectAlphaNumericPanel>();
		panel.Set("Search by Player Name", "Player Name", false, OnFindPlayerByName, null);
	}

	public void OnClick_Items()
	{
		
	}

	public void OnClick_Fighters()
	{
		
	}

	private void OnFindPlayerByName(string filter, SelectAlphaNumericPanel panel)
	{
		panel.SbInput.Text = string.Empty;
		// Stored so the paging handlers can repeat the query. A new search always starts at page
		// 0.
		_lastPlayerSearchFilter = filter;
		
		var client = ClientManager.Client;
		client.DoQueryPlayers(filter, 0);
	}
	
	private void OnPlayerSearchByNameResult(SearchResultPlayersEventArgs e)
	{
		// Pages are zero-based and the label adds one to each. For example, Page 1 with MaxPage 3
		// shows "2 / 4".
		_playerSearchPage = e.Page;
		_playerSearchMaxPage = e.MaxPage;
		
		if (e.Players is not null && e.Players.Length > 0)
		{
			System.Action onPageBack = null;
			System.Action onPageForward = null;
			
			// A paging callback stays null on the first or last page, so the list panel gets no
			// handler for that direction.
			if (e.Page > 0)
			{
				onPageBack = OnPageBack;
			}

			if (e.Page < e.MaxPage)
			{
				onPageForward = OnPageForward;
			}

			var panel = PanelManager.ShowPanel<PlayerListPanel>();
			panel.Set(
				"Search Players", 
				new PitPlayerQuery(() => e.Players), 
				null, onPageForward, onPageBack,
				(e.Page + 1) + " / " + (e.MaxPage + 1));
		}
		else
		{
			PopupManager.Show("Search Failed", "No players were found!");
		}
	}

	private void OnPageBack()
	{
		// The range is checked again here because the stored page may have changed since this
		// handler was given to the list.
		if (_playerSearchPage <= 0 || string.IsNullOrEmpty(_lastPlayerSearchFilter))
		{
			return;
		}

		var client = ClientManager.Client;
		client.DoQueryPlayers(_lastPlayerSearchFilter, _playerSearchPage-1);
	}

	private void OnPageForward()
	{
		if (_playerSearchPage >= _playerSearchMaxPage || string.IsNullOrEmpty(_lastPlayerSearchFilter))
		{
			return;
		}
		
		var client = ClientManager.Client;
		client.DoQueryPlayers(_lastPlayerSearchFilter, _playerSearchPage+1);
	}
}
