// Stands in for the UI toolkit's UIScrollBar: a bar with a handle at a value from 0 to 1. It keeps
// the value and runs onChange when it changes; nothing is drawn.

/// <summary>
/// A scroll bar: a progress bar whose value is the handle's place.
/// </summary>
public class UIScrollBar : UIProgressBar
{
}
