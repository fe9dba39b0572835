using System.Collections.Generic;
using Alvario.Languages;
using UnityEngine;

/// <summary>
/// Search Menu in Profession Building
/// </summary>
public class GUISearchMenu : GUIBase
{
    #region Members

    /// <summary>
    /// Prefab
    /// </summary>
    public GUISearchMenuItem SearchMenuItemPrefab;

    /// <summary>
    /// Search input field
    /// </summary>
    public UIInput InputField;

    /// <summary>
    /// Search button
    /// </summary>
    public UIButton ButtonSearchSubmit;

    /// <summary>
    /// Container
    /// </summary>
    public UIGrid ScrollViewGrid;

    /// <summary>
    /// Error search label
    /// </summary>
    public UILabel LabelError;

    /// <summary>
    /// Button for friend suggestions
    /// </summary>
    public UIButton ButtonSuggestFriends;

    /// <summary>
    /// Label for friends management
    /// </summary>
    public UILabel LabelSuggestFriendsDescription;

    /// <summary>
    /// Search player management
    /// </summary>
    private List<GUISearchMenuItem> searchMenuItems = new List<GUISearchMenuItem>();

    #endregion Members

    #region Methods

    /// <summary>
    /// Assigns the validation to the input field
    /// </summary>
    private void Awake()
    {
        // Registered in Awake, so the filter applies from the very first keystroke.
        InputField.onValidate += Validate;
    }

    /// <summary>
    /// Validation of the string -> allows only correct name acc. to game conventions
    /// </summary>
    private char Validate(string text, int pos, char ch)
    {
        // Returning '\0' makes NGUI drop the typed character. Only letters, digits and '_' get
        // through.
        return char.IsLetterOrDigit(ch) || ch == '_' ? ch : '\0';
    }

    /// <summary>
    /// Searches an player by the entered name
    /// </summary>
    public void SearchPlayer()
    {
        // Names need at least 3 characters. Shorter input clears the old results and shows the
        // minimum length error instead of sending a request.
        if (!string.IsNullOrEmpty(InputField.value) && InputField.value.Length >= 3)
        {
            SearchManager.SearchPlayersRequest(InputField.value);
        }
        else
        {
            DestroyElements();
            LabelError.gameObject.SetActive(true);
            LabelError.text = TranslationManager.GetTranslation("popup_search_minimumStringLength");
        }
    }

    /// <summary>
    /// Shows the found player in in the search menu
    /// </summary>
    /// <param name="players">Found players</param>
    public void ShowPlayers(List<RelationsManager.RelatedPlayer> players)
    {
        // Old rows are removed first, so results from earlier searches never pile up in the grid.
        DestroyElements();
        // The suggestion description is hidden as soon as any answer arrives, even an empty one.
        LabelSuggestFriendsDescription.gameObject.SetActive(false);
        if (players != null && players.Count > 0)
        {
            bool isOdd = false;
            // At most 50 rows are built; any further players in the list are ignored.
            for (int i = 0; i < players.Count && i < 50; i++)
            {
                GUISearchMenuItem menuItem = Instantiate(SearchMenuItemPrefab.gameObject).GetComponent<GUISearchMenuItem>();
                // Setting the parent keeps the world scale, so the local scale is reset to take
                // the grid's scale.
                menuItem.transform.parent = ScrollViewGrid.transform;
                menuItem.transform.localScale = Vector3.one;
                menuItem.Initialize(players[i], isOdd);
                // Rows alternate their background colour, starting with the normal colour.
                isOdd = !isOdd;
                searchMenuItems.Add(menuItem);
            }
            LabelError.gameObject.SetActive(false);
            // The grid lays out the new rows on its next update.
            ScrollViewGrid.repositionNow = true;
        }
        else
        {
            LabelError.gameObject.SetActive(true);
            // An empty or null list shows this message instead of rows.
            LabelError.text = TranslationManager.GetTranslation("popup_search_noEntriesFound");
        }
    }

    /// <summary>
    /// Search for a friend suggestions
    /// </summary>
    public void OnClickFriendSuggestions()
    {
        SearchManager.GetRandomSearchSuggestionRequest();
    }

    /// <summary>
    /// Closes the window
    /// </summary>
    public void OnClickClose()
    {
        SearchManager.ClickClose();
    }

    /// <summary>
    /// Destroys all elements
    /// </summary>
    private void DestroyElements()
    {
        // Destroy takes effect at the end of the frame, but the list is cleared at once so it
        // never holds dying rows.
        searchMenuItems.ForEach(searchMenuItem =>
        {
            Destroy(searchMenuItem.gameObject);
        });
        searchMenuItems.Clear();
    }

    /// <summary>
    /// Closes the search menu
    /// </summary>
    public override void Close()
    {
        // Rows are removed on close, so the menu reopens with an empty list.
        DestroyElements();
        base.Close();
    }

    /// <summary>
    /// Set's the correct state which was clicked
    /// </summary>
    public override void Open()
    {
        // The suggestion button and its description appear only in Friends mode.
        bool friendsSuggestions = (SearchManager.ActualSearchMode == SearchManager.SearchMode.Friends);
        ButtonSuggestFriends.gameObject.SetActive(friendsSuggestions);
        LabelSuggestFriendsDescription.gameObject.SetActive(friendsSuggestions);
        LabelError.gameObject.SetActive(false);
        // The search field starts empty on every open.
        InputField.value = string.Empty;
        base.Open();
    }

    #endregion Methods
}
