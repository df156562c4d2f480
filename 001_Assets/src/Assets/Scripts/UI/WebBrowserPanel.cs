using Brarator.Unity;
using TMPro;

/// <summary>
/// Shows a web page's address. The embedded browser is not part of this build, so the page itself is not drawn.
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

    // external: a page for the system's browser (the web shop); it needs Application.OpenURL, which the stand-in lacks
    public static void Show(string url, bool external)
    {
        var panel = PanelManager.ShowPanel<WebBrowserPanel>();
        panel.Url = url;
        panel.UrlText.text = url;
    }

    #region Public OnClick Functions

    public void OnClick_Close()
    {
        Hide();
    }

    #endregion
}
