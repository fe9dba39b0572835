/*
 * Floating tip-bonus note that shows the tip percentage and removes itself after five seconds.
 */
using UnityEngine;

public class GUITavernTipNote : MonoBehaviour
{

    [SerializeField]
    private UILabel labelBoost;

    private void Awake()
    {
        // The fraction is scaled to a percent and rounded up. For example, 0.15 shows "+15%" and
        // 0.123 shows "+13%".
        labelBoost.text = "+" + Mathf.CeilToInt(TavernManager.TavernCustomerTipPercent * 100).ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "%";
        Destroy(gameObject, 5);
    }
}
