/*
 * Stores three player-toggled notification settings in PlayerPrefs and turns game state into local
 * notifications when the app pauses. Awake registers a notification module with ModuleManager, and
 * Start and each resume cancel anything pending. Each pause rebuilds the list from scratch with
 * daily and weekly reminders, the next wholesale customer and warnings for running events. The
 * list is then sorted by fire time, so badge numbers rise in the order the notifications arrive.
 */
using System;
using System.Collections.Generic;
using Alvario.Modules.Core;
using Alvario.Modules.Notifications;
using UnityEngine;

public class NotificationsManager : MonoBehaviour
{
	private INotificationModule _notificationModule;
	private static List<UniqueNotification> localNotifications;

	public static bool ReminderEnabled
	{
		get
		{
			// Missing keys default to 1, so each setting starts enabled.
			return PlayerPrefs.GetInt("notificationReminder", 1) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("notificationReminder", value == true ? 1 : 0);
		}
	}

	public static bool WholesaleEnabled
	{
		get
		{
			return PlayerPrefs.GetInt("notificationWholesale", 1) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("notificationWholesale", value == true ? 1 : 0);
		}
	}

	public static bool EventsEnabled
	{
		get
		{
			return PlayerPrefs.GetInt("notificationEvents", 1) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("notificationEvents", value == true ? 1 : 0);
		}
	}

	private void Awake()
	{
		localNotifications = new List<UniqueNotification>();

		// Reuses a NotificationModule already on this object, or else adds one.
		_notificationModule = GetComponent<NotificationModule>() != null ? GetComponent<NotificationModule>() : gameObject.AddComponent<NotificationModule>();
		ModuleManager.RegisterModule<INotificationModule>(_notificationModule);
	}

	private void Start()
	{
		if(_notificationModule != null)
		{
			// Clears notifications scheduled at an earlier pause, since the player is now in the
			// game.
			_notificationModule.CancelAllLocalNotifications();
		}
		else
		{
			Debug.Log("NotificationModule is null");
		}
	}

	private void OnApplicationPause(bool pause)
	{
		if(_notificationModule == null) { Debug.Log("NotificationModule is null"); return; }

		if (pause)
		{
			// Starting from an empty list each pause keeps earlier entries from being scheduled
			// twice.
			localNotifications.Clear();

			if (ReminderEnabled)
			{
				Debug.Log("ReminderEnabled");
				// Reminder texts come from translations, so reminders are skipped until
				// TranslationManager is ready.
				if (TranslationManager.IsInitialized)
				{
					// Fires 24 hours after the pause; the weekly reminder below fires after 8
					// days.
					UniqueNotification localNotification1Day = new UniqueNotification()
					{						
						ActionButtonText = "My Free Farm 2",
						NotificationText = TranslationManager.GetTranslation("notification_reminder1Day"),
						FireDateTime = DateTime.UtcNow + TimeSpan.FromHours(24),
						RequestCode = 18
					};
					localNotifications.Add(localNotification1Day);
					Debug.Log("Notification: set reminder Daily" + localNotification1Day.FireDateTime);

					UniqueNotification localNotification1Week = new UniqueNotification()
					{						
						ActionButtonText = "My Free Farm 2",
						NotificationText = TranslationManager.GetTranslation("notification_reminder1Week"),
						FireDateTime = DateTime.UtcNow + TimeSpan.FromDays(8),
						RequestCode = 17
					};
					localNotifications.Add(localNotification1Week);
					Debug.Log("Notification: set reminder Weekly" + localNotification1Week.FireDateTime);
				}
			}

			if (WholesaleEnabled)
			{
				Debug.Log("WholesaleEnabled");
				// A wholesale customer due in under 60 seconds gets no notification.
				if (WholesaleCustomerManager.StartTime >= 60)
				{
					UniqueNotification localNotificationWholesale = new UniqueNotification()
					{
						ActionButtonText = "My Free Farm 2",
						NotificationText = TranslationManager.GetTranslation("notification_wholesale"),
						FireDateTime = DateTime.UtcNow + TimeSpan.FromSeconds(WholesaleCustomerManager.StartTime),
						RequestCode = 16
					};
					localNotifications.Add(localNotificationWholesale);
					Debug.Log("Notification: set reminder wholesale, FireDateTime: " + localNotificationWholesale.FireDateTime);
				}
			}

			if (EventsEnabled)
			{
				Debug.Log("EventsEnabled!");
				if (EventManager.Events != null && EventManager.Events.Count > 0)
				{
					for (int i = 0; i < EventManager.Events.Count; i++)
					{
						EventManager.Event eventItem = EventManager.Events[i];


						// Events ending within a minute are skipped here, and the else branch
						// below also skips those ending within 15 minutes.
						if (eventItem.TimeRemaining < 60) continue;

						int minRemainingValue = 0;

						// Picks a lead time that is shown in the text and subtracted from the fire
						// time. An event with 108000 s (30 h) left is over 25 h, so it gets 86400
						// s; the notice fires 21600 s (6 h) after pausing and says 24 hours
						// remain. Between 15 minutes and 2 hours it fires as the event ends.
						if (eventItem.TimeRemaining > 3600 * 25)
						{
							minRemainingValue = 3600 * 24;
						}
						else if (eventItem.TimeRemaining > 3600 * 13)
						{
							minRemainingValue = 3600 * 12;
						}
						else if (eventItem.TimeRemaining > 3600 * 7)
						{
							minRemainingValue = 3600 * 6;
						}
						else if (eventItem.TimeRemaining > 3600 * 2)
						{
							minRemainingValue = 3600 * 1;
						}
						else if (eventItem.TimeRemaining > 60 * 15)
						{
							minRemainingValue = 0;
						}
						else
						{
							continue;
                        }

						string title = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(eventItem) + "_overview_head");
						string time = TimeAddon.ConvertSecondsToTimeString(minRemainingValue, TimeAddon.TimeFormatOptions.HoursMinutes, true);
						string notificationEventReplacedText = TranslationManager.GetTranslation("notification_event").Replace("%%VARIABLE1%%", title).Replace("%%VARIABLE2%%", time);

						// Request codes count from 1 by event index, which keeps each event's
						// notification distinct within this loop.
						UniqueNotification localNotificationEvent = new UniqueNotification()
						{
							ActionButtonText = "My Free Farm 2",
							NotificationText = notificationEventReplacedText,
							FireDateTime = DateTime.UtcNow + TimeSpan.FromSeconds(eventItem.TimeRemaining - minRemainingValue),
							RequestCode = (uint)(1 + i)
						};
						Debug.Log("Notification: set reminder event" + localNotificationEvent.FireDateTime);
						localNotifications.Add(localNotificationEvent);
					}
				}
			}

			// NonPersistent Badge NumberWorkAround
			Debug.Log("Setting BadgeNumber");
            if (localNotifications.Count > 0) {
				// Sorting by fire time first lets badge numbers 1, 2, 3 follow the order in which
				// the notifications appear.
				localNotifications.Sort((UniqueNotification x, UniqueNotification y) => x.FireDateTime.CompareTo(y.FireDateTime));
				Debug.Log("localNotifications.Count > 0!");
				for (int i = 0; i < localNotifications.Count; i++)
                {
					localNotifications[i].badgeNumber = i+1;
					Debug.Log("Notification: set reminder event" + localNotifications[i].FireDateTime.ToString());
					_notificationModule.ScheduleLocalNotification(localNotifications[i]);
				}
            }
		}
		else
		{
			// On resume, everything scheduled at the last pause is cancelled.
			_notificationModule.CancelAllLocalNotifications();
		}
	}
}
