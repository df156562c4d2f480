public interface ISelectTextOption
{
    string Text { get; }

    string Subtitle { get; }

    object State { get; }

    bool IsSelected { get; }
}
