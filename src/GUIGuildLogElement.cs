/*
 * Builds the localized text of one guild log line from a LogEntry, with the row background
 * alternating by index. It picks a translation key from the entry's Action and, for some actions,
 * its ActionDetails, then fills placeholders such as name, value, item and time. Unrecognised
 * actions fall back to a key built from the action strings.
 */
using System;
using UnityEngine;

public class GUIGuildLogElement : MonoBehaviour
{
	[SerializeField]
	private UILabel labelLog;
	[SerializeField]
	private UISprite spriteBackground;

    public void Initialize(GuildManager.LogEntry logEntry, int index)
	{
		// Even rows get the first colour and odd rows the second, giving the striped look.
		spriteBackground.color = index % 2 == 0 ? ColorConverter.HexToColor("FAEAC6") : ColorConverter.HexToColor("FBDFA5");
		// Rewrites Time on the entry itself before any branch uses it, so every message below
		// shows the day-first German format.
		if (AlvarioLanguageTool.systemLanguage == "German") {
			logEntry.Time = TimeAddon.ConvertDateString(logEntry.Time, "yyyy-MM-dd HH:mm:ss", "dd.MM.yyyy HH:mm:ss");
		}
        switch (logEntry.Action) {
            case "expenditure":
                switch (logEntry.ActionDetails) {
                    case "memberSlot":
                        // Premium is checked before money, so an entry with both shows the coins
                        // message; when both are zero the label keeps its previous text.
                        if (logEntry.Premiun > 0) {
						    labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_expenditureMemberSlotCoins").Replace("%%NAME%%", logEntry.UserName).Replace("%%VALUE%%", logEntry.Premiun.ToString()).Replace("%%TIME%%", logEntry.Time);
                        }
                        else if (logEntry.Money > 0)
                        {
						    labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_expenditureMemberSlotMoney").Replace("%%NAME%%", logEntry.UserName).Replace("%%VALUE%%", logEntry.Money.ToString()).Replace("%%TIME%%", logEntry.Time);
                        }
					    break;
                    case "upgradeStorage":
                        if (logEntry.Premiun > 0) {
						    labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_upgradeStorageCoins").Replace("%%NAME%%", logEntry.UserName).Replace("%%VALUE%%", logEntry.Premiun.ToString()).Replace("%%TIME%%", logEntry.Time);
                        }
                        else if (logEntry.Money > 0)
                        {
						    labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_upgradeStorageMoney").Replace("%%NAME%%", logEntry.UserName).Replace("%%VALUE%%", logEntry.Money.ToString()).Replace("%%TIME%%", logEntry.Time);
                        }
					    break;
                    case "unlockStorageSlot":
                        if (logEntry.Premiun > 0) {
						    labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_storageSlotCoins").Replace("%%NAME%%", logEntry.UserName).Replace("%%VALUE%%", logEntry.Premiun.ToString()).Replace("%%TIME%%", logEntry.Time);
                        }
                        else if (logEntry.Money > 0)
                        {
						    labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_storageSlotMoney").Replace("%%NAME%%", logEntry.UserName).Replace("%%VALUE%%", logEntry.Money.ToString()).Replace("%%TIME%%", logEntry.Time);
                        }
					    break;
                    case "contestBuff":
                        if (logEntry.Premiun > 0) {
						    labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_contestBuffPremium").Replace("%%NAME%%", logEntry.UserName).Replace("%%VALUE%%", logEntry.Premiun.ToString()).Replace("%%TIME%%", logEntry.Time);
                        }
                        else if (logEntry.Money > 0)
                        {
						    labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_contestBuffMoney").Replace("%%NAME%%", logEntry.UserName).Replace("%%VALUE%%", logEntry.Money.ToString()).Replace("%%TIME%%", logEntry.Time);
                        }
					    break;
                    // Unrecognised expenditure details go into %%ACTION%% as raw text.
                    default:
                        if (logEntry.Premiun > 0) {
                            labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_expenditureUnknownCoins").Replace("%%NAME%%", logEntry.UserName).Replace("%%VALUE%%", logEntry.Premiun.ToString()).Replace("%%TIME%%", logEntry.Time).Replace("%%ACTION%%", logEntry.ActionDetails);
                        } else if (logEntry.Money > 0) {
						    labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_expenditureUnknownMoney").Replace("%%NAME%%", logEntry.UserName).Replace("%%VALUE%%", logEntry.Money.ToString()).Replace("%%TIME%%", logEntry.Time).Replace("%%ACTION%%", logEntry.ActionDetails);
                        }
					    break;
                }
                break;
            case "join":
                // Join and kick take the name from ActionDetails, which holds the affected member,
                // while the other actions use UserName.
                labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_joinGuild").Replace("%%NAME%%", logEntry.ActionDetails).Replace("%%TIME%%", logEntry.Time);
                break;
            case "leave":
                labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_leaveGuild").Replace("%%NAME%%", logEntry.UserName).Replace("%%TIME%%", logEntry.Time);
                break;
            case "kick":
                labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_kickedFromGuild").Replace("%%NAME%%", logEntry.ActionDetails).Replace("%%TIME%%", logEntry.Time);
                break;
            case "rankChange":
                labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_rankChanged").Replace("%%NAME%%", logEntry.UserName).Replace("%%TIME%%", logEntry.Time);
                break;
            case "contestStart":
                labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_contestStart").Replace("%%NAME%%", logEntry.UserName).Replace("%%TIME%%", logEntry.Time);
                break;
            case "constestEnd":
                labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_constestEnd").Replace("%%NAME%%", logEntry.UserName).Replace("%%TIME%%", logEntry.Time);
                break;
            case "storageToContest":
                ProductionManager.Item item = ProductionManager.GetItem(logEntry.ItemID);
                // An item ID that cannot be resolved is shown under the translated "unknownItem"
                // name and does not stop the line.
                string itemName = item != null ? TranslationManager.GetTranslation(item.Name) : TranslationManager.GetTranslation("unknownItem");
                labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_storageToContest").Replace("%%NAME%%", logEntry.UserName).Replace("%%ITEMCOUNT%%", logEntry.ItemAmount.ToString()).Replace("%%ITEMNAME%%", itemName).Replace("%%TIME%%", logEntry.Time);
                break;
            case "storageToPoints":
                item = ProductionManager.GetItem(logEntry.ItemID);
                itemName = item != null ? TranslationManager.GetTranslation(item.Name) : TranslationManager.GetTranslation("unknownItem");
                labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_storageToPoints").Replace("%%NAME%%", logEntry.UserName).Replace("%%ITEMCOUNT%%", logEntry.ItemAmount.ToString()).Replace("%%ITEMNAME%%", itemName).Replace("%%TIME%%", logEntry.Time);
                break;
            case "donation":
                // Donations are tested in order: premium, then money, then item; with none of them
                // set, the label is not changed.
                if (logEntry.Premiun > 0) {
                    labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_donationCoins").Replace("%%NAME%%", logEntry.UserName).Replace("%%VALUE%%", logEntry.Premiun.ToString()).Replace("%%TIME%%", logEntry.Time);
                } else if (logEntry.Money > 0) {
                    labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_donationMoney").Replace("%%NAME%%", logEntry.UserName).Replace("%%VALUE%%", logEntry.Money.ToString()).Replace("%%TIME%%", logEntry.Time);
                } else if (logEntry.ItemID > 0 || !string.IsNullOrEmpty(logEntry.ActionDetails)) {
                    // A non-zero ItemID takes precedence; otherwise ActionDetails is parsed as the
                    // item ID, and int.Parse throws a FormatException when the value is not an
                    // integer.
                    item = ProductionManager.GetItem(logEntry.ItemID != 0 ? logEntry.ItemID : int.Parse(logEntry.ActionDetails));
					itemName = item != null ? TranslationManager.GetTranslation(item.Name) : TranslationManager.GetTranslation("unknownItem");
                    // An ItemAmount of zero or less is shown as "?".
                    labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_donationItem").Replace("%%NAME%%", logEntry.UserName).Replace("%%ITEMCOUNT%%", logEntry.ItemAmount > 0 ? logEntry.ItemAmount.ToString() : "?").Replace("%%ITEMNAME%%", itemName).Replace("%%TIME%%", logEntry.Time);
                }
                break;
            default:
                // The key is the Action plus "_" and ActionDetails when that is non-empty; for
                // example "upgrade" with "storage" gives guildMessages_logEvent_upgrade_storage.
                labelLog.text = TranslationManager.GetTranslation("guildMessages_logEvent_" + logEntry.Action + (logEntry.ActionDetails.Length > 0 ? "_" + logEntry.ActionDetails : string.Empty));
		        labelLog.text = labelLog.text.Replace("%%ITEMAMOUNT%%  ", logEntry.ItemAmount.ToString());
		        labelLog.text = labelLog.text.Replace("%%MONEY%%", logEntry.Money.ToString());
		        labelLog.text = labelLog.text.Replace("%%EXPERIENCE%%", logEntry.Points.ToString());
		        labelLog.text = labelLog.text.Replace("%%PREMIUM%%", logEntry.Premiun.ToString());
		        labelLog.text = labelLog.text.Replace("%%TIME%%", logEntry.Time.ToString());
		        labelLog.text = labelLog.text.Replace("%%NAME%%", logEntry.UserName.ToString());
                // %%ITEMNAME%% is replaced only when ItemID is positive and resolves to an item;
                // otherwise the placeholder stays in the text.
                if (logEntry.ItemID > 0 && ProductionManager.GetItem(logEntry.ItemID) != null) {
                    labelLog.text = labelLog.text.Replace("%%ITEMNAME%%", ProductionManager.GetItem(logEntry.ItemID).Name);
                }
                break;
        }
	}
}
