namespace Brarator.Unity.Purchasing
{
    public enum PurchasingPopupType
    {
        Info,
        Success,
        Error,
        Failed,
        Cancelled
    }

    public class PurchasingPopupEventArgs : SbUnityEventArgs
    {
        public readonly PurchasingPopupType MessageType;
        public readonly string Message;

        public PurchasingPopupEventArgs(PurchasingPopupType messageType, string message)
        {
            MessageType = messageType;
            Message = message;
        }
    }

    public class ShowIapWindowEventArgs : SbUnityEventArgs
    {
        public ShowIapWindowEventArgs()
        {
        }
    }

    public static class SbIapConstants
    {
        public static void ShowPurchasingPopup(PurchasingPopupType type, string message)
        {
            MessageManager.Publish(new PurchasingPopupEventArgs(type, message));
        }

        public static void PublishErrorNotice(string message)
        {
            MessageManager.Publish(new SbErrorNoticeEventArgs(message));
        }
    }
}
