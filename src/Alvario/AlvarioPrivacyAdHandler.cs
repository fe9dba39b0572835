/*
 * Keeps a settings panel's children in step with stored state: the toggle named
 * "NonPersonalizedAds" mirrors a PlayerPrefs string, its "Label" text comes from
 * AlvarioVideoAdHandler, and "btn_Close" removes the panel.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario
{
	public class AlvarioPrivacyAdHandler : MonoBehaviour
	{
		private void Start()
		{
			// Each lookup takes the first child with that name, so the named Toggle, Text and
			// Button must exist under this object.
			var toggle = GetComponentsInChildren<Toggle>().Where(b => b.name == "NonPersonalizedAds").FirstOrDefault<Toggle>();
			toggle.onValueChanged.RemoveAllListeners();
			toggle.onValueChanged.AddListener(OnPersonalizedAdsChanged);
			// The listener is attached before isOn is set, so a changed value calls
			// OnPersonalizedAdsChanged, which finds the stored value equal and writes nothing.
			GetComponentsInChildren<Toggle>().Where(b => b.name == "NonPersonalizedAds").FirstOrDefault<Toggle>().isOn = Convert.ToBoolean(PlayerPrefs.GetString("Alvario.AdmobAdsNonPersonalized", "false"));
			// Needs a live AlvarioVideoAdHandler instance.
			GetComponentsInChildren<Text>().Where(b => b.name == "Label").FirstOrDefault<Text>().text = AlvarioVideoAdHandler.NonPersonalizedAdsTranslation;
			GetComponentsInChildren<Button>().Where(b => b.name == "btn_Close").FirstOrDefault<Button>().onClick.AddListener(OnClickedClose);
		}

		private void OnPersonalizedAdsChanged(bool value)
        {
			var currentVal = PlayerPrefs.GetString("Alvario.AdmobAdsNonPersonalized", "false");
			if (Convert.ToBoolean(currentVal) != value)
            {
				// bool.ToString writes "True" or "False", which Convert.ToBoolean reads back
				// without regard to case.
				PlayerPrefs.SetString("Alvario.AdmobAdsNonPersonalized", value.ToString());
				PlayerPrefs.Save();
			}
        }

        private void OnClickedClose()
        {
			Destroy(gameObject);
        }
    }
}
