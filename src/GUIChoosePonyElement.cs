/*
 * Shows one pony slot in a pony-choosing window. Initialize fills the icon and quality badge from
 * a pony, or hides the slot when there is none. A click hands this element to GUIChoosePony, and
 * SetAsSelected tilts and enlarges it.
 */
using UnityEngine;
using System.Collections;

public class GUIChoosePonyElement : MonoBehaviour
{
	#region unity fields
	
	[SerializeField]
	private UIButton				buttonSlot;
	[SerializeField]
	private UISprite				spriteShadow;
	[SerializeField]
	private UISprite				spriteIcon;
	[SerializeField]
	private UISprite				spriteQualityBadge;
	
	#endregion
	
	#region public variables
	
	public ProductionManager.Pony	Pony { get; private set; }
	public PonyManager.Customer		Customer { get; private set; }
	
	#endregion
	
	#region public methods
	
	/// <summary>
	/// Customer is stored but never read in this class. A null pony hides the slot button, but the
	/// collider coroutine is started in both cases.
	/// </summary>
	public void Initialize(PonyManager.Customer customer, ProductionManager.Pony pony)
	{
		this.Customer = customer;
		this.Pony     = pony;
		
		if (this.Pony != null)
		{
			// esthetic adaption of pony icons: set atlases per ponyId and skinName.  
			SkinManager.SkinConfigElement _ponySkin = SkinManager.Config.Find(obj => obj.ID == this.Pony.Skin);
			
			// Atlas key example: PonyID 3 with a matching skin named Winter gives Icon_p_3_Winter.
			// If no skin config matches the pony's Skin id, it falls back to Icon_p_3.
			if (_ponySkin != null)
			{
				AtlasManager.SetIconAtlas("Icon_p_" + this.Pony.PonyID + "_" + _ponySkin.Name, ref spriteIcon);
			}
			else
			{
				AtlasManager.SetIconAtlas("Icon_p_" + this.Pony.PonyID, ref spriteIcon);
			}
			
			buttonSlot.gameObject.SetActive(true);
			spriteQualityBadge.spriteName = "QualityLevel_" + this.Pony.PonyID;
		}
		else
		{
			buttonSlot.gameObject.SetActive(false);
		}
		
		StartCoroutine(ReEnableBoxCollider());
	}
	
	public void SetAsSelected(bool selected)
	{
		buttonSlot.GetComponent<UIImageButton>().isEnabled = !selected;
		// A selected slot is tilted 5 degrees about z and scaled to 1.1. Deselecting restores zero
		// rotation and unit scale.
		buttonSlot.transform.localEulerAngles = selected ? new Vector3(0, 0, 5) : Vector3.zero;
		buttonSlot.transform.localScale       = selected ? new Vector3(1.1f, 1.1f, 1.1f) : Vector3.one;
		spriteShadow.gameObject.SetActive(selected);
	}
	
	#endregion
	
	#region private methods
	
	/// <summary>
	/// Cycles the slot's BoxCollider on, off and on again. Each step waits for the end of the frame
	/// plus 0.1 s, so the collider ends up enabled about 0.3 s after Initialize.
	/// </summary>
	private IEnumerator ReEnableBoxCollider()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.1f);
		buttonSlot.GetComponent<BoxCollider>().enabled = true;
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.1f);
		buttonSlot.GetComponent<BoxCollider>().enabled = false;
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.1f);
		buttonSlot.GetComponent<BoxCollider>().enabled = true;
	}
	
	#endregion
	
	
	#region unity events
	
	public void OnClickActiveSlot()
	{
		((GUIChoosePony)GameManager.GetGUIElement(typeof(GUIChoosePony))).SelectActivePonyElement(this);
	}
	
	#endregion
}
