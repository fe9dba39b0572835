// Stands in for the UI toolkit's UIPopupList: a drop-down list of texts. It keeps the chosen text;
// no list is shown.
using UnityEngine;

/// <summary>
/// A drop-down choice; <see cref="value"/> is the chosen entry.
/// </summary>
public class UIPopupList : MonoBehaviour
{
    private string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set { mSelectedItem = value; }
    }
}
