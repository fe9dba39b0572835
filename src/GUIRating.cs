/*
 * Star-rating popup. Picking a star lights that star and all lower ones, then enables the rate
 * button. Rating opens the store page for a star index of 3 or more, and a feedback page
 * otherwise. Closing turns the popup off for good only when the never-again toggle is on.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIRating : GUIBase {

  // members
  [SerializeField] private UIToggle toggleNeverAgain;

  [SerializeField] private List<UIButton> starButtons;
  [SerializeField] private List<UISprite> starSprites;
  [SerializeField] private UIButton buttonRate;

  // fields
  private int starIndex;

  public override void Open() {
    
    base.Open();

    buttonRate.isEnabled = false;
    starIndex = -1;
    ChangeStars();

  }

  public void OnClickRate() {

    // Rating always turns the popup off for good, whichever page is opened.
    RatingManager.ShowRatingWindow = false;

    // Index 3 is the fourth star in the list, so the fourth star or higher leads to the store.
    if (starIndex >= 3) {

      GameManager.OpenGameStorePage();

    } else {

      OpenURLHelper.OpenURL("https://support.example/en/app_feedback/81");

    }

    Close();

  }

  public void OnClickStar() {

    buttonRate.isEnabled = true;
    // Finds the clicked button's position; if UIButton.current is not in the list, the result is
    // -1 and no star is lit.
    starIndex = starButtons.FindIndex(obj => {
      return obj == UIButton.current;
    });

    ChangeStars();

  }

  public void OnClickClose() {

    if (toggleNeverAgain.value) {

      RatingManager.ShowRatingWindow = false;

    }

    Close();

  }

  private void ChangeStars() {

    for (var i = 0; i < starSprites.Count; i++) {

      // Lights stars up to and including the index: index 2 lights stars 0, 1 and 2, and -1 lights
      // none.
      starSprites[i].enabled = i <= starIndex;

    }

  }

}
