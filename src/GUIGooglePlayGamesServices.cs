/*
 * Google Play Games button whose icon follows the sign-in state. FixedUpdate polls authentication
 * and redraws the icon whenever it changes. A click shows achievements when signed in, or starts
 * sign-in otherwise.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

public class GUIGooglePlayGamesServices : GUIBase
{
    public TweenPosition Tween;

    [SerializeField]
    private GameObject buttonGooglePlay;

    [SerializeField]
    private UISprite spriteIcon;

    private string loggedStatus;
    /// <summary>
    /// Last seen authentication state; a poll that differs from it triggers SetSprite.
    /// </summary>
    public bool gpgsAuth;

    private void Start()
    {
        this.buttonGooglePlay.SetActive(true);
    }

    public void FixedUpdate()
    {
        this.buttonGooglePlay.SetActive(true);

        if (PlayGamesPlatform.Instance.IsAuthenticated() != this.gpgsAuth)
        {
            this.gpgsAuth = PlayGamesPlatform.Instance.IsAuthenticated();
            SetSprite();
        }
    }

    public void SetSprite()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            this.loggedStatus = "blue";
        }
        else
        {
            this.loggedStatus = "gray";
        }
        // Yields btn_google_play_blue when signed in and btn_google_play_gray otherwise.
        this.spriteIcon.spriteName = "btn_google_play_" + this.loggedStatus;
    }

    public void OnClickElement()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
        else
        {
            PlayGamesPlatform.Instance.Authenticate(GameManager.instance.GooglePlayGamesSignInCallback, false);
        }
        // Redrawn right away; a sign-in that finishes later is picked up by the FixedUpdate poll.
        SetSprite();
    }
}
