using Brarator.Unity;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows a web page's address. The embedded browser is not part of this build, so the page itself is not drawn;
/// an external page is handed to the system's browser.
/// </summary>
public class WebBrowserPanel : SbPanel
{
    public TextMeshProUGUI UrlText;

    public string Url { get; private set; }

    #region SbPanel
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
    #endregion

    public static void Show(string url)
    {
        Show(url, false);
    }

    public static void Show(string url, bool external)
    {
        var panel = PanelManager.ShowPanel<WebBrowserPanel>();
        panel.Url = url;
        panel.UrlText.text = url;

        if (external)
        {
            Application.OpenURL(url);
        }
    }

    #region Public OnClick Functions

    public void OnClick_Close()
    {
        Hide();
    }

    #endregion
}
