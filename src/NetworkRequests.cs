/*
 * Turns each game action into one NetworkManager.AddRequest call made of a wire name, a JsonTable
 * of parameters and the NetworkCallbacks handler for the reply. Every request table except the two
 * Login ones is built by Table, which reads the static SSID at call time, so SSID has to be set
 * from the login reply before other requests carry a session. Plantings, productions and feedings
 * go through AddProductionRequest. While GroupRequests is on and the items are in stock, those
 * actions are collected into the shared batch list. A delayed coroutine or a direct
 * SendBatchedRequests call then sends that list as one request. The news reply is the only one
 * decoded in this class, by GetNewsCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CancelCheck = NetworkManager.RequestCancelCheckTypes;

/// <summary>
/// Builds the server requests and queues them with their callbacks.
/// The wire names ("area__action": a short area word, then the method name in lowerCamelCase) and
/// the parameter names are chosen here; the server stand-in matches them. Only "user__login" and
/// "user__refreshLT" are given by NetworkManager.
/// </summary>
public static class NetworkRequests
{
    #region Session

    /// <summary>
    /// The session id from the login reply, set by GameManager. Every request but login carries it
    /// as "ssid".
    /// </summary>
    public static string SSID { get; set; }

    /// <summary>
    /// The request parameters: "ssid", then the given keys and values in pairs.
    /// </summary>
    private static JsonParser.JsonTable Table(params object[] keysAndValues)
    {
        // "ssid" is added first, and Hashtable.Add throws ArgumentException on a repeated key, so
        // a caller that passes "ssid" again or the same key twice gets an exception. SSID is read
        // now: a table built before login holds a null ssid, which JsonConvert writes as JSON
        // null.
        JsonParser.JsonTable table = new JsonParser.JsonTable { { "ssid", SSID } };
        // Keys and values alternate, so the loop steps by two. Example: Table("buildingID", 7,
        // "x", 2) adds buildingID=7, then x=2, giving {ssid, buildingID: 7, x: 2}. An odd argument
        // count makes keysAndValues[i + 1] run past the end and throw IndexOutOfRangeException. No
        // arguments leave just "ssid".
        for (int i = 0; i < keysAndValues.Length; i += 2)
        {
            // Values are stored as plain objects and JsonConvert writes them by their runtime
            // type: ints as numbers, bools as true/false, null as null, arrays and lists as JSON
            // arrays. A Hashtable keeps no order, so the JSON keys come out in no fixed sequence
            // and can only be matched by name.
            table.Add(keysAndValues[i], keysAndValues[i + 1]);
        }
        return table;
    }

    #endregion

    #region Account

    /// <summary>
    /// Logs in with the device ssid.
    /// </summary>
    public static void Login(string ssid)
    {
        // This table is built directly rather than through Table, so the stored SSID property is
        // not sent; the "ssid" here is the device value passed in. The client version travels with
        // both login forms.
        JsonParser.JsonTable parameters = new JsonParser.JsonTable { { "ssid", ssid }, { "version", GameManager.ClientVersion } };
        NetworkManager.AddRequest("user__login", parameters, NetworkCallbacks.LoginCallback);
    }

    /// <summary>
    /// Logs in with an account name and password.
    /// </summary>
    public static void Login(string username, string password)
    {
        // The account form sends no "ssid" key at all. Both overloads use the same wire name and
        // LoginCallback, so the reply is handled the same way whichever form was used.
        JsonParser.JsonTable parameters = new JsonParser.JsonTable
        {
            { "username", username }, { "password", password }, { "version", GameManager.ClientVersion }
        };
        NetworkManager.AddRequest("user__login", parameters, NetworkCallbacks.LoginCallback);
    }

    public static void RefreshLoginTimer()
    {
        // An empty Table() still holds the ssid, so this refresh names the session and nothing
        // more; no cancel check is passed.
        NetworkManager.AddRequest("user__refreshLT", Table(), NetworkCallbacks.RefreshLoginTimerCallback);
    }

    public static void ChangePassword(string password)
    {
        // The new password goes next to the ssid, as given, without any check on its content here.
        NetworkManager.AddRequest("user__changePassword", Table("password", password),
            NetworkCallbacks.ChangePasswordCallback);
    }

    /// <summary>
    /// Checks another account's name and password before switching to it.
    /// </summary>
    public static void CheckLoginData(string username, string password)
    {
        // Unlike Login, this goes through Table, so the current session's ssid travels with the
        // other account's name and password. The reply goes to its own callback, not to
        // LoginCallback.
        NetworkManager.AddRequest("user__checkLoginData", Table("username", username, "password", password),
            NetworkCallbacks.CheckLoginDataCallback);
    }

    public static void ChangeUserName(string newName)
    {
        // The new name is sent exactly as given; no length or character rule is applied on this
        // side.
        NetworkManager.AddRequest("user__changeUserName", Table("newName", newName),
            NetworkCallbacks.ChangeUserNameCallback);
    }

    public static void ChangeUserAvatar(int avatar)
    {
        // The avatar is a number, written as a JSON number under "avatar".
        NetworkManager.AddRequest("user__changeUserAvatar", Table("avatar", avatar),
            NetworkCallbacks.ChangeUserAvatarCallback);
    }

    public static void GetUserStats()
    {
        // Read-only query carrying only the ssid; the cancel check is left at AddRequest's
        // default.
        NetworkManager.AddRequest("user__getUserStats", Table(), NetworkCallbacks.GetUserStatsCallback);
    }

    public static void GetUserStatusUpdate(bool isFullVersion = true)
    {
        // Called without an argument it sends isFullVersion: true. The flag is written as a JSON
        // bool, not as 0/1.
        NetworkManager.AddRequest("user__getUserStatusUpdate", Table("isFullVersion", isFullVersion),
            NetworkCallbacks.GetUserStatusUpdateCallback);
    }

    public static void BlockFriendList(bool block)
    {
        // Blocking and unblocking share this one wire name; only the bool value tells the two
        // apart.
        NetworkManager.AddRequest("user__blockFriendList", Table("block", block),
            NetworkCallbacks.BlockFriendListCallback);
    }

    public static void BlockMessages(bool block)
    {
        // Same shape as BlockFriendList: one wire name for both directions, chosen by the bool.
        NetworkManager.AddRequest("user__blockMessages", Table("block", block), NetworkCallbacks.BlockMessagesCallback);
    }

    public static void GetOptions()
    {
        // The reply's keys are the same ones SetOptions writes, so the two must stay in step when
        // a key is renamed.
        NetworkManager.AddRequest("user__getOptions", Table(), NetworkCallbacks.GetOptionsCallback);
    }

    /// <summary>
    /// Sends the current settings under the keys that GetOptions answers with.
    /// </summary>
    public static void SetOptions()
    {
        // The four values are read at the moment of the call, so a setting changed later needs
        // another SetOptions. The wire keys differ from the property names: change_field holds
        // AllowAutomaticChangeOfField, instant_finish_all holds AllowInstantFinishAll,
        // show_activeStoryQuests holds ShowActiveQuests, and personalizedAds comes from
        // VideoAdsManager rather than Settings.
        JsonParser.JsonTable parameters = Table("change_field", GameManager.Settings.AllowAutomaticChangeOfField,
            "instant_finish_all", GameManager.Settings.AllowInstantFinishAll,
            "show_activeStoryQuests", GameManager.Settings.ShowActiveQuests, "personalizedAds", VideoAdsManager.PersonalizedAds);
        NetworkManager.AddRequest("user__setOptions", parameters, NetworkCallbacks.SetOptionsCallback);
    }

    public static void PortalDeleteAccount()
    {
        // Takes no argument: the account to delete is named only by the ssid that Table adds.
        NetworkManager.AddRequest("user__portalDeleteAccount", Table(), NetworkCallbacks.PortalDeleteAccountCallback);
    }

    public static void GetSupportlink()
    {
        // Only the ssid is sent; whatever the reply holds is read by GetSupportlinkCallback.
        NetworkManager.AddRequest("user__getSupportlink", Table(), NetworkCallbacks.GetSupportlinkCallback);
    }

    public static void LoadDailyLoginBonus()
    {
        // Loading the bonus and claiming it are separate requests with separate callbacks; this
        // one only reads.
        NetworkManager.AddRequest("user__loadDailyLoginBonus", Table(), NetworkCallbacks.LoadDailyLoginBonusCallback);
    }

    public static void ClaimDailyLoginBonus()
    {
        // The claim names no bonus: only the ssid is sent, so which bonus is claimed is not chosen
        // on this side.
        NetworkManager.AddRequest("user__claimDailyLoginBonus", Table(), NetworkCallbacks.ClaimDailyLoginBonusCallback);
    }

    /// <summary>
    /// The tutorial step the player has read; the reply names the next one (0 once the tutorial is over).
    /// </summary>
    public static void FinishTutorialStep(int step)
    {
        // The reply is handled by GetTutorialStepCallback, so finishing a step and learning the
        // next one share one handler. The step goes as a JSON number.
        NetworkManager.AddRequest("user__finishTutorialStep", Table("step", step), NetworkCallbacks.GetTutorialStepCallback);
    }

    public static void GetAchievements()
    {
        // Listing passes no cancel check, while EarnAchievement just below passes
        // CancelCheck.Precise.
        NetworkManager.AddRequest("user__getAchievements", Table(), NetworkCallbacks.GetAchievementsCallback);
    }

    public static void EarnAchievement(int achievementID)
    {
        // The achievement id is sent as a number; this is the state-changing half of the
        // achievement pair.
        NetworkManager.AddRequest("user__earnAchievement", Table("achievementID", achievementID),
            NetworkCallbacks.EarnAchievementCallback, CancelCheck.Precise);
    }

    #endregion

    #region Game

    /// <summary>
    /// Static game data (items, recipes, prices...), asked for after login.
    /// </summary>
    public static void InitializeGame()
    {
        // Carries only the ssid; everything named in the summary comes back in the reply, read by
        // InitializeGameCallback.
        NetworkManager.AddRequest("game__initializeGame", Table(), NetworkCallbacks.InitializeGameCallback);
    }

    public static void GetTranslation(string language)
    {
        // The language string is passed through unchanged under "language"; no list of allowed
        // values is checked here.
        NetworkManager.AddRequest("game__getTranslation", Table("language", language),
            NetworkCallbacks.GetTranslationCallback);
    }

    /// <summary>
    /// Productions, storage, tasks, customers and offers of the own farm.
    /// </summary>
    public static void RefreshGameState()
    {
        // Only the ssid is sent, so the state refreshed is the current session's; no farm id or
        // filter goes with it.
        NetworkManager.AddRequest("game__refreshGameState", Table(), NetworkCallbacks.RefreshGameStateCallback);
    }

    #endregion

    #region Farm

    /// <summary>
    /// Player profile, extensions, buildings and gifts of the own farm.
    /// </summary>
    public static void InitializeFarm()
    {
        // No farm id is sent: the request can only ask for the session's own farm. Other farms are
        // reached through VisitFriend.
        NetworkManager.AddRequest("farm__initializeFarm", Table(), NetworkCallbacks.InitializeFarmCallback);
    }

    public static void GetFarmOverview()
    {
        // Overview and building list are two separate requests with separate callbacks, each
        // carrying only the ssid.
        NetworkManager.AddRequest("farm__getFarmOverview", Table(), NetworkCallbacks.GetFarmOverviewCallback);
    }

    public static void GetFarmBuildings()
    {
        // Read-only; the cancel check stays at AddRequest's default, unlike the move, destroy and
        // upgrade orders below.
        NetworkManager.AddRequest("farm__getFarmBuildings", Table(), NetworkCallbacks.GetFarmBuildingsCallback);
    }

    public static void MoveBuilding(int buildingID, int x, int y, int rotation)
    {
        // The full placement is sent each time, as four separate numbers, rather than a change
        // relative to the old spot. Example: MoveBuilding(42, 10, 6, 90) sends buildingID 42, x
        // 10, y 6, rotation 90.
        NetworkManager.AddRequest("farm__moveBuilding", Table("buildingID", buildingID, "x", x, "y", y, "rotation", rotation),
            NetworkCallbacks.MoveBuildingCallback, CancelCheck.Precise);
    }

    public static void DestroyBuilding(int buildingID)
    {
        // Destroying passes CancelCheck.Precise, while the refund query for the same building id
        // just below does not.
        NetworkManager.AddRequest("farm__destroyBuilding", Table("buildingID", buildingID),
            NetworkCallbacks.DestroyBuildingCallback, CancelCheck.Precise);
    }

    public static void GetDestroyBuildingRefundAmount(int buildingID)
    {
        // A price query only: it takes the same buildingID as DestroyBuilding but changes nothing
        // on this side.
        NetworkManager.AddRequest("farm__getDestroyBuildingRefundAmount", Table("buildingID", buildingID),
            NetworkCallbacks.GetDestroyBuildingRefundAmountCallback);
    }

    public static void InformServerThatThereIsNoSpaceToPlace()
    {
        // Carries nothing but the ssid; no building or item is named, so the server only learns
        // whose farm it is.
        NetworkManager.AddRequest("farm__informServerThatThereIsNoSpaceToPlace", Table(),
            NetworkCallbacks.InformServerThatThereIsNoSpaceToPlaceCallback);
    }

    public static void UpgradeBuilding(int buildingID)
    {
        // Both this and UpgradeBuildingForCoins report to UpgradeBuildingCallback, so that
        // callback has to handle replies from either form.
        NetworkManager.AddRequest("farm__upgradeBuilding", Table("buildingID", buildingID),
            NetworkCallbacks.UpgradeBuildingCallback, CancelCheck.Precise);
    }

    public static void UpgradeBuildingForCoins(int uniqueID)
    {
        // The coin form names its target by uniqueID instead of buildingID and passes no cancel
        // check, unlike UpgradeBuilding.
        NetworkManager.AddRequest("farm__upgradeBuildingForCoins", Table("uniqueID", uniqueID),
            NetworkCallbacks.UpgradeBuildingCallback);
    }

    public static void GetExtensionPrice()
    {
        // A price query with only the ssid; the extension it prices is not named in the request.
        NetworkManager.AddRequest("farm__getExtensionPrice", Table(), NetworkCallbacks.GetExtensionPriceCallback);
    }

    public static void BuyExtension(int extensionID)
    {
        // BuyExtension and BuyExtensionForCoins share BuyExtensionCallback, and neither passes a
        // cancel check.
        NetworkManager.AddRequest("farm__buyExtension", Table("extensionID", extensionID),
            NetworkCallbacks.BuyExtensionCallback);
    }

    public static void BuyExtensionForCoins(int uniqueID)
    {
        // Same callback as BuyExtension, but the target is named by uniqueID rather than
        // extensionID.
        NetworkManager.AddRequest("farm__buyExtensionForCoins", Table("uniqueID", uniqueID),
            NetworkCallbacks.BuyExtensionCallback);
    }

    public static void DestroyObstacle(int buildingID)
    {
        // DestroyObstacle passes CancelCheck.Precise, while its coin form below does not, though
        // both report to DestroyObstacleCallback.
        NetworkManager.AddRequest("farm__destroyObstacle", Table("buildingID", buildingID),
            NetworkCallbacks.DestroyObstacleCallback, CancelCheck.Precise);
    }

    public static void DestroyObstacleForCoins(int uniqueID)
    {
        // The coin form names its target by uniqueID; the reply goes to the same handler as the
        // plain destroy.
        NetworkManager.AddRequest("farm__destroyObstacleForCoins", Table("uniqueID", uniqueID),
            NetworkCallbacks.DestroyObstacleCallback);
    }

    public static void FinishObstacle(int buildingID)
    {
        // Finishing has a callback of its own, separate from the destroy pair above.
        NetworkManager.AddRequest("farm__finishObstacle", Table("buildingID", buildingID),
            NetworkCallbacks.FinishObstacleCallback, CancelCheck.Precise);
    }

    public static void GetInstantFinishCostForObstacle(int buildingID)
    {
        // Cost query for the same buildingID that InstantFinishObstacle takes; only the finish
        // passes CancelCheck.Precise.
        NetworkManager.AddRequest("farm__getInstantFinishCostForObstacle", Table("buildingID", buildingID),
            NetworkCallbacks.GetInstantFinishCostForObstacleCallback);
    }

    public static void InstantFinishObstacle(int buildingID)
    {
        // The instant finish for obstacles; InstantFinishRuin below reports to this same callback.
        NetworkManager.AddRequest("farm__instantFinishObstacle", Table("buildingID", buildingID),
            NetworkCallbacks.InstantFinishObstacleCallback, CancelCheck.Precise);
    }

    public static void StartRuinRenovation(int buildingID)
    {
        // Renovation start and its coin form share StartRuinRenovationCallback; only this form
        // passes CancelCheck.Precise.
        NetworkManager.AddRequest("farm__startRuinRenovation", Table("buildingID", buildingID),
            NetworkCallbacks.StartRuinRenovationCallback, CancelCheck.Precise);
    }

    public static void StartRuinRenovationForCoins(int uniqueID)
    {
        // The coin form names its target by uniqueID, like the other ...ForCoins requests in this
        // region.
        NetworkManager.AddRequest("farm__startRuinRenovationForCoins", Table("uniqueID", uniqueID),
            NetworkCallbacks.StartRuinRenovationCallback);
    }

    public static void FinishRuinRenovation(int buildingID)
    {
        // Finishing a renovation has its own callback, separate from the start pair.
        NetworkManager.AddRequest("farm__finishRuinRenovation", Table("buildingID", buildingID),
            NetworkCallbacks.FinishRuinRenovationCallback, CancelCheck.Precise);
    }

    public static void GetInstantFinishCostForRuin(int buildingID)
    {
        // Cost query for the ruin instant finish; it takes the same buildingID and passes no
        // cancel check.
        NetworkManager.AddRequest("farm__getInstantFinishCostForRuin", Table("buildingID", buildingID),
            NetworkCallbacks.GetInstantFinishCostForRuinCallback);
    }

    public static void InstantFinishRuin(int buildingID)
    {
        // The ruin instant finish reuses InstantFinishObstacleCallback, so that handler receives
        // replies for both obstacles and ruins.
        NetworkManager.AddRequest("farm__instantFinishRuin", Table("buildingID", buildingID),
            NetworkCallbacks.InstantFinishObstacleCallback, CancelCheck.Precise);
    }

    public static void HarvestBush(int buildingID)
    {
        // A single bush per request; each harvest is sent at once and never batched.
        NetworkManager.AddRequest("farm__harvestBush", Table("buildingID", buildingID),
            NetworkCallbacks.HarvestBushCallback, CancelCheck.Precise);
    }

    public static void WorkDecoration(int buildingID)
    {
        // WorkDecoration and WorkRefillableDecoration both report to WorkDecorationCallback; only
        // the wire name tells the server which kind is worked.
        NetworkManager.AddRequest("farm__workDecoration", Table("buildingID", buildingID),
            NetworkCallbacks.WorkDecorationCallback, CancelCheck.Precise);
    }

    public static void WorkRefillableDecoration(int buildingID)
    {
        // Same callback and parameters as WorkDecoration, under its own wire name.
        NetworkManager.AddRequest("farm__workRefillableDecoration", Table("buildingID", buildingID),
            NetworkCallbacks.WorkDecorationCallback, CancelCheck.Precise);
    }

    public static void RefillDecoration(int buildingID)
    {
        // Refilling has its own callback, separate from the work pair that shares one.
        NetworkManager.AddRequest("farm__refillDecoration", Table("buildingID", buildingID),
            NetworkCallbacks.RefillDecorationCallback, CancelCheck.Precise);
    }

    public static void GetInstantFinishCostForTree(int buildingID)
    {
        // Tree cost query; InstantFinishTree takes the same buildingID.
        NetworkManager.AddRequest("farm__getInstantFinishCostForTree", Table("buildingID", buildingID),
            NetworkCallbacks.GetInstantFinishCostForTreeCallback);
    }

    public static void InstantFinishTree(int buildingID)
    {
        // The instant finish for trees passes CancelCheck.Precise, as the other instant finishes
        // in this region do.
        NetworkManager.AddRequest("farm__instantFinishTree", Table("buildingID", buildingID),
            NetworkCallbacks.InstantFinishTreeCallback, CancelCheck.Precise);
    }

    public static void GetSwitchToNightPrice(int buildingID)
    {
        // Price query with the building id; the switch itself follows in two forms.
        NetworkManager.AddRequest("farm__getSwitchToNightPrice", Table("buildingID", buildingID),
            NetworkCallbacks.GetSwitchToNightPriceCallback);
    }

    public static void SwitchToNight(int buildingID)
    {
        // SwitchToNight and its coin form share SwitchToNightCallback and send the same single
        // key.
        NetworkManager.AddRequest("farm__switchToNight", Table("buildingID", buildingID),
            NetworkCallbacks.SwitchToNightCallback);
    }

    public static void SwitchToNightForCoins(int buildingID)
    {
        // Unlike the other ...ForCoins requests, this coin form still names its target by
        // buildingID, not uniqueID.
        NetworkManager.AddRequest("farm__switchToNightForCoins", Table("buildingID", buildingID),
            NetworkCallbacks.SwitchToNightCallback);
    }

    public static void EndNight(int buildingID)
    {
        // Ending the night sends only the building id and passes no cancel check.
        NetworkManager.AddRequest("farm__endNight", Table("buildingID", buildingID), NetworkCallbacks.EndNightCallback);
    }

    #endregion

    #region Servants

    public static void BuyServant(int typeID, int? buildingID = null)
    {
        // buildingID defaults to null and is still added, so a servant bought without a building
        // sends "buildingID": null rather than leaving the key out.
        NetworkManager.AddRequest("servant__buyServant", Table("typeID", typeID, "buildingID", buildingID),
            NetworkCallbacks.BuyServantCallback);
    }

    public static void SetServant(int servantID, int buildingID)
    {
        // Assigning names both servant and building and passes CancelCheck.Precise, unlike the
        // purchase above.
        NetworkManager.AddRequest("servant__setServant", Table("servantID", servantID, "buildingID", buildingID),
            NetworkCallbacks.SetServantCallback, CancelCheck.Precise);
    }

    #endregion

    #region Skins

    public static void GetSkinModConfig()
    {
        // Config and available mods are two separate reads, each carrying only the ssid.
        NetworkManager.AddRequest("skin__getSkinModConfig", Table(), NetworkCallbacks.GetSkinModConfigCallback);
    }

    public static void GetAvailableSkinMods()
    {
        // Read-only list request; the purchase that follows names a single skin by id.
        NetworkManager.AddRequest("skin__getAvailableSkinMods", Table(), NetworkCallbacks.GetAvailableSkinModsCallback);
    }

    public static void BuySkinMod(int skinID)
    {
        // The skin id goes as a number; no cancel check is passed for the purchase.
        NetworkManager.AddRequest("skin__buySkinMod", Table("skinID", skinID), NetworkCallbacks.BuySkinModCallback);
    }

    public static void UpdateAnimalSkinData(int buildingID, string skinData)
    {
        // skinData is sent as one JSON string exactly as given; its inner layout is not parsed or
        // checked here.
        NetworkManager.AddRequest("skin__updateAnimalSkinData", Table("buildingID", buildingID, "skinData", skinData),
            NetworkCallbacks.UpdateAnimalSkinDataCallback, CancelCheck.Precise);
    }

    public static void UpdatePonySkinData(int ponyID, int skin)
    {
        // Ponies are named by ponyID and take a numeric skin, unlike the string skinData of the
        // animal and structure forms.
        NetworkManager.AddRequest("skin__updatePonySkinData", Table("ponyID", ponyID, "skin", skin),
            NetworkCallbacks.UpdatePonySkinDataCallback, CancelCheck.Precise);
    }

    public static void UpdateStructureSkinData(int buildingID, string skinData)
    {
        // Same shape as UpdateAnimalSkinData, with its own wire name and callback.
        NetworkManager.AddRequest("skin__updateStructureSkinData", Table("buildingID", buildingID, "skinData", skinData),
            NetworkCallbacks.UpdateStructureSkinDataCallback, CancelCheck.Precise);
    }

    #endregion

    #region Production

    public static void PlantField(int buildingID, int recipe, bool hasEnoughItems)
    {
        // hasEnoughItems is used twice: it is sent to the server in the table, and
        // AddProductionRequest uses it to decide whether the planting may join a batch. Example:
        // with GroupRequests on, PlantField(5, 2, false) is sent at once with PlantFieldCallback.
        AddProductionRequest("production__plantField", Table("buildingID", buildingID, "recipe", recipe, "hasEnoughItems", hasEnoughItems),
            NetworkCallbacks.PlantFieldCallback, hasEnoughItems);
    }

    public static void PlantFieldForPremium(int buildingID, int uniqueID)
    {
        // The premium form calls AddRequest directly, so it is never batched, and it names the
        // action by uniqueID.
        NetworkManager.AddRequest("production__plantFieldForPremium", Table("buildingID", buildingID, "uniqueID", uniqueID),
            NetworkCallbacks.PlantFieldForPremiumCallback);
    }

    public static void HarvestField(int buildingID, int production)
    {
        // Harvesting goes straight to AddRequest even while grouping is on; only plant, produce
        // and feed pass through AddProductionRequest.
        NetworkManager.AddRequest("production__harvestField", Table("buildingID", buildingID, "production", production),
            NetworkCallbacks.HarvestFieldCallback, CancelCheck.Precise);
    }

    public static void ProduceItem(int buildingID, int recipe, bool hasEnoughItems)
    {
        // Same batching rule as PlantField: collected only when GroupRequests is on and
        // hasEnoughItems is true.
        AddProductionRequest("production__produceItem", Table("buildingID", buildingID, "recipe", recipe, "hasEnoughItems", hasEnoughItems),
            NetworkCallbacks.ProduceItemCallback, hasEnoughItems);
    }

    public static void ProduceItemForPremium(int buildingID, int uniqueID)
    {
        // Premium production bypasses the batch and carries uniqueID in place of recipe.
        NetworkManager.AddRequest("production__produceItemForPremium", Table("buildingID", buildingID, "uniqueID", uniqueID),
            NetworkCallbacks.ProduceItemForPremiumCallback);
    }

    public static void CollectItem(int buildingID, int production)
    {
        // Collecting is never batched and passes CancelCheck.Precise, like the field harvest.
        NetworkManager.AddRequest("production__collectItem", Table("buildingID", buildingID, "production", production),
            NetworkCallbacks.CollectItemCallback, CancelCheck.Precise);
    }

    public static void FeedAnimal(int buildingID, int recipe, bool hasEnoughItems)
    {
        // Feeding follows the same batching rule as planting and producing, with hasEnoughItems
        // deciding alongside GroupRequests.
        AddProductionRequest("production__feedAnimal", Table("buildingID", buildingID, "recipe", recipe, "hasEnoughItems", hasEnoughItems),
            NetworkCallbacks.FeedAnimalCallback, hasEnoughItems);
    }

    public static void FeedAnimalForPremium(int buildingID, int uniqueID)
    {
        // Premium feeding bypasses the batch, like the other premium forms.
        NetworkManager.AddRequest("production__feedAnimalForPremium", Table("buildingID", buildingID, "uniqueID", uniqueID),
            NetworkCallbacks.FeedAnimalForPremiumCallback);
    }

    public static void CollectAnimal(int buildingID, int production)
    {
        // Collecting from an animal names the production slot, as harvesting and item collection
        // do.
        NetworkManager.AddRequest("production__collectAnimal", Table("buildingID", buildingID, "production", production),
            NetworkCallbacks.CollectAnimalCallback, CancelCheck.Precise);
    }

    public static void AbortProduction(int buildingID, int production)
    {
        // Aborting names both building and production; it is sent alone with CancelCheck.Precise.
        NetworkManager.AddRequest("production__abortProduction", Table("buildingID", buildingID, "production", production),
            NetworkCallbacks.AbortProductionCallback, CancelCheck.Precise);
    }

    public static void GetInstantFinishCostForField(int buildingID, int production)
    {
        // One of three instant-finish cost queries with identical keys, for fields, productions
        // and animals; none passes a cancel check.
        NetworkManager.AddRequest("production__getInstantFinishCostForField", Table("buildingID", buildingID, "production", production),
            NetworkCallbacks.GetInstantFinishCostForFieldCallback);
    }

    public static void GetInstantFinishCostForProduction(int buildingID, int production)
    {
        // Same keys as the field query, with its own wire name and callback.
        NetworkManager.AddRequest("production__getInstantFinishCostForProduction", Table("buildingID", buildingID, "production", production),
            NetworkCallbacks.GetInstantFinishCostForProductionCallback);
    }

    public static void GetInstantFinishCostForAnimalProduction(int buildingID, int production)
    {
        // The animal cost query, matching the two above in shape.
        NetworkManager.AddRequest("production__getInstantFinishCostForAnimalProduction", Table("buildingID", buildingID, "production", production),
            NetworkCallbacks.GetInstantFinishCostForAnimalProductionCallback);
    }

    public static void InstantFinishField(int buildingID, int production)
    {
        // The single field finish; InstantFinishAllFields below reports to this same callback.
        NetworkManager.AddRequest("production__instantFinishField", Table("buildingID", buildingID, "production", production),
            NetworkCallbacks.InstantFinishFieldCallback, CancelCheck.Precise);
    }

    public static void InstantFinishProduction(int buildingID, int production)
    {
        // The single production finish; InstantFinishAllProductions reuses its callback.
        NetworkManager.AddRequest("production__instantFinishProduction", Table("buildingID", buildingID, "production", production),
            NetworkCallbacks.InstantFinishProductionCallback, CancelCheck.Precise);
    }

    public static void InstantFinishAnimalProduction(int buildingID, int production)
    {
        // The single animal finish; InstantFinishAllAnimalProductions reuses its callback.
        NetworkManager.AddRequest("production__instantFinishAnimalProduction", Table("buildingID", buildingID, "production", production),
            NetworkCallbacks.InstantFinishAnimalProductionCallback, CancelCheck.Precise);
    }

    public static void InstantFinishAllFields(int buildingID, int production)
    {
        // The all-fields form reuses InstantFinishFieldCallback and still sends a buildingID and a
        // production, the same keys as the single form.
        NetworkManager.AddRequest("production__instantFinishAllFields", Table("buildingID", buildingID, "production", production),
            NetworkCallbacks.InstantFinishFieldCallback, CancelCheck.Precise);
    }

    public static void InstantFinishAllProductions(int buildingID, int production)
    {
        // Reuses InstantFinishProductionCallback, so that handler gets replies for one production
        // or all.
        NetworkManager.AddRequest("production__instantFinishAllProductions", Table("buildingID", buildingID, "production", production),
            NetworkCallbacks.InstantFinishProductionCallback, CancelCheck.Precise);
    }

    public static void InstantFinishAllAnimalProductions(int buildingID, int production)
    {
        // Reuses InstantFinishAnimalProductionCallback with the same two keys as the single form.
        NetworkManager.AddRequest("production__instantFinishAllAnimalProductions", Table("buildingID", buildingID, "production", production),
            NetworkCallbacks.InstantFinishAnimalProductionCallback, CancelCheck.Precise);
    }

    public static void GetItems()
    {
        // Fetches the item list with only the ssid.
        NetworkManager.AddRequest("production__getItems", Table(), NetworkCallbacks.GetItemsCallback);
    }

    public static void DonateItem(int itemID, int amount)
    {
        // Item and amount go as two numbers; the donation passes CancelCheck.Precise.
        NetworkManager.AddRequest("production__donateItem", Table("itemID", itemID, "amount", amount),
            NetworkCallbacks.DonateItemCallback, CancelCheck.Precise);
    }

    public static void GetSellAnimalInfo(int buildingID)
    {
        // Info query for the same building that SellAnimal takes.
        NetworkManager.AddRequest("production__getSellAnimalInfo", Table("buildingID", buildingID),
            NetworkCallbacks.GetSellAnimalInfoCallback);
    }

    public static void SellAnimal(int buildingID)
    {
        // Unlike SellPony, selling an animal passes no cancel check.
        NetworkManager.AddRequest("production__sellAnimal", Table("buildingID", buildingID),
            NetworkCallbacks.SellAnimalCallback);
    }

    /// <summary>
    /// Set by GameManager from the login reply. While it is on, plantings, productions and
    /// feedings whose items are in stock are collected and sent together.
    /// </summary>
    public static bool GroupRequests { get; set; }

    /// <summary>
    /// True from the first collected action until the reply to its batch has been handled or
    /// dropped (an error reply).
    /// </summary>
    public static bool RequestBatchInProgress => batch.Count > 0 || NetworkManager.IsQueued(BatchFunction);

    /// <summary>
    /// The same name is used to send a batch and, in RequestBatchInProgress, to ask NetworkManager
    /// whether a batch request is queued.
    /// </summary>
    private const string BatchFunction = "production__sendBatchedRequests";

    /// <summary>
    /// Seconds after its first action that a batch is sent by itself.
    /// </summary>
    private const float BatchDelay = 3f;

    /// <summary>
    /// The list being filled. It is replaced rather than cleared when a batch goes out: the sent
    /// request keeps the old list as its "requests" value, and each waiting SendBatchLater compares
    /// the list it holds with this field.
    /// </summary>
    private static List<JsonParser.JsonTable> batch = new List<JsonParser.JsonTable>();

    /// <summary>
    /// Sends the collected actions as one request. Does nothing when none are collected.
    /// </summary>
    public static void SendBatchedRequests()
    {
        // With nothing collected no request is made, so SendBatchLater and outside callers can
        // call this at any time without sending an empty batch.
        if (batch.Count == 0)
        {
            return;
        }
        // The list itself becomes the "requests" value. Each entry is {request: wire name, data:
        // the action's table}, and every data table carries its own ssid from Table next to the
        // outer one.
        JsonParser.JsonTable parameters = Table("requests", batch);
        // A new list rather than Clear(): clearing would empty the very list that parameters now
        // refers to. The new reference also makes every pending SendBatchLater that holds the old
        // list find a mismatch and skip.
        batch = new List<JsonParser.JsonTable>();
        // The whole batch is answered by SendBatchedRequestsCallback; the per-action callbacks
        // passed to AddProductionRequest are not kept for collected actions.
        NetworkManager.AddRequest(BatchFunction, parameters, NetworkCallbacks.SendBatchedRequestsCallback, CancelCheck.Nothing);
    }

    /// <summary>
    /// Collects the action while GroupRequests is on and its items are in stock, otherwise sends
    /// it. Each call is its own order, so equal ones are all kept.
    /// </summary>
    private static void AddProductionRequest(string function, JsonParser.JsonTable parameters,
        NetworkManager.CallbackAction callback, bool hasEnoughItems)
    {
        // Both conditions are needed. Example: with GroupRequests on, ProduceItem(12, 3, true) is
        // collected, while ProduceItem(12, 3, false) goes out at once. With GroupRequests off,
        // every action goes out at once whatever hasEnoughItems says.
        if (GroupRequests && hasEnoughItems)
        {
            // Entries are only appended, never merged, so two identical actions give two entries
            // and the server receives both.
            batch.Add(new JsonParser.JsonTable { { "request", function }, { "data", parameters } });
            // A coroutine is started for every collected action, all on NetworkManager.Instance
            // and all holding the same list. Example: actions at 0 s and 1 s both hold list L1. At
            // 3 s the first finds L1 still current and sends it, making batch L2. At 4 s the
            // second finds L1 != L2 and does nothing. So a batch leaves three seconds after its
            // first action.
            NetworkManager.Instance.StartCoroutine(SendBatchLater(batch));
        }
        else
        {
            // Sent alone with the action's own callback and CancelCheck.Nothing, the same check
            // the batch request uses.
            NetworkManager.AddRequest(function, parameters, callback, CancelCheck.Nothing);
        }
    }

    /// <summary>
    /// The parameter is the list that was current when its action was added; the reference
    /// comparison after the wait is what ties the coroutine to that batch.
    /// </summary>
    private static IEnumerator SendBatchLater(List<JsonParser.JsonTable> collected)
    {
        // WaitForSeconds counts scaled game time, so a changed Time.timeScale stretches or
        // shortens BatchDelay, and a time scale of zero keeps the wait from ending.
        yield return new WaitForSeconds(BatchDelay);
        // Skipped when this batch has already gone out.
        if (collected == batch)
        {
            // Sends everything collected so far, including actions added after this coroutine
            // started.
            SendBatchedRequests();
        }
    }

    #endregion

    #region Shop

    public static void GetShopInventory()
    {
        // Reads the whole shop inventory with only the ssid.
        NetworkManager.AddRequest("shop__getShopInventory", Table(), NetworkCallbacks.GetShopInventoryCallback);
    }

    public static void GetShopBuildingInfo(string shopEntry)
    {
        // Shop entries are string keys, not numbers; info and purchase take the same key, so one
        // value serves both calls.
        NetworkManager.AddRequest("shop__getShopBuildingInfo", Table("shopEntry", shopEntry),
            NetworkCallbacks.GetShopBuildingInfoCallback);
    }

    public static void BuyBuilding(string shopEntry)
    {
        // The purchase passes no cancel check, unlike most building actions on the farm.
        NetworkManager.AddRequest("shop__buyBuilding", Table("shopEntry", shopEntry),
            NetworkCallbacks.BuyBuildingCallback);
    }

    public static void GetSpecialOffers()
    {
        // Lists offers with only the ssid; BuySpecialOffer then names one by its numeric id.
        NetworkManager.AddRequest("shop__getSpecialOffers", Table(), NetworkCallbacks.GetSpecialOffersCallback);
    }

    public static void BuySpecialOffer(int offerID)
    {
        // The offer id goes as a number, with no cancel check.
        NetworkManager.AddRequest("shop__buySpecialOffer", Table("offerID", offerID),
            NetworkCallbacks.BuySpecialOfferCallback);
    }

    public static void SelectPaymentItem(int selectableID)
    {
        // Item selection sends only the selectable id; the bonus form below also names a building.
        NetworkManager.AddRequest("shop__selectPaymentItem", Table("selectableID", selectableID),
            NetworkCallbacks.SelectPaymentItemCallback);
    }

    public static void SelectPaymentBonus(int selectableID, int buildingID)
    {
        // The bonus choice carries a buildingID next to the selectable id.
        NetworkManager.AddRequest("shop__selectPaymentBonus", Table("selectableID", selectableID, "buildingID", buildingID),
            NetworkCallbacks.SelectPaymentBonusCallback);
    }

    /// <summary>
    /// A purchase the store was paid for: the server checks its receipt and credits the diamonds.
    /// </summary>
    public static void HandlePayment(string packageID, string receipt)
    {
        // Package id and receipt are sent as strings exactly as given, and the request passes
        // CancelCheck.Precise.
        NetworkManager.AddRequest("shop__handlePayment", Table("packageID", packageID, "receipt", receipt),
            NetworkCallbacks.HandlePaymentCallback, CancelCheck.Precise);
    }

    public static void BuyMoneyPackage(int packageID)
    {
        // The package id is an int here but a string in HandlePayment. The reply goes to
        // ConvertPremiumToMoneyCallback, whose name does not match this request's.
        NetworkManager.AddRequest("shop__buyMoneyPackage", Table("packageID", packageID),
            NetworkCallbacks.ConvertPremiumToMoneyCallback);
    }

    public static void GetGifts()
    {
        // Gift list with only the ssid; OpenGift names a single gift by id.
        NetworkManager.AddRequest("shop__getGifts", Table(), NetworkCallbacks.GetGiftsCallback);
    }

    public static void OpenGift(int giftID)
    {
        // Opening a gift passes CancelCheck.Precise, unlike the listing.
        NetworkManager.AddRequest("shop__openGift", Table("giftID", giftID),
            NetworkCallbacks.OpenGiftCallback, CancelCheck.Precise);
    }

    #endregion

    #region Trading

    public static void GetTrucks()
    {
        // Truck list with only the ssid.
        NetworkManager.AddRequest("trading__getTrucks", Table(), NetworkCallbacks.GetTrucksCallback);
    }

    public static void RentTruck(int rentalID)
    {
        // The rental is picked by rentalID, with no cancel check.
        NetworkManager.AddRequest("trading__rentTruck", Table("rentalID", rentalID),
            NetworkCallbacks.RentTruckCallback);
    }

    public static void SkipTruckTravelTime(int truckID)
    {
        // Skipping travel names the truck by truckID and passes CancelCheck.Precise.
        NetworkManager.AddRequest("trading__skipTruckTravelTime", Table("truckID", truckID),
            NetworkCallbacks.SkipTruckTravelTimeCallback, CancelCheck.Precise);
    }

    public static void GetTruckMoney()
    {
        // Takes no truck id: the money is asked for with only the ssid.
        NetworkManager.AddRequest("trading__getTruckMoney", Table(), NetworkCallbacks.GetTruckMoneyCallback);
    }

    public static void GetCustomers()
    {
        // Customer list; serve, dismiss and cooldown skip then name a customer by questID.
        NetworkManager.AddRequest("trading__getCustomers", Table(), NetworkCallbacks.GetCustomersCallback);
    }

    public static void ServeCustomer(int questID)
    {
        // Serving, dismissing and skipping a cooldown all name the customer by questID and pass
        // CancelCheck.Precise.
        NetworkManager.AddRequest("trading__serveCustomer", Table("questID", questID),
            NetworkCallbacks.ServeCustomerCallback, CancelCheck.Precise);
    }

    public static void DismissCustomer(int questID)
    {
        // Same key and cancel check as serving, with its own callback.
        NetworkManager.AddRequest("trading__dismissCustomer", Table("questID", questID),
            NetworkCallbacks.DismissCustomerCallback, CancelCheck.Precise);
    }

    public static void SkipCustomerCooldown(int questID)
    {
        // Third of the questID requests, again with CancelCheck.Precise.
        NetworkManager.AddRequest("trading__skipCustomerCooldown", Table("questID", questID),
            NetworkCallbacks.SkipCustomerCooldownCallback, CancelCheck.Precise);
    }

    public static void BuyCustomerSlot()
    {
        // Buys a slot with only the ssid; no slot number is chosen here.
        NetworkManager.AddRequest("trading__buyCustomerSlot", Table(), NetworkCallbacks.BuyCustomerSlotCallback);
    }

    public static void GetWholesaleCustomer()
    {
        // The wholesale customer and the periodic customer below use parallel request sets with
        // separate callbacks.
        NetworkManager.AddRequest("trading__getWholesaleCustomer", Table(),
            NetworkCallbacks.GetWholesaleCustomerCallback);
    }

    public static void ServeWholesaleCustomer(int experience)
    {
        // The experience value comes from the caller and is sent unchanged; the periodic customer
        // uses the same key.
        NetworkManager.AddRequest("trading__serveWholesaleCustomer", Table("experience", experience),
            NetworkCallbacks.ServeWholesaleCustomerCallback);
    }

    public static void DismissWholesaleCustomer()
    {
        // Dismissing sends only the ssid; there is a single wholesale customer and no id goes with
        // it.
        NetworkManager.AddRequest("trading__dismissWholesaleCustomer", Table(),
            NetworkCallbacks.DismissWholesaleCustomerCallback);
    }

    public static void GetSkipWholesaleCustomerCooldownPrice()
    {
        // Price query for the cooldown skip that follows; both carry only the ssid.
        NetworkManager.AddRequest("trading__getSkipWholesaleCustomerCooldownPrice", Table(),
            NetworkCallbacks.GetSkipWholesaleCustomerCooldownPriceCallback);
    }

    public static void SkipWholesaleCustomerCooldown()
    {
        // The skip itself, with no cancel check, unlike the questID customer skip.
        NetworkManager.AddRequest("trading__skipWholesaleCustomerCooldown", Table(),
            NetworkCallbacks.SkipWholesaleCustomerCooldownCallback);
    }

    public static void GetPeriodicCustomer()
    {
        // Periodic customer counterpart of GetWholesaleCustomer.
        NetworkManager.AddRequest("trading__getPeriodicCustomer", Table(),
            NetworkCallbacks.GetPeriodicCustomerCallback);
    }

    public static void ServePeriodicCustomer(int experience)
    {
        // Same "experience" key as the wholesale serve.
        NetworkManager.AddRequest("trading__servePeriodicCustomer", Table("experience", experience),
            NetworkCallbacks.ServePeriodicCustomerCallback);
    }

    public static void DismissPeriodicCustomer()
    {
        // Only the ssid; like the wholesale dismiss, no id is sent.
        NetworkManager.AddRequest("trading__dismissPeriodicCustomer", Table(),
            NetworkCallbacks.DismissPeriodicCustomerCallback);
    }

    public static void GetSkipPeriodicCustomerCooldownPrice()
    {
        // Price query matching GetSkipWholesaleCustomerCooldownPrice.
        NetworkManager.AddRequest("trading__getSkipPeriodicCustomerCooldownPrice", Table(),
            NetworkCallbacks.GetSkipPeriodicCustomerCooldownPriceCallback);
    }

    public static void SkipPeriodicCustomerCooldown()
    {
        // The periodic skip, again with no cancel check.
        NetworkManager.AddRequest("trading__skipPeriodicCustomerCooldown", Table(),
            NetworkCallbacks.SkipPeriodicCustomerCooldownCallback);
    }

    #endregion

    #region Marketplace

    public static void GetMarketplaceOverview(int buildingID)
    {
        // The overview of one marketplace building, named by buildingID.
        NetworkManager.AddRequest("market__getMarketplaceOverview", Table("buildingID", buildingID),
            NetworkCallbacks.GetMarketplaceOverviewCallback);
    }

    public static void GetFriendFarmMarketplaceInfos(int buildingID)
    {
        // A friend's marketplace is asked for by building id alone; the buying request below adds
        // the details of a single offer.
        NetworkManager.AddRequest("market__getFriendFarmMarketplaceInfos", Table("buildingID", buildingID),
            NetworkCallbacks.GetFriendFarmMarketplaceInfosCallback);
    }

    public static void BuyFriendFarmMarketplaceOffer(int buildingID, int slotID, int itemID, int amount, int price)
    {
        // The buyer sends slot, item, amount and price together, all as JSON numbers, rather than
        // the slot alone.
        NetworkManager.AddRequest("market__buyFriendFarmMarketplaceOffer", Table("buildingID", buildingID, "slotID", slotID, "itemID", itemID, "amount", amount, "price", price),
            NetworkCallbacks.BuyFriendFarmMarketplaceOfferCallback, CancelCheck.Precise);
    }

    public static void BuyMarketplaceSlot(int buildingID)
    {
        // Both slot purchases, normal and wish, report to BuyMarketplaceSlotCallback.
        NetworkManager.AddRequest("market__buyMarketplaceSlot", Table("buildingID", buildingID),
            NetworkCallbacks.BuyMarketplaceSlotCallback);
    }

    public static void BuyMarketplaceWishSlot(int buildingID)
    {
        // The wish slot shares the normal slot's callback; only the wire name differs.
        NetworkManager.AddRequest("market__buyMarketplaceWishSlot", Table("buildingID", buildingID),
            NetworkCallbacks.BuyMarketplaceSlotCallback);
    }

    public static void UpgradeMarketplaceSlot(int buildingID, int slotID)
    {
        // Upgrading names building and slot; its coin form below reports to the same callback.
        NetworkManager.AddRequest("market__upgradeMarketplaceSlot", Table("buildingID", buildingID, "slotID", slotID),
            NetworkCallbacks.UpgradeMarketplaceSlotCallback);
    }

    public static void UpgradeMarketplaceSlotForCoins(int uniqueID, int additionalID)
    {
        // The coin form uses uniqueID and additionalID in place of buildingID and slotID.
        NetworkManager.AddRequest("market__upgradeMarketplaceSlotForCoins", Table("uniqueID", uniqueID, "additionalID", additionalID),
            NetworkCallbacks.UpgradeMarketplaceSlotCallback);
    }

    public static void InsertMarketplaceItem(int buildingID, int itemID, int amount, int price, int slotID)
    {
        // Item and wish item share InsertMarketplaceItemCallback and the same five keys; only the
        // wire name differs.
        NetworkManager.AddRequest("market__insertMarketplaceItem", Table("buildingID", buildingID, "itemID", itemID, "amount", amount, "price", price, "slotID", slotID),
            NetworkCallbacks.InsertMarketplaceItemCallback, CancelCheck.Precise);
    }

    public static void InsertMarketplaceWishItem(int buildingID, int itemID, int amount, int price, int slotID)
    {
        // Same keys as InsertMarketplaceItem, so price here carries the same meaning for a wish as
        // for an offer.
        NetworkManager.AddRequest("market__insertMarketplaceWishItem", Table("buildingID", buildingID, "itemID", itemID, "amount", amount, "price", price, "slotID", slotID),
            NetworkCallbacks.InsertMarketplaceItemCallback, CancelCheck.Precise);
    }

    public static void RemoveMarketplaceItem(int buildingID, int slotID)
    {
        // Unlike the insert pair, removing uses a separate callback for wish items.
        NetworkManager.AddRequest("market__removeMarketplaceItem", Table("buildingID", buildingID, "slotID", slotID),
            NetworkCallbacks.RemoveMarketplaceItemCallback, CancelCheck.Precise);
    }

    public static void RemoveMarketplaceWishItem(int buildingID, int slotID)
    {
        // Wish removal has its own callback with the same building and slot keys.
        NetworkManager.AddRequest("market__removeMarketplaceWishItem", Table("buildingID", buildingID, "slotID", slotID),
            NetworkCallbacks.RemoveMarketplaceWishItemCallback, CancelCheck.Precise);
    }

    public static void ReceiveMarketplaceMoney(int buildingID)
    {
        // Collects the marketplace money by building id only, with CancelCheck.Precise.
        NetworkManager.AddRequest("market__receiveMarketplaceMoney", Table("buildingID", buildingID),
            NetworkCallbacks.ReceiveMarketplaceMoneyCallback, CancelCheck.Precise);
    }

    public static void ReceiveMarketplaceWishItem(int buildingID, int slotID)
    {
        // Receiving a wished item names building and slot.
        NetworkManager.AddRequest("market__receiveMarketplaceWishItem", Table("buildingID", buildingID, "slotID", slotID),
            NetworkCallbacks.ReceiveMarketplaceWishItemCallback, CancelCheck.Precise);
    }

    public static void SetMarketplaceMessage(int buildingID, string message)
    {
        // The message is sent as a string with no check here; no cancel check is passed.
        NetworkManager.AddRequest("market__setMarketplaceMessage", Table("buildingID", buildingID, "message", message),
            NetworkCallbacks.SetMarketplaceMessageCallback);
    }

    public static void MarketplaceGetFriendWishes()
    {
        // Reads friends' wishes with only the ssid; DeliverMarketplaceWishItem then answers one.
        NetworkManager.AddRequest("market__marketplaceGetFriendWishes", Table(),
            NetworkCallbacks.MarketplaceGetFriendWishesCallback);
    }

    public static void DeliverMarketplaceWishItem(int wishID, int slotID, int itemID, int amount, int itemPrice, int friendID)
    {
        // Six numbers; this request uses "itemPrice" where the other marketplace requests use
        // "price".
        NetworkManager.AddRequest("market__deliverMarketplaceWishItem", Table("wishID", wishID, "slotID", slotID, "itemID", itemID, "amount", amount, "itemPrice", itemPrice, "friendID", friendID),
            NetworkCallbacks.DeliverMarketplaceWishItemCallback, CancelCheck.Precise);
    }

    #endregion

    #region Pony farm

    public static void GetPonyFarmOverview()
    {
        // Pony farm overview with only the ssid.
        NetworkManager.AddRequest("pony__getPonyFarmOverview", Table(), NetworkCallbacks.GetPonyFarmOverviewCallback);
    }

    public static void GetPonyCustomers()
    {
        // Pony customer list, separate from the trading customers.
        NetworkManager.AddRequest("pony__getPonyCustomers", Table(), NetworkCallbacks.GetPonyCustomersCallback);
    }

    public static void GetPonySlotUpgradeCost()
    {
        // The reply goes to GetPonyBoardConfigCallback, whose name differs from this request's.
        NetworkManager.AddRequest("pony__getPonySlotUpgradeCost", Table(), NetworkCallbacks.GetPonyBoardConfigCallback);
    }

    public static void AddPonyBoardSlot()
    {
        // Adds a board slot with only the ssid and no cancel check.
        NetworkManager.AddRequest("pony__addPonyBoardSlot", Table(), NetworkCallbacks.AddPonyBoardSlotCallback);
    }

    public static void CollectPonyCash()
    {
        // Collects pony cash with only the ssid.
        NetworkManager.AddRequest("pony__collectPonyCash", Table(), NetworkCallbacks.CollectPonyCashCallback);
    }

    public static void FeedPony(int buildingID, int slotID, int recipe)
    {
        // Feeding names building, slot and recipe, and passes CancelCheck.Precise.
        NetworkManager.AddRequest("pony__feedPony", Table("buildingID", buildingID, "slotID", slotID, "recipe", recipe),
            NetworkCallbacks.FeedPonyCallback, CancelCheck.Precise);
    }

    public static void FeedPonyForPremium(int uniqueID, int slotID, int additionalID)
    {
        // The premium feed uses uniqueID and additionalID in place of buildingID and recipe, and
        // passes no cancel check.
        NetworkManager.AddRequest("pony__feedPonyForPremium", Table("uniqueID", uniqueID, "slotID", slotID, "additionalID", additionalID),
            NetworkCallbacks.FeedPonyForPremiumCallback);
    }

    public static void PonyAccelerateFeeding(int buildingID, int slotID)
    {
        // Speeding up a feeding passes CancelCheck.Precise; its money query is further below.
        NetworkManager.AddRequest("pony__ponyAccelerateFeeding", Table("buildingID", buildingID, "slotID", slotID),
            NetworkCallbacks.PonyAccelerateFeedingCallback, CancelCheck.Precise);
    }

    public static void StopPonyFeeding(int buildingID, int slotID)
    {
        // Stopping names the same building and slot pair as feeding.
        NetworkManager.AddRequest("pony__stopPonyFeeding", Table("buildingID", buildingID, "slotID", slotID),
            NetworkCallbacks.StopPonyFeedingCallback, CancelCheck.Precise);
    }

    public static void GetPonyAccelerateFeedingMoney(int buildingID, int slotID)
    {
        // Money query for the same building and slot that PonyAccelerateFeeding takes.
        NetworkManager.AddRequest("pony__getPonyAccelerateFeedingMoney", Table("buildingID", buildingID, "slotID", slotID),
            NetworkCallbacks.GetPonyAccelerateFeedingMoneyCallback);
    }

    public static void GetPonySaleMoney(int buildingID, int slotID)
    {
        // Sale price query for the same pair that SellPony takes.
        NetworkManager.AddRequest("pony__getPonySaleMoney", Table("buildingID", buildingID, "slotID", slotID),
            NetworkCallbacks.GetPonySaleMoneyCallback);
    }

    public static void SellPony(int buildingID, int slotID)
    {
        // Selling a pony passes CancelCheck.Precise, unlike selling an animal.
        NetworkManager.AddRequest("pony__sellPony", Table("buildingID", buildingID, "slotID", slotID),
            NetworkCallbacks.SellPonyCallback, CancelCheck.Precise);
    }

    public static void StartPonyRide(int ponyID, int slot)
    {
        // The ride uses the key "slot", where feeding and selling use "slotID"; keys must match
        // exactly.
        NetworkManager.AddRequest("pony__startPonyRide", Table("ponyID", ponyID, "slot", slot),
            NetworkCallbacks.StartPonyRideCallback, CancelCheck.Precise);
    }

    public static void SkipPonyTravelCost(int slot)
    {
        // SkipPonyTravelCost passes no cancel check, while SkipPonyTravelTime below passes
        // CancelCheck.Precise.
        NetworkManager.AddRequest("pony__skipPonyTravelCost", Table("slot", slot),
            NetworkCallbacks.SkipPonyTravelCostCallback);
    }

    public static void SkipPonyTravelTime(int slot)
    {
        // Same "slot" key as the ride start.
        NetworkManager.AddRequest("pony__skipPonyTravelTime", Table("slot", slot),
            NetworkCallbacks.SkipPonyTravelTimeCallback, CancelCheck.Precise);
    }

    public static void DismissPonyCustomer(int customerID)
    {
        // The customer is named by customerID, with CancelCheck.Precise.
        NetworkManager.AddRequest("pony__dismissPonyCustomer", Table("customerID", customerID),
            NetworkCallbacks.DismissPonyCustomerCallback, CancelCheck.Precise);
    }

    public static void GetPonySkipCooldownCost(int slotID)
    {
        // Cooldown cost and skip both use "slotID".
        NetworkManager.AddRequest("pony__getPonySkipCooldownCost", Table("slotID", slotID),
            NetworkCallbacks.GetPonySkipCooldownCostCallback);
    }

    public static void PonySkipCooldown(int slotID)
    {
        // The skip itself passes CancelCheck.Precise, unlike the cost query.
        NetworkManager.AddRequest("pony__ponySkipCooldown", Table("slotID", slotID),
            NetworkCallbacks.PonySkipCooldownCallback, CancelCheck.Precise);
    }

    public static void GetPonyRideRanking(int year, int week)
    {
        // The ranking is asked for by year and week numbers and passes CancelCheck.Precise even
        // though it only reads.
        NetworkManager.AddRequest("pony__getPonyRideRanking", Table("year", year, "week", week),
            NetworkCallbacks.GetPonyRideRankingCallback, CancelCheck.Precise);
    }

    #endregion

    #region Tavern

    public static void GetTavernOverview(int buildingID)
    {
        // Tavern overview for one building.
        NetworkManager.AddRequest("tavern__getTavernOverview", Table("buildingID", buildingID),
            NetworkCallbacks.GetTavernOverviewCallback);
    }

    public static void UpgradeTavern(int buildingID)
    {
        // Upgrading the tavern passes no cancel check.
        NetworkManager.AddRequest("tavern__upgradeTavern", Table("buildingID", buildingID),
            NetworkCallbacks.UpgradeTavernCallback);
    }

    public static void StartTavernProduction(int buildingID, int customerID)
    {
        // Production start and its coin form share StartTavernProductionCallback.
        NetworkManager.AddRequest("tavern__startTavernProduction", Table("buildingID", buildingID, "customerID", customerID),
            NetworkCallbacks.StartTavernProductionCallback, CancelCheck.Precise);
    }

    public static void StartTavernProductionForCoins(int uniqueID, int additionalID)
    {
        // The coin form uses uniqueID and additionalID in place of buildingID and customerID.
        NetworkManager.AddRequest("tavern__startTavernProductionForCoins", Table("uniqueID", uniqueID, "additionalID", additionalID),
            NetworkCallbacks.StartTavernProductionCallback);
    }

    public static void GetFinishTavernProductionCost(int buildingID, int productionID)
    {
        // Cost query for the single finish below; both name a building and a production.
        NetworkManager.AddRequest("tavern__getFinishTavernProductionCost", Table("buildingID", buildingID, "productionID", productionID),
            NetworkCallbacks.GetFinishTavernProductionCostCallback);
    }

    public static void FinishTavernProduction(int buildingID, int productionID)
    {
        // The single finish passes CancelCheck.Precise; the finish-all below reuses its callback
        // without one.
        NetworkManager.AddRequest("tavern__finishTavernProduction", Table("buildingID", buildingID, "productionID", productionID),
            NetworkCallbacks.FinishTavernProductionCallback, CancelCheck.Precise);
    }

    public static void FinishAllTavernProductions(int buildingID)
    {
        // Reuses FinishTavernProductionCallback with only the building id and no cancel check.
        NetworkManager.AddRequest("tavern__finishAllTavernProductions", Table("buildingID", buildingID),
            NetworkCallbacks.FinishTavernProductionCallback);
    }

    /// <summary>
    /// Without a production all customers are cashed.
    /// </summary>
    public static void CashTavernCustomers(int buildingID, int? productionID = null)
    {
        // productionID is always added, so the default sends "productionID": null rather than
        // leaving the key out.
        NetworkManager.AddRequest("tavern__cashTavernCustomers", Table("buildingID", buildingID, "productionID", productionID),
            NetworkCallbacks.CashTavernCustomersCallback, CancelCheck.Precise);
    }

    public static void DismissTavernCustomer(int buildingID, int customerID)
    {
        // The customer is named by building and customerID.
        NetworkManager.AddRequest("tavern__dismissTavernCustomer", Table("buildingID", buildingID, "customerID", customerID),
            NetworkCallbacks.DismissTavernCustomerCallback, CancelCheck.Precise);
    }

    public static void GetSkipTavernCustomerWaitTimeCost(int buildingID, int customerID)
    {
        // Cost query for the wait-time skip, with the same two keys.
        NetworkManager.AddRequest("tavern__getSkipTavernCustomerWaitTimeCost", Table("buildingID", buildingID, "customerID", customerID),
            NetworkCallbacks.GetSkipTavernCustomerWaitTimeCostCallback);
    }

    public static void SkipTavernCustomerWaitTime(int buildingID, int customerID)
    {
        // The skip passes CancelCheck.Precise, unlike its cost query.
        NetworkManager.AddRequest("tavern__skipTavernCustomerWaitTime", Table("buildingID", buildingID, "customerID", customerID),
            NetworkCallbacks.SkipTavernCustomerWaitTimeCallback, CancelCheck.Precise);
    }

    #endregion

    #region Events and calendars

    public static void GetEvents()
    {
        // Event list with only the ssid.
        NetworkManager.AddRequest("event__getEvents", Table(), NetworkCallbacks.GetEventsCallback);
    }

    public static void GetEventRewards(int eventID)
    {
        // Rewards for one event by id, with CancelCheck.Precise.
        NetworkManager.AddRequest("event__getEventRewards", Table("eventID", eventID),
            NetworkCallbacks.GetEventRewardsCallback, CancelCheck.Precise);
    }

    public static void IncreaseCollectEvent(int eventID, int amount)
    {
        // Adds an amount to a collect event; both values go as numbers.
        NetworkManager.AddRequest("event__increaseCollectEvent", Table("eventID", eventID, "amount", amount),
            NetworkCallbacks.IncreaseCollectEventCallback, CancelCheck.Precise);
    }

    public static void AcceptEventCashbackRewards(int eventID)
    {
        // The reply goes to GetCashbackEventRewardsCallback, whose name differs from this
        // request's.
        NetworkManager.AddRequest("event__acceptEventCashbackRewards", Table("eventID", eventID),
            NetworkCallbacks.GetCashbackEventRewardsCallback, CancelCheck.Precise);
    }

    public static void AcceptEventFriendRewards(int eventID)
    {
        // Friend rewards of an event, by event id.
        NetworkManager.AddRequest("event__acceptEventFriendRewards", Table("eventID", eventID),
            NetworkCallbacks.AcceptEventFriendRewardsCallback, CancelCheck.Precise);
    }

    public static void TurnEventFriendRewardCard(int eventID, bool withDiamonds)
    {
        // withDiamonds is sent as a bool; no cancel check is passed.
        NetworkManager.AddRequest("event__turnEventFriendRewardCard", Table("eventID", eventID, "withDiamonds", withDiamonds),
            NetworkCallbacks.TurnEventFriendRewardCardCallback);
    }

    public static void ClickEventBuilding(int friendID, int buildingID)
    {
        // Names both the friend and the building on that friend's farm.
        NetworkManager.AddRequest("event__clickEventBuilding", Table("friendID", friendID, "buildingID", buildingID),
            NetworkCallbacks.ClickEventBuildingCallback, CancelCheck.Precise);
    }

    public static void GetCalendarOverview(int calendarID)
    {
        // Calendar overview by calendar id.
        NetworkManager.AddRequest("event__getCalendarOverview", Table("calendarID", calendarID),
            NetworkCallbacks.GetCalendarOverviewCallback);
    }

    public static void GetTodaysCalendarGift(int calendarID)
    {
        // Today's gift and an older one bought by doorID share GetCalendarGiftCallback.
        NetworkManager.AddRequest("event__getTodaysCalendarGift", Table("calendarID", calendarID),
            NetworkCallbacks.GetCalendarGiftCallback);
    }

    public static void BuyOldCalendarGift(int calendarID, int doorID)
    {
        // Buying an older door adds doorID and passes CancelCheck.Precise, unlike today's gift.
        NetworkManager.AddRequest("event__buyOldCalendarGift", Table("calendarID", calendarID, "doorID", doorID),
            NetworkCallbacks.GetCalendarGiftCallback, CancelCheck.Precise);
    }

    #endregion

    #region Friends and visits

    public static void VisitFriend(int friendID)
    {
        // The friend is named by id; no cancel check is passed.
        NetworkManager.AddRequest("friend__visitFriend", Table("friendID", friendID),
            NetworkCallbacks.VisitFriendCallback);
    }

    public static void GetRelationList()
    {
        // This list and the silent one below differ only in wire name and callback.
        NetworkManager.AddRequest("friend__getRelationList", Table(), NetworkCallbacks.GetRelationListCallback);
    }

    public static void GetRelationListSilent()
    {
        // Silent counterpart of GetRelationList with its own handler.
        NetworkManager.AddRequest("friend__getRelationListSilent", Table(),
            NetworkCallbacks.GetRelationListSilentCallback);
    }

    public static void RequestFriend(string playerName)
    {
        // A request is made by player name as a string, not by id.
        NetworkManager.AddRequest("friend__requestFriend", Table("playerName", playerName),
            NetworkCallbacks.RequestFriendCallback, CancelCheck.Precise);
    }

    public static void AcceptFriendRequest(int playerID)
    {
        // Accepting and declining name the player by id and pass CancelCheck.Precise.
        NetworkManager.AddRequest("friend__acceptFriendRequest", Table("playerID", playerID),
            NetworkCallbacks.AcceptFriendRequestCallback, CancelCheck.Precise);
    }

    public static void DeclineFriendRequest(int playerID)
    {
        // Same key and check as accepting.
        NetworkManager.AddRequest("friend__declineFriendRequest", Table("playerID", playerID),
            NetworkCallbacks.DeclineFriendRequestCallback, CancelCheck.Precise);
    }

    public static void CancelFriendRequest(int playerID, bool blockRequests, bool blockMessages)
    {
        // Both block flags are always sent, true or false.
        NetworkManager.AddRequest("friend__cancelFriendRequest", Table("playerID", playerID, "blockRequests", blockRequests, "blockMessages", blockMessages),
            NetworkCallbacks.CancelFriendRequestCallback, CancelCheck.Precise);
    }

    public static void CancelFriendship(int playerID, bool blockRequests, bool blockMessages)
    {
        // Same three keys as CancelFriendRequest.
        NetworkManager.AddRequest("friend__cancelFriendship", Table("playerID", playerID, "blockRequests", blockRequests, "blockMessages", blockMessages),
            NetworkCallbacks.CancelFriendshipCallback, CancelCheck.Precise);
    }

    public static void BlockPlayer(string playerName, bool blockRequests, bool blockMessages)
    {
        // Blocking names the player by name; unblocking below names by id.
        NetworkManager.AddRequest("friend__blockPlayer", Table("playerName", playerName, "blockRequests", blockRequests, "blockMessages", blockMessages),
            NetworkCallbacks.BlockPlayerCallback, CancelCheck.Precise);
    }

    public static void UnblockPlayer(int playerID, bool unblockRequests, bool unblockMessages)
    {
        // The keys here are unblockRequests and unblockMessages, not the blockRequests and
        // blockMessages used above.
        NetworkManager.AddRequest("friend__unblockPlayer", Table("playerID", playerID, "unblockRequests", unblockRequests, "unblockMessages", unblockMessages),
            NetworkCallbacks.UnblockPlayerCallback, CancelCheck.Precise);
    }

    public static void AddFriendSlot()
    {
        // Adds a friend slot with only the ssid.
        NetworkManager.AddRequest("friend__addFriendSlot", Table(), NetworkCallbacks.AddFriendSlotCallback);
    }

    public static void GetFriendVisitLog(int playerID)
    {
        // The visit log of one player, by id.
        NetworkManager.AddRequest("friend__getFriendVisitLog", Table("playerID", playerID),
            NetworkCallbacks.GetFriendVisitLogCallback);
    }

    public static void InstantFinishAllVisits()
    {
        // Finishes all visits with only the ssid, naming none.
        NetworkManager.AddRequest("friend__instantFinishAllVisits", Table(),
            NetworkCallbacks.InstantFinishAllVisitsCallback);
    }

    public static void ClickVisitedFriendPin(int friendID)
    {
        // A friend's pin, by friend id.
        NetworkManager.AddRequest("friend__clickVisitedFriendPin", Table("friendID", friendID),
            NetworkCallbacks.ClickVisitedFriendPinCallback);
    }

    public static void GetPossibleFriendPresents()
    {
        // Present list with only the ssid.
        NetworkManager.AddRequest("friend__getPossibleFriendPresents", Table(),
            NetworkCallbacks.GetPossibleFriendPresentsCallback);
    }

    public static void GiveFriendPresent(int buildingID, int presentID)
    {
        // A present is given to a building by presentID; no friend id is sent.
        NetworkManager.AddRequest("friend__giveFriendPresent", Table("buildingID", buildingID, "presentID", presentID),
            NetworkCallbacks.GiveFriendPresentCallback);
    }

    public static void GetFriendRewardData()
    {
        // Friend reward data with only the ssid.
        NetworkManager.AddRequest("friend__getFriendRewardData", Table(), NetworkCallbacks.GetFriendRewardDataCallback);
    }

    public static void TurnFriendRewardCard(bool withDiamonds)
    {
        // Same withDiamonds flag as the event reward card.
        NetworkManager.AddRequest("friend__turnFriendRewardCard", Table("withDiamonds", withDiamonds),
            NetworkCallbacks.TurnFriendRewardCardCallback);
    }

    public static void AcceptFriendRewards()
    {
        // Accepts all friend rewards with only the ssid.
        NetworkManager.AddRequest("friend__acceptFriendRewards", Table(), NetworkCallbacks.AcceptFriendRewardsCallback);
    }

    public static void SearchPlayers(string playerName)
    {
        // The search text is sent as given.
        NetworkManager.AddRequest("friend__searchPlayers", Table("playerName", playerName),
            NetworkCallbacks.SearchPlayersCallback);
    }

    public static void GetRandomSearchSuggestion()
    {
        // A random suggestion with only the ssid.
        NetworkManager.AddRequest("friend__getRandomSearchSuggestion", Table(),
            NetworkCallbacks.GetRandomSearchSuggestionCallback);
    }

    public static void GetHighscore(string sorting, int page)
    {
        // Two overloads share this wire name and callback: one sends "page", the other
        // "playerName", so each table holds exactly one of the two keys.
        NetworkManager.AddRequest("friend__getHighscore", Table("sorting", sorting, "page", page),
            NetworkCallbacks.GetHighscoreCallback);
    }

    public static void GetHighscore(string sorting, string playerName)
    {
        // The name form of GetHighscore, with the same "sorting" key.
        NetworkManager.AddRequest("friend__getHighscore", Table("sorting", sorting, "playerName", playerName),
            NetworkCallbacks.GetHighscoreCallback);
    }

    #endregion

    #region Messages

    public static void LoadInbox(int page)
    {
        // Inbox and outbox are paged by a number under "page".
        NetworkManager.AddRequest("message__loadInbox", Table("page", page), NetworkCallbacks.LoadInboxCallback);
    }

    public static void LoadOutbox(int page)
    {
        // Same paging key as the inbox.
        NetworkManager.AddRequest("message__loadOutbox", Table("page", page), NetworkCallbacks.LoadOutboxCallback);
    }

    public static void LoadMessage(int messageID)
    {
        // One message by id.
        NetworkManager.AddRequest("message__loadMessage", Table("messageID", messageID),
            NetworkCallbacks.LoadMessageCallback);
    }

    public static void SendMessage(string playerName, string subject, string message)
    {
        // Recipient, subject and text are strings sent as given.
        NetworkManager.AddRequest("message__sendMessage", Table("playerName", playerName, "subject", subject, "message", message),
            NetworkCallbacks.SendMessageCallback, CancelCheck.Precise);
    }

    public static void SendMultiMessage(string[] playerNames, string subject, string message)
    {
        // The names array is written as a JSON array of strings. Example: { "a", "b" } becomes
        // ["a","b"].
        NetworkManager.AddRequest("message__sendMultiMessage", Table("playerNames", playerNames, "subject", subject, "message", message),
            NetworkCallbacks.SendMultiMessageCallback, CancelCheck.Precise);
    }

    public static void DeleteMessage(int messageID)
    {
        // Deleting one message passes CancelCheck.Precise.
        NetworkManager.AddRequest("message__deleteMessage", Table("messageID", messageID),
            NetworkCallbacks.DeleteMessageCallback, CancelCheck.Precise);
    }

    public static void DeleteMultipleMessages(List<int> messageIDs)
    {
        // The id list is written as a JSON array of numbers. Example: a list of 4 and 9 becomes
        // [4,9].
        NetworkManager.AddRequest("message__deleteMultipleMessages", Table("messageIDs", messageIDs),
            NetworkCallbacks.DeleteMultipleMessagesCallback, CancelCheck.Precise);
    }

    #endregion

    #region Tasks and story quests

    public static void FinishTask(int taskID)
    {
        // A task by id, with CancelCheck.Precise.
        NetworkManager.AddRequest("quest__finishTask", Table("taskID", taskID),
            NetworkCallbacks.FinishTaskCallback, CancelCheck.Precise);
    }

    public static void CancelTaskRequest(int taskID)
    {
        // The wire name ends in "Request", but the reply goes to CancelTaskCallback.
        NetworkManager.AddRequest("quest__cancelTaskRequest", Table("taskID", taskID),
            NetworkCallbacks.CancelTaskCallback, CancelCheck.Precise);
    }

    public static void GetTaskTimerCost(int taskID)
    {
        // Cost query for the timer skip below.
        NetworkManager.AddRequest("quest__getTaskTimerCost", Table("taskID", taskID),
            NetworkCallbacks.GetTaskTimerCostCallback);
    }

    public static void SkipTaskTimer(int taskID)
    {
        // The skip passes CancelCheck.Precise, unlike the cost query.
        NetworkManager.AddRequest("quest__skipTaskTimer", Table("taskID", taskID),
            NetworkCallbacks.SkipTaskTimerCallback, CancelCheck.Precise);
    }

    public static void GetStoryQuestOverview()
    {
        // Story quest overview with only the ssid.
        NetworkManager.AddRequest("quest__getStoryQuestOverview", Table(),
            NetworkCallbacks.GetStoryQuestOverviewCallback);
    }

    public static void GetStoryQuestReward(int storyQuestID)
    {
        // A reward by story quest id, with CancelCheck.Precise.
        NetworkManager.AddRequest("quest__getStoryQuestReward", Table("storyQuestID", storyQuestID),
            NetworkCallbacks.GetStoryQuestRewardCallback, CancelCheck.Precise);
    }

    #endregion

    #region Wildlife quests and pets

    public static void GetWildlifeQuest()
    {
        // The current wildlife quest with only the ssid.
        NetworkManager.AddRequest("wildlife__getWildlifeQuest", Table(), NetworkCallbacks.GetWildlifeQuestCallback);
    }

    public static void StartCatWildlifeQuest()
    {
        // The cat, dog and pig starts share StartPetWildlifeQuestCallback; the deer start has its
        // own.
        NetworkManager.AddRequest("wildlife__startCatWildlifeQuest", Table(),
            NetworkCallbacks.StartPetWildlifeQuestCallback);
    }

    public static void StartDogWildlifeQuest()
    {
        // Same callback as the cat start.
        NetworkManager.AddRequest("wildlife__startDogWildlifeQuest", Table(),
            NetworkCallbacks.StartPetWildlifeQuestCallback);
    }

    public static void StartPigWildlifeQuest()
    {
        // Same callback as the cat and dog starts.
        NetworkManager.AddRequest("wildlife__startPigWildlifeQuest", Table(),
            NetworkCallbacks.StartPetWildlifeQuestCallback);
    }

    public static void StartDeerWildlifeQuest()
    {
        // The deer start reports to its own handler.
        NetworkManager.AddRequest("wildlife__startDeerWildlifeQuest", Table(),
            NetworkCallbacks.StartDeerWildlifeQuestCallback);
    }

    public static void FeedDeer(bool withPremium)
    {
        // withPremium is sent as a bool.
        NetworkManager.AddRequest("wildlife__feedDeer", Table("withPremium", withPremium),
            NetworkCallbacks.FeedDeerCallback);
    }

    public static void AbortDeerWildlifeQuest()
    {
        // Only the deer quest has an abort request here.
        NetworkManager.AddRequest("wildlife__abortDeerWildlifeQuest", Table(),
            NetworkCallbacks.AbortDeerWildlifeQuestCallback);
    }

    public static void FinishCatWildlifeQuest(bool keep, string petName)
    {
        // keep and petName are both sent, so a name goes even when keep is false.
        NetworkManager.AddRequest("wildlife__finishCatWildlifeQuest", Table("keep", keep, "petName", petName),
            NetworkCallbacks.FinishCatWildlifeQuestCallback);
    }

    public static void FinishDogWildlifeQuest(bool keep, string petName)
    {
        // Same keys as the cat finish.
        NetworkManager.AddRequest("wildlife__finishDogWildlifeQuest", Table("keep", keep, "petName", petName),
            NetworkCallbacks.FinishDogWildlifeQuestCallback);
    }

    public static void FinishPigWildlifeQuest(bool keep, string petName)
    {
        // Same keys as the cat and dog finishes.
        NetworkManager.AddRequest("wildlife__finishPigWildlifeQuest", Table("keep", keep, "petName", petName),
            NetworkCallbacks.FinishPigWildlifeQuestCallback);
    }

    public static void FinishDeerWildlifeQuest(string petName)
    {
        // The deer finish has no keep flag, only a name.
        NetworkManager.AddRequest("wildlife__finishDeerWildlifeQuest", Table("petName", petName),
            NetworkCallbacks.FinishDeerWildlifeQuestCallback);
    }

    public static void RenamePet(string petType, int petID, string newName)
    {
        // petType is a string naming the kind; pigs are renamed through their own request below.
        NetworkManager.AddRequest("wildlife__renamePet", Table("petType", petType, "petID", petID, "newName", newName),
            NetworkCallbacks.RenamePetCallback, CancelCheck.Precise);
    }

    public static void RenamePetPig(int petID, string newName)
    {
        // The pig rename sends no petType.
        NetworkManager.AddRequest("wildlife__renamePetPig", Table("petID", petID, "newName", newName),
            NetworkCallbacks.RenamePetPigCallback, CancelCheck.Precise);
    }

    public static void WakeUpPetCat(int petID)
    {
        // Each pet kind has its own wake-up request and callback.
        NetworkManager.AddRequest("wildlife__wakeUpPetCat", Table("petID", petID),
            NetworkCallbacks.WakeUpPetCatCallback, CancelCheck.Precise);
    }

    public static void WakeUpPetDog(int petID)
    {
        // Dog counterpart of WakeUpPetCat.
        NetworkManager.AddRequest("wildlife__wakeUpPetDog", Table("petID", petID),
            NetworkCallbacks.WakeUpPetDogCallback, CancelCheck.Precise);
    }

    public static void WakeUpPetPig(int petID)
    {
        // Pig counterpart of WakeUpPetCat.
        NetworkManager.AddRequest("wildlife__wakeUpPetPig", Table("petID", petID),
            NetworkCallbacks.WakeUpPetPigCallback, CancelCheck.Precise);
    }

    #endregion

    #region Guild

    public static void GetGuildInfo(bool showInfo = true)
    {
        // Called without an argument it sends showInfo: true.
        NetworkManager.AddRequest("guild__getGuildInfo", Table("showInfo", showInfo),
            NetworkCallbacks.GetGuildInfoCallback);
    }

    public static void GetGuildCreationCost()
    {
        // Creation cost with only the ssid.
        NetworkManager.AddRequest("guild__getGuildCreationCost", Table(),
            NetworkCallbacks.GetGuildCreationCostCallback);
    }

    public static void CreateGuild(string name, string description, string language, int level, int inviteOnly, string payType)
    {
        // inviteOnly is an int here but a bool in SetGuildAccess, so the JSON carries a number
        // here and true/false there. payType is a string.
        NetworkManager.AddRequest("guild__createGuild", Table("name", name, "description", description, "language", language, "level", level, "inviteOnly", inviteOnly, "payType", payType),
            NetworkCallbacks.CreateGuildCallback);
    }

    public static void DeleteGuild()
    {
        // Deleting names no guild: only the ssid is sent.
        NetworkManager.AddRequest("guild__deleteGuild", Table(), NetworkCallbacks.DeleteGuildCallback);
    }

    public static void LeaveGuild()
    {
        // Leaving names no guild either.
        NetworkManager.AddRequest("guild__leaveGuild", Table(), NetworkCallbacks.LeaveGuildCallback);
    }

    public static void ListGuilds(int page)
    {
        // A page of guilds.
        NetworkManager.AddRequest("guild__listGuilds", Table("page", page), NetworkCallbacks.ListGuildsCallback);
    }

    public static void FindGuildByKeyword(string keyword, int page)
    {
        // Keyword and page.
        NetworkManager.AddRequest("guild__findGuildByKeyword", Table("keyword", keyword, "page", page),
            NetworkCallbacks.FindGuildByKeywordCallback);
    }

    public static void FindMyGuild()
    {
        // Finds the session's own guild with only the ssid.
        NetworkManager.AddRequest("guild__findMyGuild", Table(), NetworkCallbacks.FindMyGuildCallback);
    }

    public static void ApplyForGuildMembership(int guildID)
    {
        // Applying names the guild by id and passes no cancel check.
        NetworkManager.AddRequest("guild__applyForGuildMembership", Table("guildID", guildID),
            NetworkCallbacks.ApplyForGuildMembershipCallback);
    }

    public static void AcceptGuildApplicant(int applicationID)
    {
        // Accepting an applicant passes CancelCheck.Precise.
        NetworkManager.AddRequest("guild__acceptGuildApplicant", Table("applicationID", applicationID),
            NetworkCallbacks.AcceptGuildApplicantCallback, CancelCheck.Precise);
    }

    public static void AcceptGuildInvitation(int invitationID, int messageID)
    {
        // An invitation is accepted together with the message it came in.
        NetworkManager.AddRequest("guild__acceptGuildInvitation", Table("invitationID", invitationID, "messageID", messageID),
            NetworkCallbacks.AcceptGuildInvitationCallback);
    }

    public static void InviteToGuild(int userID)
    {
        // The user is named by id.
        NetworkManager.AddRequest("guild__inviteToGuild", Table("userID", userID),
            NetworkCallbacks.InviteToGuildCallback, CancelCheck.Precise);
    }

    public static void SearchNewGuildMembers(string playerName, int page)
    {
        // Name and page.
        NetworkManager.AddRequest("guild__searchNewGuildMembers", Table("playerName", playerName, "page", page),
            NetworkCallbacks.SearchNewGuildMembersCallback);
    }

    public static void FireGuildMember(int memberID)
    {
        // The member is named by id.
        NetworkManager.AddRequest("guild__fireGuildMember", Table("memberID", memberID),
            NetworkCallbacks.FireGuildMemberCallback, CancelCheck.Precise);
    }

    public static void SetGuildMemberRole(int memberID, int role)
    {
        // role is sent as a number.
        NetworkManager.AddRequest("guild__setGuildMemberRole", Table("memberID", memberID, "role", role),
            NetworkCallbacks.SetGuildMemberRoleCallback, CancelCheck.Precise);
    }

    public static void BuyGuildSlot(bool payViaPremium)
    {
        // payViaPremium is sent as a bool.
        NetworkManager.AddRequest("guild__buyGuildSlot", Table("payViaPremium", payViaPremium),
            NetworkCallbacks.BuyGuildSlotCallback);
    }

    public static void SetGuildAccess(bool inviteOnly)
    {
        // A bool here; createGuild sends its own invite flag as an int.
        NetworkManager.AddRequest("guild__setGuildAccess", Table("inviteOnly", inviteOnly),
            NetworkCallbacks.SetGuildAccessCallback);
    }

    public static void SetGuildLanguage(string language)
    {
        // The language string is sent as given.
        NetworkManager.AddRequest("guild__setGuildLanguage", Table("language", language),
            NetworkCallbacks.SetGuildLanguageCallback);
    }

    public static void SetGuildMinimumLevel(int minimumLevel)
    {
        // The minimum level is sent as a number.
        NetworkManager.AddRequest("guild__setGuildMinimumLevel", Table("minimumLevel", minimumLevel),
            NetworkCallbacks.SetGuildMinimumLevelCallback);
    }

    public static void SetGuildSlogan(string slogan)
    {
        // The slogan string is sent as given.
        NetworkManager.AddRequest("guild__setGuildSlogan", Table("slogan", slogan),
            NetworkCallbacks.SetGuildSloganCallback);
    }

    public static void GetGuildMessages()
    {
        // Guild messages with only the ssid.
        NetworkManager.AddRequest("guild__getGuildMessages", Table(), NetworkCallbacks.GetGuildMessagesCallback);
    }

    public static void SendGuildMessage(string message)
    {
        // The message text is sent as given, with CancelCheck.Precise.
        NetworkManager.AddRequest("guild__sendGuildMessage", Table("message", message),
            NetworkCallbacks.SendGuildMessageCallback, CancelCheck.Precise);
    }

    public static void DeleteGuildMessage(int messageID)
    {
        // Delete, pin and unpin all name the message by id.
        NetworkManager.AddRequest("guild__deleteGuildMessage", Table("messageID", messageID),
            NetworkCallbacks.DeleteGuildMessageCallback, CancelCheck.Precise);
    }

    public static void PinGuildMessage(int messageID)
    {
        // Same key as deleting.
        NetworkManager.AddRequest("guild__pinGuildMessage", Table("messageID", messageID),
            NetworkCallbacks.PinGuildMessageCallback, CancelCheck.Precise);
    }

    public static void UnPinGuildMessage(int messageID)
    {
        // Same key as pinning.
        NetworkManager.AddRequest("guild__unPinGuildMessage", Table("messageID", messageID),
            NetworkCallbacks.UnPinGuildMessageCallback, CancelCheck.Precise);
    }

    /// <summary>
    /// A page of the guild's log, without the actions the log filter leaves out.
    /// </summary>
    public static void GetGuildLogs(int page)
    {
        // The filter is read from GuildManager.LogMessagesFilter at call time and written by
        // JsonConvert according to its runtime type.
        NetworkManager.AddRequest("guild__getGuildLogs", Table("page", page, "filter", GuildManager.LogMessagesFilter),
            NetworkCallbacks.GetGuildLogsCallback);
    }

    public static void GetGuildAchievements()
    {
        // Guild achievements with only the ssid.
        NetworkManager.AddRequest("guild__getGuildAchievements", Table(),
            NetworkCallbacks.GetGuildAchievementsCallback);
    }

    public static void GuildDonateCoins(int coins)
    {
        // Coins and money are donated through separate wire names with separate keys.
        NetworkManager.AddRequest("guild__guildDonateCoins", Table("coins", coins),
            NetworkCallbacks.GuildDonateCoinsCallback);
    }

    public static void GuildDonateMoney(int money)
    {
        // Money counterpart of GuildDonateCoins.
        NetworkManager.AddRequest("guild__guildDonateMoney", Table("money", money),
            NetworkCallbacks.GuildDonateMoneyCallback);
    }

    public static void GetGuildDonationKudosRate()
    {
        // Kudos rate with only the ssid.
        NetworkManager.AddRequest("guild__getGuildDonationKudosRate", Table(),
            NetworkCallbacks.GetGuildDonationKudosRateCallback);
    }

    public static void GetGuildDonationTargets()
    {
        // Targets list; SetGuildDonationTarget then picks one by id.
        NetworkManager.AddRequest("guild__getGuildDonationTargets", Table(),
            NetworkCallbacks.GetGuildDonationTargetsCallback);
    }

    public static void SetGuildDonationTarget(int targetID)
    {
        // The target is picked by id.
        NetworkManager.AddRequest("guild__setGuildDonationTarget", Table("targetID", targetID),
            NetworkCallbacks.SetGuildDonationTargetCallback);
    }

    public static void GuildAbortDonationTarget()
    {
        // Aborts the current target with only the ssid.
        NetworkManager.AddRequest("guild__guildAbortDonationTarget", Table(),
            NetworkCallbacks.GuildAbortDonationTargetCallback);
    }

    public static void ActivateGuildDonationBuff()
    {
        // Activates the buff with only the ssid.
        NetworkManager.AddRequest("guild__activateGuildDonationBuff", Table(),
            NetworkCallbacks.ActivateGuildDonationBuffCallback);
    }

    public static void GetGuildKudosRewards()
    {
        // Kudos reward list with only the ssid.
        NetworkManager.AddRequest("guild__getGuildKudosRewards", Table(),
            NetworkCallbacks.GetGuildKudosRewardsCallback);
    }

    public static void PickGuildKudosReward(int rewardID)
    {
        // A reward is picked by id, with CancelCheck.Precise.
        NetworkManager.AddRequest("guild__pickGuildKudosReward", Table("rewardID", rewardID),
            NetworkCallbacks.PickGuildKudosRewardCallback, CancelCheck.Precise);
    }

    public static void GetGuildStorage()
    {
        // Guild storage with only the ssid.
        NetworkManager.AddRequest("guild__getGuildStorage", Table(), NetworkCallbacks.GetGuildStorageCallback);
    }

    public static void BuyGuildStorageSlot(int slotID)
    {
        // Buying and upgrading both name the slot by id.
        NetworkManager.AddRequest("guild__buyGuildStorageSlot", Table("slotID", slotID),
            NetworkCallbacks.BuyGuildStorageSlotCallback, CancelCheck.Precise);
    }

    public static void UpgradeGuildStorageSlot(int slotID)
    {
        // Same key as buying.
        NetworkManager.AddRequest("guild__upgradeGuildStorageSlot", Table("slotID", slotID),
            NetworkCallbacks.UpgradeGuildStorageSlotCallback, CancelCheck.Precise);
    }

    public static void DonateGuildStorageProduct(int itemID, int amount, int slotID)
    {
        // Item, amount and slot are sent as numbers.
        NetworkManager.AddRequest("guild__donateGuildStorageProduct", Table("itemID", itemID, "amount", amount, "slotID", slotID),
            NetworkCallbacks.DonateGuildStorageProductCallback, CancelCheck.Precise);
    }

    public static void TrashGuildStorageProduct(int amount, int slotID)
    {
        // Trashing names no item: the slot and amount are all that is sent.
        NetworkManager.AddRequest("guild__trashGuildStorageProduct", Table("amount", amount, "slotID", slotID),
            NetworkCallbacks.TrashGuildStorageProductCallback, CancelCheck.Precise);
    }

    public static void GetGuildContests()
    {
        // Contest list with only the ssid.
        NetworkManager.AddRequest("guild__getGuildContests", Table(), NetworkCallbacks.GetGuildContestsCallback);
    }

    public static void GetCurrentGuildContest()
    {
        // The current contest with only the ssid.
        NetworkManager.AddRequest("guild__getCurrentGuildContest", Table(),
            NetworkCallbacks.GetCurrentGuildContestCallback);
    }

    public static void GetGuildContest(int season)
    {
        // A contest by season number.
        NetworkManager.AddRequest("guild__getGuildContest", Table("season", season),
            NetworkCallbacks.GetGuildContestCallback);
    }

    public static void GetGuildContestSeasons()
    {
        // Seasons list with only the ssid.
        NetworkManager.AddRequest("guild__getGuildContestSeasons", Table(),
            NetworkCallbacks.GetGuildContestSeasonsCallback);
    }

    public static void GetGuildContestRankings(int page, int season)
    {
        // Rankings by page and season.
        NetworkManager.AddRequest("guild__getGuildContestRankings", Table("page", page, "season", season),
            NetworkCallbacks.GetGuildContestRankingsCallback);
    }

    public static void GetOwnGuildContestRanking(int season)
    {
        // The own guild's ranking in one season.
        NetworkManager.AddRequest("guild__getOwnGuildContestRanking", Table("season", season),
            NetworkCallbacks.GetOwnGuildContestRankingCallback);
    }

    public static void GetOwnLastGuildContestResult()
    {
        // The last result with only the ssid.
        NetworkManager.AddRequest("guild__getOwnLastGuildContestResult", Table(),
            NetworkCallbacks.GetOwnLastGuildContestResultCallback);
    }

    public static void FindGuildInContest(string keyword, int season, int page)
    {
        // Keyword, season and page.
        NetworkManager.AddRequest("guild__findGuildInContest", Table("keyword", keyword, "season", season, "page", page),
            NetworkCallbacks.FindGuildInContestCallback);
    }

    public static void StartGuildContest(int contestID)
    {
        // A contest is started by id, with no cancel check.
        NetworkManager.AddRequest("guild__startGuildContest", Table("contestID", contestID),
            NetworkCallbacks.StartGuildContestCallback);
    }

    public static void GetGuildContestBuffOptions()
    {
        // Buff options with only the ssid.
        NetworkManager.AddRequest("guild__getGuildContestBuffOptions", Table(),
            NetworkCallbacks.GetGuildContestBuffOptionsCallback);
    }

    public static void PurchaseGuildContestBuff(int buffID)
    {
        // A buff is bought by id, with CancelCheck.Precise.
        NetworkManager.AddRequest("guild__purchaseGuildContestBuff", Table("buffID", buffID),
            NetworkCallbacks.PurchaseGuildContestBuffCallback, CancelCheck.Precise);
    }

    public static void DonateProductsToGuildContest(int amount)
    {
        // Only an amount is sent; no item id goes with it.
        NetworkManager.AddRequest("guild__donateProductsToGuildContest", Table("amount", amount),
            NetworkCallbacks.DonateProductsToGuildContestCallback, CancelCheck.Precise);
    }

    #endregion

    #region Library

    public static void GetAllLibraryItems()
    {
        // The reply goes to GetLibraryItemCallback, whose name differs from this request's.
        NetworkManager.AddRequest("library__getAllLibraryItems", Table(), NetworkCallbacks.GetLibraryItemCallback);
    }

    public static void GetLibraryOverview(int buildingID)
    {
        // Library overview by building.
        NetworkManager.AddRequest("library__getLibraryOverview", Table("buildingID", buildingID),
            NetworkCallbacks.GetLibraryOverviewCallback);
    }

    public static void InsertLibraryItem(int buildingID, int itemID, int amount)
    {
        // Building, item and amount.
        NetworkManager.AddRequest("library__insertLibraryItem", Table("buildingID", buildingID, "itemID", itemID, "amount", amount),
            NetworkCallbacks.InsertLibraryItemCallback, CancelCheck.Precise);
    }

    public static void GetLibraryReward(int buildingID, int page, string reward)
    {
        // reward is a string key; page is a number.
        NetworkManager.AddRequest("library__getLibraryReward", Table("buildingID", buildingID, "page", page, "reward", reward),
            NetworkCallbacks.GetLibraryRewardCallback, CancelCheck.Precise);
    }

    #endregion

    #region News and newspaper

    public static void GetNews(int newsID)
    {
        // The reply is read by GetNewsCallback in this class, not by NetworkCallbacks.
        NetworkManager.AddRequest("news__getNews", Table("newsID", newsID), GetNewsCallback, CancelCheck.Precise);
    }

    public static void GetNewspaper()
    {
        // Newspaper with only the ssid.
        NetworkManager.AddRequest("news__getNewspaper", Table(), NetworkCallbacks.GetNewspaperCallback);
    }

    public static void GetNewspaperReward(int newsID)
    {
        // A reward by news id, with CancelCheck.Precise.
        NetworkManager.AddRequest("news__getNewspaperReward", Table("newsID", newsID),
            NetworkCallbacks.GetNewspaperRewardCallback, CancelCheck.Precise);
    }

    /// <summary>
    /// No callback reads a news entry, so the GetNews reply is read here and handed to NewsManager.
    /// Start and end are Unix times in seconds.
    /// </summary>
    private static void GetNewsCallback(IJsonResult response)
    {
        // ToObject throws InvalidCastException if the reply is an array. Each .Value below throws
        // InvalidOperationException when its key is missing or null; only headline, text, image
        // and type may be absent.
        JsonObject news = response.ToObject();
        // Numbers arrive as long and GetInt narrows them with Convert.ToInt32, which throws
        // OverflowException past the int range, so start and end must fit in an int. Example:
        // start 86400 gives 1970-01-02 00:00 UTC, shown in the device's local zone. A number for
        // daily reads as true when nonzero. Any type other than "payment", a missing one included,
        // becomes Standard.
        NewsManager.InitializeNews(new NewsManager.NewsEntry
        {
            ID = news.GetInt("newsId").Value,
            StartTime = DateTimeOffset.FromUnixTimeSeconds(news.GetInt("start").Value).LocalDateTime,
            EndTime = DateTimeOffset.FromUnixTimeSeconds(news.GetInt("end").Value).LocalDateTime,
            Headline = news.GetString("headline"),
            Text = news.GetString("text"),
            ImagePath = news.GetString("image"),
            Daily = news.GetBool("daily").Value,
            Interval = news.GetInt("interval").Value,
            StartDelay = news.GetInt("startDelay").Value,
            Type = news.GetString("type") == "payment" ? NewsManager.NewsType.Payment : NewsManager.NewsType.Standard
        });
    }

    #endregion

    #region Video ads

    public static void VideoAdsGetStatus()
    {
        // Ad status with only the ssid.
        NetworkManager.AddRequest("ads__videoAdsGetStatus", Table(), NetworkCallbacks.VideoAdsGetStatusCallback);
    }

    public static void VideoAdsWatchedVideo()
    {
        // Reports a watched video with only the ssid; no video id is sent.
        NetworkManager.AddRequest("ads__videoAdsWatchedVideo", Table(), NetworkCallbacks.VideoAdsWatchedVideoCallback);
    }

    public static void VideoAdsExchangeShards()
    {
        // Exchanging shards names no amount: only the ssid is sent.
        NetworkManager.AddRequest("ads__videoAdsExchangeShards", Table(),
            NetworkCallbacks.VideoAdsExchangeShardsCallback);
    }

    #endregion
}
