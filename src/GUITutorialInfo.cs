/*
 * Tutorial popup that opens and shows the given text.
 */
using UnityEngine;

public class GUITutorialInfo : GUIBase {

    [SerializeField]
    private UILabel labelInfo;

    public void Initialize(string infoText)
    {
        Open();
        labelInfo.text = infoText;
    }
}
