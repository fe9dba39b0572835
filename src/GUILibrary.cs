/*
 * Library window with a main tab and a book tab. Initialize requests the overview for the library
 * building, opens the window, sets the game state and switches to the requested tab. Each tab
 * handler hides the other container, initializes its own content and restyles the tab headers
 * through SwitchToTab. Awake publishes the component through the static Instance property.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUILibrary : GUIBase
{
	public enum LibraryState
	{
		Book,
		Main
	}

	#region Unity UI Members
	// Zum allgemeinen Umschalten mit den Tabs
	[SerializeField]
	private GameObject containerMain;
	[SerializeField]
	private GameObject containerBook;
	[SerializeField]
	private UILabel labelHeader;
	[SerializeField]
	private GUILibraryMain main;
	[SerializeField]
	private GUILibraryBook book;
	//Für Tab-Design
	[SerializeField]
	private List<UISprite> tabContainer;
	[SerializeField]
	private List<UISprite> tabIcon;
	#endregion

	private LibraryState currentState = LibraryState.Main;

	public static GUILibrary Instance { get; set; }

	public void Initialize(LibraryState state = LibraryState.Main)
	{
		NetworkRequests.GetLibraryOverview(LibraryManager.LibraryBuilding.Data.ID.Value);
		this.Open();
		GameManager.ActualGameState = GameManager.GameState.Library;

		this.currentState = state;
		switch (state)
		{
			case LibraryState.Main:
				this.OnClickTabMain();
				break;
			case LibraryState.Book:
				this.OnClickTabBook();
				break;
		}

		// This runs after the tab switch, so with the Main state main.Initialize runs twice.
		this.main.Initialize();
	}

	public override void Close()
	{
		base.Close();
	}

	public void OnClickClose()
	{
		// The close button goes through GameManager.CloseOpenWindow instead of calling Close on
		// this window directly.
		GameManager.CloseOpenWindow();
	}

	/// <summary>
	/// Shows the tab with the mainpage of the library.
	/// </summary>
	public void OnClickTabMain()
	{
		this.currentState = LibraryState.Main;
		this.labelHeader.text = TranslationManager.GetTranslation("library");
		this.containerBook.SetActive(false);
		this.main.Initialize();
		this.containerMain.SetActive(true);
		this.SwitchToTab("TabMain");
	}

	/// <summary>
	/// Shows the tab with the book containing all library parts.
	/// </summary>
	public void OnClickTabBook()
	{
		this.currentState = LibraryState.Book;
		this.labelHeader.text = TranslationManager.GetTranslation("library");
		this.containerMain.SetActive(false);
		this.book.Initialize();
		this.containerBook.SetActive(true);
		this.SwitchToTab("TabBook");
	}

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Sets all tab-container active or de-active
	/// </summary>
	private void EnableAllTabs(bool enabled)
	{
		foreach (var container in this.tabContainer)
		{
			container.gameObject.SetActive(enabled);
		}
	}

	/// <summary>
	/// Activates/Deactivates the tab-container
	/// </summary>
	private bool SwitchToTab(string tabName)
	{
		var notFound = false;
		// Every tab container is activated first, so all headers are visible before being
		// restyled.
		this.EnableAllTabs(true);

		var x = 0;
		// tabContainer and tabIcon are paired by index, so tabIcon needs at least as many entries.
		while (x < this.tabContainer.Count)
		{
			var container = this.tabContainer[x];
			var icon = this.tabIcon[x];

			//Aktiviere Tab
			if (container.depth != 9 && container.name.Equals(tabName))
			{
				// The matching tab gets full scale, y 288, depths 11 and 12 and a white icon. A
				// matching container at depth 9 fits neither branch and keeps its look.
				// Non-matching tabs get 0.95 scale, y 285, depths 6 and 8 and a grey icon.
				container.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				container.gameObject.transform.localPosition = new Vector3(container.gameObject.transform.localPosition.x, 288, container.gameObject.transform.localPosition.z);
				container.spriteName = "window_tab_activ";
				container.depth = 11;
				icon.depth = 12;
				icon.color = Color.white;
				notFound = true;
			}
			else if (!container.name.Equals(tabName))
			{
				container.gameObject.transform.localScale = new Vector3(.95f, .95f, 1f);
				container.gameObject.transform.localPosition = new Vector3(container.gameObject.transform.localPosition.x, 285, container.gameObject.transform.localPosition.z);
				container.spriteName = "window_tab_inactiv";
				container.depth = 6;
				icon.depth = 8;
				icon.color = ColorConverter.HexToColor("#BDBDBD");
			}

			x++;
		}

		// Returns true when at least one container was styled as the active tab.
		return notFound;
	}
}
