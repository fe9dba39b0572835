/*
 * Reports sessions, level-ups, purchases and tutorial completion to the Tune SDK and Unity
 * Analytics, and does nothing when NetworkManager.IsDevServer is set. Initialize sets up Tune once
 * per run and sends a Login event. The level-up and payment triggers call Initialize first, so
 * setup happens on the first reported event. Each service call sits in its own try block, so an
 * exception from one is logged and does not stop the other.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;
using System;

public class MobileAppTrackingManager : MonoBehaviour
{
    /// <summary>
    /// Set only after Tune setup succeeds. If setup throws, the next call retries it and sends
    /// Login to Unity Analytics again.
    /// </summary>
    private static bool initialized = false;

    public static void Initialize()
    {
        if (initialized)
        {
            return;
        }

        try
        {
            // Returning inside the try leaves the whole method, so on the dev server the Unity
            // Analytics block below is skipped as well.
            if (NetworkManager.IsDevServer)
            {
                return;
            }

            TuneSDK.Tune.Init("YOUR_ADVERTISER_ID", "YOUR_CONVERSION_KEY");

            // Needs GameManager.Player to be loaded, since the player ID is the user key in both
            // services.
            TuneSDK.Tune.SetUserId(GameManager.Player.ID.ToString());
            TuneSDK.Tune.MeasureSession();
            initialized = true;
        }
        catch (Exception ex)
        {
            Debug.LogError("TUNE Initialization Error: " + ex.Message);
        }

        // Unity Analytics
        try
        {
            Analytics.SetUserId(GameManager.Player.ID.ToString());
            Analytics.CustomEvent("Login", new Dictionary<string, object>
            {
                { "Player ID", GameManager.Player.ID }
            });

        }
        catch (Exception ex)
        {
            Debug.LogError("Unity Analytics Initialization Error: " + ex.Message);
        }
    }

    public static void TriggerEventLevelUp(int level)
    {
        if (NetworkManager.IsDevServer)
        {
            return;
        }

        Initialize();

        try
        {
            TuneSDK.Tune.MeasureEvent(
                new TuneSDK.TuneEvent("level_achieved")
                {
                    level = level,
                }
            );
        }
        catch (Exception ex)
        {
            Debug.LogError("Tune LevelUp Event Error: " + ex.Message);
        }

        // Unity Analytics
        try
        {
            Analytics.CustomEvent("Level achieved", new Dictionary<string, object>
                {
                    { "Level", level }
                });
        }
        catch (Exception ex)
        {
            Debug.LogError("Unity Analytics LevelUp Error: " + ex.Message);
        }
    }

    public static void TriggerEventPayment(Product product)
    {
        if (NetworkManager.IsDevServer)
        {
            return;
        }

        Initialize();

        try
        {
            // localizedPrice is a decimal, and Tune takes revenue as a double.
            TuneSDK.Tune.MeasureEvent(
                new TuneSDK.TuneEvent("purchase")
                {
                    // Attributes of this particular purchase event
                    revenue = (Double)product.metadata.localizedPrice,
                    currencyCode = product.metadata.isoCurrencyCode,
                }
            );
        }
        catch (Exception ex)
        {
            Debug.LogError("TUNE Payment Error: " + ex.Message);
        }

        try
        {
            // Records the store transaction with its receipt, then sends a custom Purchase event
            // carrying the same fields.
            Analytics.Transaction(product.definition.id, product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.receipt, null);

            Analytics.CustomEvent("Purchase", new Dictionary<string, object>
                {
                    { "Product", product.definition.id },
                    { "Revenue", (Double)product.metadata.localizedPrice},
                    { "Currency code", product.metadata.isoCurrencyCode},
                    { "Receipt", product.receipt}
                });
        }
        catch (Exception ex)
        {
            Debug.LogError("Unity Analytics Payment Error: " + ex.Message);
        }
    }

    /// <summary>
    /// Unlike the other triggers, this one does not call Initialize and reports only to Tune.
    /// </summary>
    public static void TriggerEventTutorialFinished()
    {
        if (NetworkManager.IsDevServer)
        {
            return;
        }

        try
        {
            if (NetworkManager.IsDevServer)
            {
                return;
            }
            
            TuneSDK.Tune.MeasureEvent(
                new TuneSDK.TuneEvent
                {
                    name = "tutorial_complete",
                }
            );
        }
        catch (Exception ex)
        {
            Debug.LogError("TUNE Tutorial Error: " + ex.Message);
        }
    }
}
