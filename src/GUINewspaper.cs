/*
 * Shows the in-game newspaper one entry per page, taken from NewspaperManager.Instance.News. Open
 * and OnChangePage pick an entry and start RefreshPage. RefreshPage asks NewspaperManager to load
 * the entry's pictures, polls its loading flags, and then fills one of three layout containers.
 * Collecting a reward goes through NewspaperManager; SendNewsUpdateRequest then re-requests the
 * news and moves to the next page. Once every entry's reward is picked up, it switches off the
 * building's finished display. Page state lives in the static currentPage and maxPages, so every
 * instance shares it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using Newtonsoft.Json;

using Alvario.Languages;

using UnityEngine;
using UnityEngine.Networking;


public class GUINewspaper : GUIBase {

	/// <summary>
	/// Set in Awake, so the instance that woke last is the one referenced here.
	/// </summary>
	public static GUINewspaper Instance;

	/// <summary>
	/// Widgets for the text layouts: layout 1 uses only the first picture and layout 2 the first
	/// two, both with the description label.
	/// </summary>
	[Serializable]
	public class Layout {
		public List<UITexture> texturePictures;
		public UILabel labelDescription;
	}

	/// <summary>
	/// Widgets for layout 3: one picture plus a fixed set of highscore rows; a ranking longer than
	/// the row list is cut off.
	/// </summary>
	[Serializable]
	public class LayoutHighscore {
		public List<UITexture> texturePictures;
		public List<GUIPonyHighscoreElement> highscoreElements;
	}

	[SerializeField]
	private UILabel labelLoading;

	[SerializeField]
	private UILabel header01;
	[SerializeField]
	private UILabel header02;

	[SerializeField]
	private UILabel labelDate;

	[SerializeField]
	private UIImageButton buttonReward;

	[SerializeField]
	private UILabel labelRewardAmount;

	[SerializeField]
	private UISprite spriteReward;

	[SerializeField]
	private UIButton buttonPayment;

	[SerializeField]
	private GameObject containerLayout01;

	[SerializeField]
	private GameObject containerLayout02;

	[SerializeField]
	private GameObject containerLayout03;

	[SerializeField]
	private Layout layout01;

	[SerializeField]
	private Layout layout02;

	[SerializeField]
	private LayoutHighscore layout03;

	/// <summary>
	/// Label text is wrapped between one of the opening colour tags below and this closing tag, so
	/// only that span takes the colour.
	/// </summary>
	private const string CloseColorTag = "[-]";
	private const string DefaultColorTag01 = "[434343]";
	private const string DefaultColorTag02 = "[002E4C]";
	/// <summary>
	/// 1-based page number, so page N shows News[N - 1]. It is static, so the value survives
	/// between openings, though Open resets it to 1.
	/// </summary>
	public static int currentPage = 1;
	/// <summary>
	/// Page count handed to the page input; Open sets it to the number of news entries, or to 1
	/// when there are none.
	/// </summary>
	public static int maxPages = 1;

	[SerializeField]
	private UINumberInput inputPage;

	private void Awake() {
		Instance = this;
	}
	
	public override void Open() {
		GameManager.ActualGameState = GameManager.GameState.Newspaper;
		base.Open();
		// Every opening starts again at the first page.
		currentPage = 1;
		// With no entries, or a null first entry, the page shows the no-news state and the input
		// allows just one page.
		if (NewspaperManager.Instance.News != null && NewspaperManager.Instance.News.Count > 0 && NewspaperManager.Instance.News[0] != null)
        {
            maxPages = NewspaperManager.Instance.News.Count;
            StartCoroutine(RefreshPage(NewspaperManager.Instance.News[0]));
        } else
        {
            maxPages = 1;
            StartCoroutine(RefreshPage(null));
		}
		// The callback is bound by method name, so renaming OnChangePage breaks page changes
		// without a compile error.
		inputPage.Initialize(new EventDelegate(this, "OnChangePage"), currentPage, maxPages, 1);
	}

	/// <summary>
	/// Fills the page for newsEntry, or shows the no-news state for null. The picture downloads run
	/// as coroutines on NewspaperManager. This coroutine waits on the manager's IsLoadingTexture
	/// flags before it reads LoadedTexture01 and LoadedTexture02.
	/// </summary>
	public IEnumerator RefreshPage(NewspaperManager.NewspaperEntry newsEntry) {
		if (newsEntry != null) {
			// These coroutines are tied to the manager's object rather than to this window.
			NewspaperManager.Instance.StartCoroutine(NewspaperManager.Instance.ShowTexture01Coroutine(newsEntry));
			NewspaperManager.Instance.StartCoroutine(NewspaperManager.Instance.ShowTexture02Coroutine(newsEntry));
		} else {
			// Clears the loading flags so nothing waits on downloads that were never started.
			NewspaperManager.Instance.IsLoadingTexture01 = false;
			NewspaperManager.Instance.IsLoadingTexture02 = false;
			containerLayout01.SetActive(false);
			containerLayout02.SetActive(false);
			containerLayout03.SetActive(false);
			labelLoading.text = TranslationManager.GetTranslation("newspaper_noNews");
		}
		
		// The date uses the system language's culture and falls back to English; if neither
		// culture is found, the date label is hidden. The "d" format gives that culture's short
		// date pattern.
		CultureInfo culture = LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage);
		if(culture == null) 
        {
			culture = LanguageHelper.GetDefaultCultureInfo(SystemLanguage.English);
		}
		
        if (culture != null)
        {
            labelDate.text = DefaultColorTag01 + System.DateTime.Now.ToString("d", culture) + CloseColorTag;
        } else
        {
            labelDate.gameObject.SetActive(false);
        }
		
		if (newsEntry == null) {
			header01.text = DefaultColorTag01 + TranslationManager.GetTranslation("newspaper_noNews") + CloseColorTag;
			header02.text = DefaultColorTag02 + TranslationManager.GetTranslation("newspaper_noNews") + CloseColorTag;
			buttonReward.isEnabled = false;
			buttonPayment.isEnabled = false;
			// The no-news page stops here, before the loading label and the reward buttons are
			// touched.
			yield break;
		} else {
			header01.text = DefaultColorTag01 + newsEntry.Header01 + CloseColorTag;
			header02.text = DefaultColorTag02 + newsEntry.Header02 + CloseColorTag;
		}
		
		// Everything is hidden while loading, so a previous entry's layout and highscore rows
		// don't show under the new headers.
		labelLoading.gameObject.SetActive(true);
		labelLoading.text = TranslationManager.GetTranslation("newspaper_loading");
		
		containerLayout01.SetActive(false);
		containerLayout02.SetActive(false);
		containerLayout03.SetActive(false);
		buttonReward.gameObject.SetActive(false);
		buttonPayment.gameObject.SetActive(false);
		
		foreach (GUIPonyHighscoreElement element in layout03.highscoreElements) {
			element.gameObject.SetActive(false);
		}
		
		// Polls every 0.1 s; the do-while waits at least once even if both pictures are already
		// loaded. There is no time limit, so the loop ends only when the manager clears both
		// flags.
		do {
			yield return new WaitForSeconds(0.1f);
		} while (NewspaperManager.Instance.IsLoadingTexture01 || NewspaperManager.Instance.IsLoadingTexture02);
		
		labelLoading.gameObject.SetActive(false);
		buttonReward.gameObject.SetActive(true);
		buttonPayment.gameObject.SetActive(true);
		
		// In each layout the reward shows Money with the coin icon when Money is non-zero, and
		// otherwise Coins with the diamond icon. The reward button is disabled once the reward is
		// picked up. A Layout value other than 1, 2 or 3 leaves all three containers hidden.
		if (newsEntry.Layout == 1) {
			containerLayout01.SetActive(true);
			containerLayout02.SetActive(false);
			containerLayout03.SetActive(false);
			
			layout01.texturePictures[0].mainTexture = newsEntry.LoadedTexture01;
			layout01.labelDescription.text = DefaultColorTag01 + newsEntry.Text + CloseColorTag;

			buttonReward.isEnabled = !newsEntry.PickedUpReward;
			
			if (newsEntry.Money != 0) {
				labelRewardAmount.text = newsEntry.Money.ToString();
				AtlasManager.SetIconAtlas("upcoin", ref spriteReward);
			} else {
				labelRewardAmount.text = newsEntry.Coins.ToString();
				AtlasManager.SetIconAtlas("Diamant", ref spriteReward);
			}
			
			buttonReward.isEnabled = !newsEntry.PickedUpReward;
			buttonReward.gameObject.GetComponent<UIImageButton>().isEnabled = !newsEntry.PickedUpReward;
			// The payment button shows only for Payment-type news.
			buttonPayment.gameObject.SetActive(newsEntry.Type == NewspaperManager.NewsType.Payment);
			
		} else if (newsEntry.Layout == 2) {
			containerLayout01.SetActive(false);
			containerLayout02.SetActive(true);
			containerLayout03.SetActive(false);
			
			layout02.texturePictures[0].mainTexture = newsEntry.LoadedTexture01;
			layout02.texturePictures[1].mainTexture = newsEntry.LoadedTexture02;
			layout02.labelDescription.text = DefaultColorTag01 + newsEntry.Text + CloseColorTag;
			
			buttonReward.isEnabled = !newsEntry.PickedUpReward;
			
			if (newsEntry.Money != 0) {
				labelRewardAmount.text = newsEntry.Money.ToString();
				AtlasManager.SetIconAtlas("upcoin", ref spriteReward);
			} else {
				labelRewardAmount.text = newsEntry.Coins.ToString();
				AtlasManager.SetIconAtlas("Diamant", ref spriteReward);
			}
			
			buttonReward.isEnabled = !newsEntry.PickedUpReward;
			buttonReward.gameObject.GetComponent<UIImageButton>().isEnabled = !newsEntry.PickedUpReward;
			buttonPayment.gameObject.SetActive(newsEntry.Type == NewspaperManager.NewsType.Payment);
			
		} else if (newsEntry.Layout == 3) {
			containerLayout01.SetActive(false);
			containerLayout02.SetActive(false);
			containerLayout03.SetActive(true);
			
			layout03.texturePictures[0].mainTexture = newsEntry.LoadedTexture01;
			
			// Fills rows in ranking order until the rows run out. Example: with 5 ranked entries
			// and 3 rows, rows 0 to 2 are filled; at i = 3 the index jumps to 5, so the loop ends.
			if (NewspaperManager.Instance.Ranking != null) {
				for (int i = 0; i < NewspaperManager.Instance.Ranking.Count; i++) {
					if (i < layout03.highscoreElements.Count) {
						layout03.highscoreElements[i].gameObject.SetActive(true);
						layout03.highscoreElements[i].Initialize(NewspaperManager.Instance.Ranking[i]);
					} else {
						i = NewspaperManager.Instance.Ranking.Count;
					}
				}
			}

			buttonReward.isEnabled = !newsEntry.PickedUpReward;

			if (newsEntry.Money != 0) {
				labelRewardAmount.text = newsEntry.Money.ToString();
				AtlasManager.SetIconAtlas("upcoin", ref spriteReward);
			} else {
				labelRewardAmount.text = newsEntry.Coins.ToString();
				AtlasManager.SetIconAtlas("Diamant", ref spriteReward);
			}
			
			buttonReward.isEnabled = !newsEntry.PickedUpReward;
			buttonReward.gameObject.GetComponent<UIImageButton>().isEnabled = !newsEntry.PickedUpReward;
			// Layout 3 never offers the payment button.
			buttonPayment.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Runs from the page input. Chosen page N shows News[N - 1]; a page past the end of the list,
	/// or a null entry, shows the no-news state. The call is ignored while the window is not active
	/// in the hierarchy.
	/// </summary>
	public void OnChangePage() {
		if (gameObject.activeInHierarchy) {
			currentPage = inputPage.ActualValue;
			if (NewspaperManager.Instance.News != null && NewspaperManager.Instance.News.Count >= currentPage && NewspaperManager.Instance.News[currentPage - 1] != null) {
				StartCoroutine(RefreshPage(NewspaperManager.Instance.News[(currentPage - 1)]));
			} else {
				StartCoroutine(RefreshPage(null));
			}
		}
	}
	
	/// <summary>
	/// Claims the current entry's reward, then refreshes the news and moves on one page.
	/// </summary>
	public void OnClickCollect() {
		NewspaperManager.Instance.GetNewspaperReward();
		StartCoroutine(SendNewsUpdateRequest());
	}

	public void OnClickPayment() {
		// Closes this window before the payment window opens.
		Close();
		GameManager.OpenPaymentWindow();
	}

	/// <summary>
	/// Requests fresh news, then waits a fixed second rather than for the response, so the refresh
	/// uses whatever the list holds at that point.
	/// </summary>
	public IEnumerator SendNewsUpdateRequest() {
		yield return new WaitForSeconds(0.1F);

		NetworkRequests.GetNewspaper();
        yield return new WaitForSeconds(1F);
        
        if (NewspaperManager.Instance.News != null && NewspaperManager.Instance.News.Count >= currentPage && NewspaperManager.Instance.News[currentPage - 1] != null) {
			// Advances one page and wraps to 1 after the last: with maxPages 3, page 3 goes to 1
			// and page 1 goes to 2. maxPages keeps the value set in Open.
			currentPage = (currentPage == maxPages ? 1 : currentPage + 1);
			inputPage.Initialize(new EventDelegate(this, "OnChangePage"), currentPage, maxPages, 1);
            StartCoroutine(RefreshPage(NewspaperManager.Instance.News[(currentPage - 1)]));
        } else {
            StartCoroutine(RefreshPage(null));
        }

         // Counts entries whose reward is picked up; when all are, the building's finished display
         // is switched off. An empty or null list stops before the count.
         int amount = 0;
        
        if (NewspaperManager.Instance.News == null || NewspaperManager.Instance.News.Count == 0)
            yield break;

        foreach (NewspaperManager.NewspaperEntry np in NewspaperManager.Instance.News)
        {
            if (np.PickedUpReward)
            {
                amount++;
            }
        }

        if (NewspaperManager.Instance.News.Count == amount) { BuildingNewspaper.Instance.SetFinishedDisplay(false); }
	}
}
