/*
 * Confirmation window that shows the cost of finishing all visits when opened and sends the finish
 * request when confirmed.
 */
using UnityEngine;
using Alvario;
using Alvario.Languages;
public class GUIFinishAllVisits : GUIBase
{
    [SerializeField]
    private UILabel labelCost;

    public override void Open()
    {
        base.Open();

        // set cost
        labelCost.text = RelationsManager.FinishAllVisitsCost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

	/// <summary> yes-onClick </summary>
	public void OnClickConfirm()
	{
		// send request
		RelationsManager.FinishAllVisitsRequest();
		Close();
	}
}
