/// <summary>
/// The directions of a swipe. They are flags, so a diagonal swipe holds a horizontal and a vertical
/// one together.
/// </summary>
[System.Flags]
public enum SwipeDirection
{
    None = 0,
    Left = 1,
    Right = 2,
    Up = 4,
    Down = 8
}
