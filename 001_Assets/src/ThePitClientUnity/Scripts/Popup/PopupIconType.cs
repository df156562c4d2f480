public enum PopupIconType
{
    NULL
}
