using UnityEngine;

/// <summary>
/// Bottom panel shared by the shop and the relations window. It has a header, a warning line and
/// two scroll views with a table each: 0 for the shop and list tabs, 1 for the friends. The open
/// window puts its rows into the table of the scroll view it chose.
/// </summary>
public class GUIBottom : GUIBase
{
    [SerializeField]
    private UILabel labelHeader;

    [SerializeField]
    private UILabel labelWarning;

    [SerializeField]
    private UIScrollView scrollViewList;

    [SerializeField]
    private UITable tableList;

    [SerializeField]
    private UIScrollView scrollViewFriends;

    [SerializeField]
    private UITable tableFriends;

    private UIScrollView actualScrollView;

    private UITable actualTable;

    private Transform selectedElement;

    /// <summary>
    /// Index 1 shows the friends' scroll view, any other index the list. The warning is hidden
    /// until a window sets one again.
    /// </summary>
    public void ChangeScrollView(int index)
    {
        scrollViewList.gameObject.SetActive(index != 1);
        scrollViewFriends.gameObject.SetActive(index == 1);

        actualScrollView = index == 1 ? scrollViewFriends : scrollViewList;
        actualTable = index == 1 ? tableFriends : tableList;

        labelWarning.gameObject.SetActive(false);

        actualScrollView.ResetPosition();
    }

    public void ChangeHeader(string header)
    {
        labelHeader.text = header;
    }

    public void ChangeWarning(string warning)
    {
        labelWarning.gameObject.SetActive(true);
        labelWarning.text = warning;
    }

    /// <summary>
    /// Needs ChangeScrollView first. A selected element is centred once the table has laid out
    /// its rows.
    /// </summary>
    public void AddElementsToTable(GameObject element, bool selected = false)
    {
        // Reparenting keeps world scale, so local scale is reset to one to match the table.
        element.transform.parent = actualTable.transform;
        element.transform.localScale = Vector3.one;
        actualTable.repositionNow = true;

        if (selected)
        {
            selectedElement = element.transform;
            Invoke("CenterOnSelectedElement", 0.25f);
        }
    }

    public void OnClickClose()
    {
        GameManager.CloseOpenWindow(false);
    }

    /// <summary>
    /// Centering is switched on only for this call, so dragging afterwards does not snap back.
    /// </summary>
    private void CenterOnSelectedElement()
    {
        UICenterOnChild centerOnChild = actualTable.GetComponent<UICenterOnChild>();
        centerOnChild.enabled = true;
        centerOnChild.CenterOn(selectedElement);
        centerOnChild.enabled = false;
    }
}
