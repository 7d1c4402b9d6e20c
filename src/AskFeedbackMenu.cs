/*
 * Offers a 100-diamond reward for sending feedback by email. Accepting sets the ask-rating flag,
 * adds the diamonds, closes the menu and saves, then after one second opens a mailto link and
 * shows the thanks menu. Declining or closing also sets the flag and saves user data, but only
 * while canClose is true.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class AskFeedbackMenu : Menu {
	public Text titleLabel;
	public Text descriptionLabel;

	public Text yesButtonText;
	public Text noButtonText;
	
	public void OnFeedbackButtonClicks(){
		// Started on GameState so closing this menu does not cancel the delayed email step.
		GameState.Instance.StartCoroutine(doShowFeedbackEmail());	
	}

	IEnumerator doShowFeedbackEmail(){
		GameState.Instance.me.SetIsAskRating(1);		
		//Add 100 diamonds to reward the feedback
		GameState.Instance.me.SetDiamond(GameState.Instance.me.diamond + 100);
		
		// When canClose is true, this close also saves USER data before the IRREPLACEABLE save
		// below.
		CloseMenu();

		GameState.Instance.askedToOverwriteData = false;
		GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE, true);

		yield return new WaitForSeconds(1.0f);
		SendEmail("support@syderex.com", Language.Get("FEEDBACK_EMAIL_SUBJECT"), Language.Get("FEEDBACK_EMAIL_BODY"));
		
		GameState.Instance.me.SetShowRewardMsgForRating(GameState.SHOW_REWARD_MSG_FOR_FEEDBACK);
		MenuManager.Instance.thanksMenu.ShowMenu(ThanksEnum.GiveFeedbackDiamonds, 100);
	}

	public void OnNoButtonClick(){
		CloseMenu();
	}

	public override void CloseMenu(){
		if(canClose) {
			base.CloseMenu();
			GameState.Instance.me.SetIsAskRating(1);
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
		}
	}
	
	public void SendEmail(string email, string subject, string body){
		// Subject and body are escaped separately, so characters such as & or ? inside them cannot
		// break the mailto query.
		subject = MyEscapeURL(subject);
		body = MyEscapeURL(body);
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}
	
	public string MyEscapeURL(string url){
		// EscapeURL encodes a space as '+', which a mailto body shows literally, so each '+'
		// becomes %20. For example, "Hi there" turns into "Hi%20there". A literal plus sign is
		// already encoded as %2B and is left alone.
		return WWW.EscapeURL(url).Replace("+","%20");
	}
	
	public void UpdateLocale(){
		titleLabel.text = Language.Get("ENJOYING_APP");
		// The {0} slot in the localized text receives two line breaks.
		descriptionLabel.text = string.Format(Language.Get("FEEDBACK_DESCRIPTION_NEW"), "\n\n");
		yesButtonText.text = Language.Get("OK_SURE");
		noButtonText.text = Language.Get("NO_THANKS");
	}
}
