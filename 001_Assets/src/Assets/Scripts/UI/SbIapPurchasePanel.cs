/*
 * Forwards a purchase button click to the shared SbIapManager, or publishes an error popup when
 * the manager is missing or has not finished initializing; the panel lifecycle overrides are
 * empty.
 */
using Brarator.Unity;
using Brarator.Unity.Purchasing;
using UnityEngine;
using UnityEngine.UI;

public class SbIapPurchasePanel : SbPanel
{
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

    #region Public OnClick Functions

    /// <summary>
    /// Takes the store product id bound to the clicked button. Checking IsInitialized first means
    /// clicks made before the manager's Initialize coroutine completes get a popup here and never
    /// reach Purchase.
    /// </summary>
    public void OnClick_DoPurchase(string billerProductId)
    {
        SbIapManager mgr = SbIapManager.Instance;
        if (mgr == null || !mgr.IsInitialized)
        {
            PurchasingPopupEventArgs popupEventArgs = new PurchasingPopupEventArgs(PurchasingPopupType.Error,
                    "Could not initialize purchasing!\nPlease restart the client!\n\nWrite to support@shop.example for help!");

            MessageManager.Publish(popupEventArgs);
            return;
        }

        mgr.Purchase(billerProductId);
    }

    #endregion
}
