/*
 * Keeps a static catalogue of skin configurations and a list of purchased skin IDs, both filled
 * from server JSON and read by the query helpers. GetConfig empties both lists and sends two
 * requests. GetSkinModConfigCallback and GetPurchasedkinModsCallback then rebuild the lists from
 * the returned arrays. Awake has to run before any of this, because until then Config and
 * SkinsPurchased are null. Purchases and skin changes are only sent as network requests, and the
 * Set...Callback methods apply the server's answer to records held by ProductionManager and
 * PonyManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkinManager : MonoBehaviour
{
	public static SkinManager Instance { get; set; }

	public static List<SkinConfigElement> Config { get; set; }

	public static List<int> SkinsPurchased { get; set; }

	/// <summary>
	/// Sets the static instance and creates empty lists. A later Awake on another instance would
	/// replace both lists with new empty ones.
	/// </summary>
	void Awake(){
		Instance = this;
		Config = new List<SkinConfigElement>();
		SkinsPurchased = new List<int>();
	}

	#region Purchase
	/// <summary>
	/// Unknown IDs are ignored. The money price is checked first, so a skin with PriceMoney 50 and
	/// PricePremium 10 is tested only against Player.Money. A skin with both prices at zero or
	/// below does nothing. A money shortfall starts a coin conversion, while a premium shortfall
	/// opens the not-enough-currency window, and both close open popups first.
	/// </summary>
	public static void BuySkin(int skinID){
		SkinConfigElement skin = Config.Find(obj => obj.ID == skinID);
		if (skin == null) {
			return;
		}

		if (skin.PriceMoney > 0) {
			if (GameManager.Player.Money >= skin.PriceMoney) {
				NetworkRequests.BuySkinMod (skinID);
			} else {
				GameManager.ForceCloseAllPopups ();
				CoinConvertManager.InitializeRequest ();
			}
		} else if (skin.PricePremium > 0) {
			if (GameManager.Player.Coins >= skin.PricePremium) {
				NetworkRequests.BuySkinMod (skinID);
			} else {
				GameManager.ForceCloseAllPopups ();
				GameManager.GetGUIElement (typeof(GUINotEnoughCurrency)).Open ();
			}
		}
	}
	#endregion

	#region Config
	/// <summary>
	/// The lists stay empty from here until the two callbacks arrive and refill them.
	/// </summary>
	public static void GetConfig(){
		Config.Clear ();
		SkinsPurchased.Clear ();
		NetworkRequests.GetSkinModConfig ();
		NetworkRequests.GetAvailableSkinMods ();
	}

	public static List<SkinConfigElement> GetSkinConfigForAnimal(int animalID){
		return Config.FindAll (obj => obj.ReferenceID == animalID && obj.ConfigType == SkinType.Animal);
	}

	public static List<SkinConfigElement> GetSkinConfigForPony(){
		return Config.FindAll (obj => obj.ConfigType == SkinType.Pony);
	}
	#endregion

	#region Callback
	/// <summary>
	/// Replaces the purchased list outright with the integers in the array, in array order.
	/// </summary>
	public static void GetPurchasedkinModsCallback(JsonArray skinsArray){
		SkinsPurchased.Clear ();

		for (int i = 0; i < skinsArray.Count; i++) {
			SkinsPurchased.Add (((JsonArray)skinsArray).GetInt(i).Value);
		}
	}

	/// <summary>
	/// Rebuilds Config from scratch. A referenceTable of "animal" maps to Animal and "pony" to
	/// Pony. Any other value falls through to Building.
	/// </summary>
	public static void GetSkinModConfigCallback(JsonArray configArray){
		Config.Clear ();

		foreach (JsonObject element in configArray) {
			SkinConfigElement skin = new SkinConfigElement ();
			skin.ID = element.GetInt ("id").Value;
			if(element.GetString("referenceTable").Equals("animal")){
				skin.ConfigType = SkinType.Animal;
			} else if (element.GetString("referenceTable").Equals("pony")){
				skin.ConfigType = SkinType.Pony;
			} else {
				skin.ConfigType = SkinType.Building;
			}
			skin.ReferenceID = element.GetInt ("referenceId").Value;
			skin.Name = element.GetString ("name");
			skin.PriceMoney = element.GetInt ("money").Value;
			skin.PricePremium = element.GetInt ("coins").Value;
			// A shop value of 0 marks the skin as limited, and any other value means a normal shop
			// entry.
			skin.IsLimited = element.GetInt ("shop").Value == 0;
			// AdditionalObjects is only created when the key is present, so it stays null for
			// skins without extra objects.
			if (((Hashtable)element).ContainsKey ("additionalObjects")) {
				JsonArray additionalArray = element.GetArray ("additionalObjects");
				skin.AdditionalObjects = new List<string> ();
				foreach (JsonObject obj in additionalArray) {
					skin.AdditionalObjects.Add (obj.GetString("name"));
				}
			}
			Config.Add (skin);
		}
	}

	public static void SetAnimalSkin(int buildingID, string skinData){
		NetworkRequests.UpdateAnimalSkinData (buildingID, skinData);
	}

	/// <summary>
	/// animalSkinData is a '|'-separated list of skin IDs, so "3|7" becomes [3, 7]. int.Parse
	/// throws on any piece that is not a number. The animal is found by matching its BuildingID to
	/// uniqueId.
	/// </summary>
	public static void SetAnimalSkinCallback(JsonObject data){
		if (((Hashtable)data).ContainsKey ("animalSkinData")) {
			List<int> skins = new List<int>();
			string[] skinsRaw = data.GetString ("animalSkinData").Split ('|');
			foreach (string skin in skinsRaw) {
				skins.Add(int.Parse(skin));
			}
			int animalID = data.GetInt ("uniqueId").Value;
			ProductionManager.Animal newAnimal = ProductionManager.Animals.Find (obj => obj.BuildingID == animalID);
			newAnimal.Skins = skins;
		}
	}

	/// <summary>
	/// A missing uniqueId or skin value falls back to 0. The data record in ProductionManager.Ponys
	/// is updated first. The visible Pony only gets a new skin when both it and a config entry with
	/// that skin ID exist, and the entry's Name is what gets passed to SetSkin.
	/// </summary>
	public static void SetPonySkinCallback(JsonObject data){
		if (((Hashtable)data).ContainsKey ("pony")) {
			JsonObject ponyJson = data.GetObject ("pony");
			int ponyID = ponyJson.GetInt ("uniqueId").HasValue? ponyJson.GetInt ("uniqueId").Value : 0;
			ProductionManager.Pony newPony = ProductionManager.Ponys.Find (obj => obj.ID == ponyID);
			if (newPony != null) {
				newPony.Skin = ponyJson.GetInt ("skin").HasValue? ponyJson.GetInt ("skin").Value : 0;
				Pony pony = PonyManager.Ponys.Find (obj => obj.ID == ponyID);
				if (pony != null) {
					SkinConfigElement cfg = Config.Find (obj => obj.ID == newPony.Skin);
					if(cfg != null){
						pony.SetSkin (cfg.Name);
					}
				}
			}
		}
	}

	public static void SetBuildingSkin(int buildingID, string skinData){
		NetworkRequests.UpdateStructureSkinData (buildingID, skinData);
	}
	#endregion

	/// <summary>
	/// Clears the existing list objects instead of replacing them, so references held elsewhere
	/// also see them empty.
	/// </summary>
	public static void ResetSkinManager(){
		Config.Clear ();
		SkinsPurchased.Clear ();
	}

	#region Types
	public enum SkinType
	{
		Animal,
		Building,
		Pony
	}

	/// <summary>
	/// Filled from JSON keys: money goes to PriceMoney, coins to PricePremium, and referenceId to
	/// ReferenceID. For Animal skins ReferenceID is the animal ID that GetSkinConfigForAnimal
	/// matches on.
	/// </summary>
	public class SkinConfigElement
	{
		public SkinType ConfigType { get; set; }
		public int ID { get; set; }
		public string Name { get; set; }
		public int PriceMoney { get; set; }
		public int PricePremium { get; set; }
		public int ReferenceID { get; set; }
		public List<string> AdditionalObjects { get; set; }
		public bool IsLimited { get; set; }

	}
	#endregion
}
