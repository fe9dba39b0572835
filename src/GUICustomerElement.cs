/*
 * Draws one customer slot in one of four views: an active customer with its item and reward, a
 * customer on cooldown with its skip cost, the first free slot with its buy price, or a plain
 * empty slot. Clicks open the matching window or select the slot in GUICustomer. Update refreshes
 * the cooldown text and switches to the active view once Duration reaches zero.
 */
using UnityEngine;
using System.Collections;

public class GUICustomerElement : MonoBehaviour
{
	#region unity fields
	
	[SerializeField]
	private UIButton			buttonDisplayActiveSlot;
	[SerializeField]
	private UIButton			buttonDisplayInactiveSlot;
	[SerializeField]
	private UIButton			buttonDisplayFirstEmptySlot;
	[SerializeField]
	private UISprite			buttonDisplayEmptySlot;
	[SerializeField]
	private GUIItemCost			displayItemCost;
	[SerializeField]
	private GUIJumpToBuilding	jumpToBuildingLinker;
	[SerializeField]
	private UILabel				labelMoneyReward;
	[SerializeField]
	private UILabel				labelSkipCustomerCost;
	[SerializeField]
	private UILabel				labelCustomerTime;
	[SerializeField]
	private UILabel				labelBuyNewSlotCost;
	[SerializeField]
	private UISprite			spriteShadow;
	
	#endregion
	
	#region public variables

	/// <summary>
	/// Null for the buy-slot view; InitializeEmpty leaves it unchanged.
	/// </summary>
	public TradingManager.Customer Data { get; private set; }
	/// <summary>
	/// Holds the result of displayItemCost.Initialize for the first requested item, and GUICustomer
	/// reads it to enable delivery. It is set only in the active-customer branch, so other views
	/// keep the previous value.
	/// </summary>
	public bool					   HasEnoughItems { get; private set; }
	
	#endregion
	
	#region public methods
	
	public void Initialize(TradingManager.Customer customer)
	{
		// The collider cycle starts for every view, but it only touches the active-slot button.
		StartCoroutine(ReEnableBoxCollider());
	
		Data = customer;

		if (Data != null)
		{
			if (Data.Duration <= 0)
			{
				buttonDisplayActiveSlot.gameObject.SetActive(true);
				buttonDisplayInactiveSlot.gameObject.SetActive(false);
				buttonDisplayFirstEmptySlot.gameObject.SetActive(false);
				buttonDisplayEmptySlot.gameObject.SetActive(false);
				
				// Only the first entry of Items is displayed and checked against the stock in
				// ProductionManager.Items.
				ProductionManager.Item itemNeeded = customer.Items[0];
				
				int haveAmount = ProductionManager.Items.Find(obj => obj.ItemID == itemNeeded.ItemID).Amount;
				
				HasEnoughItems = displayItemCost.Initialize("Icon_" + itemNeeded.ItemID, haveAmount, itemNeeded.Amount);
				
				jumpToBuildingLinker.Initialize(itemNeeded);
				// The jump-to-building collider stays off until SetAsSelected enables it for the
				// selected slot.
				jumpToBuildingLinker.GetComponent<Collider>().enabled = false;
				
				labelMoneyReward.text   = Data.Money.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
			}
			else
			{
				buttonDisplayActiveSlot.gameObject.SetActive(false);
				buttonDisplayInactiveSlot.gameObject.SetActive(true);
				buttonDisplayFirstEmptySlot.gameObject.SetActive(false);
				buttonDisplayEmptySlot.gameObject.SetActive(false);
				
				// Skip cost uses plain ToString, without the culture grouping used for the other
				// amounts.
				labelSkipCustomerCost.text  = Data.SkipCost.ToString();
			}
		}
		else
		{
			buttonDisplayActiveSlot.gameObject.SetActive(false);
			buttonDisplayInactiveSlot.gameObject.SetActive(false);
			buttonDisplayFirstEmptySlot.gameObject.SetActive(true);
			buttonDisplayEmptySlot.gameObject.SetActive(false);

			labelBuyNewSlotCost.text = TradingManager.SlotCost.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		}
	}
	
	public void InitializeEmpty()
	{
		buttonDisplayActiveSlot.gameObject.SetActive(false);
		buttonDisplayInactiveSlot.gameObject.SetActive(false);
		buttonDisplayFirstEmptySlot.gameObject.SetActive(false);
		buttonDisplayEmptySlot.gameObject.SetActive(true);
	}
	
	public void SetAsSelected(bool selected)
	{
		buttonDisplayActiveSlot.GetComponent<UIImageButton>().isEnabled = !selected;
		buttonDisplayActiveSlot.transform.localEulerAngles = selected ? new Vector3(0, 0, 5) : Vector3.zero;
		buttonDisplayActiveSlot.transform.localScale       = selected ? new Vector3(1.1f, 1.1f, 1.1f) : Vector3.one;
		spriteShadow.gameObject.SetActive(selected);
		
		jumpToBuildingLinker.GetComponent<Collider>().enabled = selected;
	}
	# endregion
	
	#region private methods
	
	/// <summary>
	/// Turns the active button's BoxCollider on, off and on again. Each step waits for the end of
	/// the frame plus 0.1 s, so it ends enabled about 0.3 s later.
	/// </summary>
	private IEnumerator ReEnableBoxCollider()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.1f);
		buttonDisplayActiveSlot.GetComponent<BoxCollider>().enabled = true;
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.1f);
		buttonDisplayActiveSlot.GetComponent<BoxCollider>().enabled = false;
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.1f);
		buttonDisplayActiveSlot.GetComponent<BoxCollider>().enabled = true;
	}
	
	#endregion
	
	#region unity events
	
	public void OnClickActiveSlot()
	{
		((GUICustomer) GameManager.GetGUIElement(typeof(GUICustomer))).SelectActiveCustomerElement(this);
	}
	
	public void OnClickInactiveSlot()
	{
		((GUISkipCustomerCooldown) GameManager.GetGUIElement(typeof(GUISkipCustomerCooldown))).Initialize(this.Data);
	}
	
	public void OnClickEmptySlot()
	{
		((GUIAddQuestSlot) GameManager.GetGUIElement(typeof(GUIAddQuestSlot))).Initialize();
	}
	
	private void Update()
	{
		if (Data != null)
		{
			if (Data.Duration > 0)
			{
				string translation = TranslationManager.GetTranslation("trading_nextCustomer");
				// CeilToInt rounds the remaining time up, so 12.3 s displays as 13 s, and the text
				// never shows 0 while the cooldown runs.
				labelCustomerTime.text = translation + "\n\n" + TimeAddon.ConvertSecondsToTimeString(Mathf.CeilToInt(Data.Duration), TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);
			}
			else if (buttonDisplayInactiveSlot.gameObject.activeSelf && Data.Duration <= 0)
			{
				Initialize(Data);
			}
		}
	}
	
	#endregion
}
