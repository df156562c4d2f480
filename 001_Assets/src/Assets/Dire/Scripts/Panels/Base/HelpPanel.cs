/*
 * Help menu whose buttons open the new-player guide panel or show the configured contact, wiki and
 * forum pages in the in-app browser panel; its lifecycle hooks are all empty.
 */
using Brarator.Unity;

public class HelpPanel : DirePanelBase {
    protected override void OnPanelAwake() {
    }

    protected override void OnPanelStart() {
    }

    protected override void OnPanelDestroy() {
    }

    protected override void OnPanelShow() {
    }

    protected override void OnPanelHide() {
    }

    protected override void OnPanelUpdate() {
    }

    public void OnClick_NewPlayerGuide() {
        PanelManager.ShowPanel<NewPlayerGuidePanel>();
    }

    public void OnClick_ContactUs() {
        WebBrowserPanel.Show(SbConfigManager.Instance.ContactUsUrl, false);
    }

    public void OnClick_Wiki() {
        WebBrowserPanel.Show(SbConfigManager.Instance.WikiUrl, false);
    }

    public void OnClick_Forum() {
        WebBrowserPanel.Show(SbConfigManager.Instance.ForumsUrl, false);
    }
}
