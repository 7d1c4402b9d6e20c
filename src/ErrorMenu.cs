/*
 * Fills one reusable error popup from an ErrorMsgType and shows it through the Menu base. Each
 * type picks a localized title and description. ServerError and FacebookError also splice the
 * caller's message into the description and swap the single next button for a second next button
 * plus a support button. Every other type shows only the single next button.
 */
using UnityEngine;
using UnityEngine.UI;

public enum ErrorMsgType
{
    ServerError,
    FacebookError,
    BeachAreaLocked,
    WinterAreaLocked,
    CalbeviaUserNotFound,
    ConnectionTimeout
}

public class ErrorMenu : Menu
{
	// UI
	public Text titleLabel, descriptionLabel, nextButtonText, nextButton2Text, supportButtonText;
	public Button nextButton, nextButton2, supportButton;

	/// <summary>
	/// errorMsg fills the format placeholder only for ServerError and FacebookError; the other
	/// cases ignore it, and a null errorMsg formats as empty text.
	/// </summary>
	public void ShowMenu(ErrorMsgType errorMsgType, string errorMsg = null)
	{
		bool isShowSupport = false;

		switch(errorMsgType)
		{
		case ErrorMsgType.ServerError:
			titleLabel.text = Language.Get("ERROR");
			descriptionLabel.text = string.Format(Language.Get("SERVER_ERROR_REASON"), errorMsg);
			isShowSupport = true;
			break;
		case ErrorMsgType.FacebookError:
			titleLabel.text = Language.Get("ERROR");
			descriptionLabel.text = string.Format(Language.Get("FACEBOOK_ERROR_REASON"), errorMsg);
			isShowSupport = true;
			break;
        case ErrorMsgType.BeachAreaLocked:
            titleLabel.text = Language.Get("AREA_LOCKED");
            descriptionLabel.text = Language.Get("CLEAR_STAGE_TO_UNLOCK_BEACH_AREA");
            break;
        case ErrorMsgType.WinterAreaLocked:
            titleLabel.text = Language.Get("AREA_LOCKED");
            descriptionLabel.text = Language.Get("CLEAR_STAGE_TO_UNLOCK_WINTER_AREA");
            break;
        case ErrorMsgType.CalbeviaUserNotFound:
            titleLabel.text = Language.Get("ERROR");
            descriptionLabel.text = Language.Get("PLEASE_LOGIN_AGAIN");
            break;
        case ErrorMsgType.ConnectionTimeout:
            titleLabel.text = Language.Get("ERROR");
            descriptionLabel.text = Language.Get("CONNECTION_TIMEOUT_MSG");
            break;
		}

		// Update bottom buttons
		if(isShowSupport)
		{
			nextButton.gameObject.SetActive(false);
			nextButton2.gameObject.SetActive(true);
			supportButton.gameObject.SetActive(true);
		}
		else
		{
			nextButton.gameObject.SetActive(true);
			nextButton2.gameObject.SetActive(false);
			supportButton.gameObject.SetActive(false);
		}

		base.ShowMenu();
	}
	
	public void OnCloseClick()
	{
		CloseMenu();
	}

	public void OnSupportClick()
	{
		Application.OpenURL("https://support.example/");
	}

	void OnShowTweenCompleted()
	{
		canClose = true;
	}

	/// <summary>
	/// Only the next button's text is relocalized here; the title and description are rebuilt from
	/// Language on each ShowMenu call.
	/// </summary>
	public void UpdateLocale()
	{
		nextButtonText.text = Language.Get("NEXT");
	}
}
