/*
 * Shows the announcements held in GameState one page at a time, with previous and next buttons, a
 * page counter, and a tap that opens the current page's link. ShowMenu resets the index and then
 * either shows the first page or, when the list is empty, shows a message chosen by the retrieval
 * state. The index changes only inside onShowAnnouncement, and both button handlers step it by one
 * through that method.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnnouncementMenu : Menu {
	public RawImage announcementTexture;

	public Button nextButton;
	public Button prevButton;

	public Text nextButtonText;
	public Text prevButtonText;
	public Text titleText;
	public Text pageText;
	public Text messageText;

	/// <summary>
	/// -1 means no page is shown, so OnAnnouncementClick does nothing while the list is empty.
	/// </summary>
	private int currentAnnouncementIndex;

	public override void ShowMenu(){
		GameState.Instance.isShownAnnouncement = true;
		currentAnnouncementIndex = -1;
		
		if(GameState.Instance.announcementConfigs.Count > 0) {
			onShowAnnouncement(0);
		} else {
			pageText.text = string.Empty;
			prevButton.interactable = false;
			nextButton.interactable = false;
			// Retrieved means the fetch finished with nothing in it. None falls back to the
			// timeout message, and any other state leaves the message blank.
			if(GameState.Instance.retrieveAnnouncementEnum == GameState.RetrieveAnnouncementEnum.Retrieved) {
				messageText.text = Language.Get("NO_ANNOUNCEMENT");
			} else if(GameState.Instance.retrieveAnnouncementEnum == GameState.RetrieveAnnouncementEnum.None) {
				messageText.text = Language.Get("CONNECTION_TIMEOUT_MSG");
			} else {
				messageText.text = string.Empty;
			}
			messageText.gameObject.SetActive(true);
		}
		base.ShowMenu();
	}

	private void onShowAnnouncement(int index) {
		// Out-of-range indexes are ignored, so a step past either end leaves the current page and
		// its buttons unchanged.
		if(index >= 0 && index < GameState.Instance.announcementConfigs.Count) {
			currentAnnouncementIndex = index;
			GameState.Instance.loadTexture(announcementTexture, GameState.Instance.announcementConfigs[currentAnnouncementIndex].attachmentUrl, false);
			messageText.text = Language.Get("LOADING") + "...";
			// The counter is shown 1-based. With 3 configs, index 2 shows "3/3" and also disables
			// Next below.
			pageText.text = (currentAnnouncementIndex + 1) + "/" + GameState.Instance.announcementConfigs.Count;
			if(currentAnnouncementIndex == 0) {
				prevButton.interactable = false;
			} else {
				prevButton.interactable = true;
			}
			if(currentAnnouncementIndex == GameState.Instance.announcementConfigs.Count - 1) {
				nextButton.interactable = false;
			} else {
				nextButton.interactable = true;
			}

			messageText.gameObject.SetActive(false);
		}
	}

	public void OnPrevButtonClick() {
		onShowAnnouncement(currentAnnouncementIndex - 1);
	}

	public void OnNextButtonClick() {
		onShowAnnouncement(currentAnnouncementIndex + 1);
	}

	public void OnAnnouncementClick() {
		if(currentAnnouncementIndex >= 0 && GameState.Instance.announcementConfigs[currentAnnouncementIndex].link != null) {
			Application.OpenURL(GameState.Instance.announcementConfigs[currentAnnouncementIndex].link);
		}
	}

	public void OnCloseClick(){
		CloseMenu();
	}

	public void UpdateLocale(){
		titleText.text = Language.Get("ANNOUNCEMENTS");
		prevButtonText.text = Language.Get("PREVIOUS_PAGE");
		nextButtonText.text = Language.Get("NEXT_PAGE");
	}
}
