/// <summary>
/// An option for the text list panel, holding its label, subtitle, caller object and selected flag,
/// all set once by the constructor.
/// </summary>
public class SelectTextOption : ISelectTextOption
{
    public SelectTextOption(string text, string subtitle, object state, bool isSelected = false)
    {
        Text       = text;
        Subtitle   = subtitle;
        State      = state;
        IsSelected = isSelected;
    }

    public string Text { get; private set; }

    public string Subtitle { get; private set; }

    public object State { get; private set; }

    public bool IsSelected { get; private set; }
}
