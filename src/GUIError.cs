/*
 * Shows a blocking error popup and runs the follow-up action for the chosen error type. Initialize
 * stores the type and sets the message and button text. OnClickConfirm closes the popup and then,
 * by the same type, restarts the network connection, opens the store and quits, quits, or opens
 * the support page. Types that can occur before translations are loaded fall back to built-in
 * English text.
 */
using System;

public class GUIError : GUIBase
{
    public enum ErrorType
    {
        InternetConnection,
        AppUpdate,
        Maintenance,
        DatabaseInaccessible,
        Ban,
        Exception,
        PaymentError
    }

    [UnityEngine.SerializeField]
    private UILabel labelDescription;

    [UnityEngine.SerializeField]
    private UILabel labelButton;

    [UnityEngine.SerializeField]
    private UIButton buttonClose;

    /// <summary>
    /// Set by Initialize and read by OnClickConfirm to choose the action.
    /// </summary>
    private ErrorType errorType;

    public void Initialize(ErrorType errorType)
    {
        this.Open();
        
        this.errorType = errorType;

        switch (errorType)
        {
            case ErrorType.InternetConnection:
                // Each ternary uses the built-in English text when TranslationManager is not yet
                // initialized.
                this.labelDescription.text = TranslationManager.IsInitialized ? TranslationManager.GetTranslation("popup_internetConnectionMissingAndroid") : "No internet connection! Try again? Please check your app settings for Internet usage permission.";
                this.labelButton.text = TranslationManager.IsInitialized ? TranslationManager.GetTranslation("Retry") : "Retry";
                // Hiding the close button leaves the confirm button as the only way out.
                this.buttonClose.gameObject.SetActive(false);
                break;
            case ErrorType.AppUpdate:
                // AppUpdate, Ban and PaymentError have no fallback text, so they need translations
                // already loaded.
                this.labelDescription.text = TranslationManager.GetTranslation("popup_appUpdate");
                this.labelButton.text = TranslationManager.GetTranslation("popup_appUpdateBtn");
                this.buttonClose.gameObject.SetActive(false);
                break;
            case ErrorType.Maintenance:
                this.labelDescription.text = TranslationManager.IsInitialized ? TranslationManager.GetTranslation("popup_serverMaintenance") : "The game is currently unavailable due to maintenance. Please try again later!";
                this.labelButton.text = TranslationManager.IsInitialized ? TranslationManager.GetTranslation("Retry") : "Retry";
                this.buttonClose.gameObject.SetActive(false);
                break;
            case ErrorType.DatabaseInaccessible:
                this.labelDescription.text = TranslationManager.IsInitialized ? TranslationManager.GetTranslation("popup_databaseInaccessible") : "The game is currently unavailable due to maintenance. Please try again later!";
                this.labelButton.text = TranslationManager.IsInitialized ? TranslationManager.GetTranslation("Retry") : "Retry";
                this.buttonClose.gameObject.SetActive(false);
                break;
            case ErrorType.Ban:
                this.labelDescription.text = TranslationManager.GetTranslation("popup_ban");
                this.labelButton.text = TranslationManager.GetTranslation("Okay");
                this.buttonClose.gameObject.SetActive(false);
                break;
            case ErrorType.Exception:
                this.labelDescription.text = TranslationManager.IsInitialized ? TranslationManager.GetTranslation("popup_exception") : "Sorry, something went wrong. Please restart your application!";
                this.labelButton.text = TranslationManager.IsInitialized ? TranslationManager.GetTranslation("quit") : "Quit";
                // Exception is the only type that shows the close button; PaymentError leaves it
                // as it was.
                this.buttonClose.gameObject.SetActive(true);
                break;
            case ErrorType.PaymentError:
                this.labelDescription.text = TranslationManager.GetTranslation("popup_paymentGoneWrong");
                this.labelButton.text = TranslationManager.GetTranslation("GoToSupport");
                break;
            default:
                // Any value outside the enum throws.
                throw new ArgumentOutOfRangeException("errorType", errorType, null);
        }
        
    }

    public void OnClickConfirm()
    {
        this.Close();

        switch (this.errorType)
        {
            case ErrorType.InternetConnection:
                // InternetConnection, Maintenance and DatabaseInaccessible all retry by restarting
                // the network manager.
                NetworkManager.Restart();

                break;
            case ErrorType.AppUpdate:
                // The store page opens before the app quits so the player can update.
                GameManager.OpenGameStorePage();

                UnityEngine.Application.Quit();

                break;
            case ErrorType.Maintenance:
                NetworkManager.Restart();

                break;
            case ErrorType.DatabaseInaccessible:
                NetworkManager.Restart();

                break;
            case ErrorType.Ban:

                UnityEngine.Application.Quit();

                break;
            case ErrorType.Exception:
                UnityEngine.Application.Quit();

                break;
            case ErrorType.PaymentError:
                OpenURLHelper.OpenURL("https://support.example/");
                this.Close();
                break;
        }
    }
}
