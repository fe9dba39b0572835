/*
 * Reward card that asks FriendRewardManager to turn it when clicked. TurnCard receives the item
 * and amount, sets the icon and count, and runs the flip animation. Reset returns a turned card to
 * face-down and clickable.
 */
using System.Collections;
using UnityEngine;
using Alvario.Languages;

public class GUIFriendRewardCardElement : MonoBehaviour
{
    public bool IsTurned { get; private set; }

    [SerializeField]
    protected UISprite spriteBackground;

    [SerializeField]
    protected UISprite spriteIcon;

    [SerializeField]
    protected UILabel labelCount;

    [SerializeField]
    protected UIButtonRotation tweenRotation;

    /// <summary>
    /// Cached in Awake; used by Reset and the flip coroutine.
    /// </summary>
    private Transform trans { get; set; }

    protected void Awake()
    {
        this.trans = this.transform;
    }

    protected virtual void OnClick()
    {
        FriendRewardManager.TurnCardRequest(this);
    }

    public void Reset()
    {
        if (IsTurned)
        {
            this.IsTurned = false;
            this.tweenRotation.enabled = true;
            GetComponent<Collider>().enabled = true;
            this.trans.localEulerAngles = new Vector3(0, 180, 6);
            this.spriteBackground.gameObject.SetActive(true);
        }
    }

    public void TurnCard(int itemID, int amount)
    {
        this.IsTurned = true;
        AtlasManager.SetIconAtlas(FriendRewardManager.GetIconNameFromRewardID(itemID), ref this.spriteIcon);
        this.labelCount.text = amount.ToString("N0",
            LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

        // An inactive object cannot start a coroutine, so the card is marked turned with its icon
        // and count set, but its rotation is left unchanged.
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(TurnCardCoroutine());
        }
    }

    protected IEnumerator TurnCardCoroutine()
    {
        float timer = 1;

        this.tweenRotation.enabled = false;
        GetComponent<Collider>().enabled = false;
        this.trans.localEulerAngles = new Vector3(0, 180, 6);
        yield return null;

        // Starting from timer 1, the loop runs about 0.95 s, turning y by 180 and z by 6 degrees
        // per second, about 171 degrees in total. The background hides once timer reaches 0.51,
        // near halfway.
        while (timer > 0.05)
        {
            timer -= Time.deltaTime;
            this.trans.localEulerAngles -= new Vector3(0f, 180 * Time.deltaTime, 6 * Time.deltaTime);

            if (this.spriteBackground.gameObject.activeSelf && timer <= 0.51)
            {
                this.spriteBackground.gameObject.SetActive(false);
            }

            yield return null;
        }

        // Snaps the remaining few degrees to zero so the card always ends face-up, whatever the
        // frame timing.
        this.trans.localEulerAngles = Vector3.zero;
    }
}
