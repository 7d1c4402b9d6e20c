/*
 * Drives one inbox row. Init fills in the text and icon for the message type, and either button
 * starts deleting the message on the server. DeleteMessage locks both buttons and raises the
 * blocker, then the connection check leads to DoDeleteMessage posting to inbox/delete.
 * DeleteMessageCB unlocks the buttons; on success it applies the message's effect if the tick was
 * pressed, then tells MessageMenu to drop the row. Rewards and replies therefore happen only after
 * the server confirms deletion.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using SimpleJSON;


public class MessagePanel : MonoBehaviour
{
    public int messageId;
	/// <summary>
	/// Set by DeleteMessage and read in DeleteMessageCB, so the asynchronous reply knows whether
	/// tick (true) or cross (false) was pressed.
	/// </summary>
	private bool isDoAction;

    public MessageData messageData;

    public Button tickButton;
    public Button crossButton;
    public RawImage iconSprite;
    public Text descriptionLabel;

    public void Awake()
    {
       
    }

    public void OnTickButtonClick()
    {
        DeleteMessage(true);
    }
        
	public void AcceptRoadblockHelp()
	{
		// Help counts only for the day the player is currently stuck on; that day number is
		// carried in messageData.data.
		if (GameState.Instance.me.unlockedDay == messageData.data) {
			List<string> list = GameState.Instance.me.GetRoadBlockData (messageData.data);
			// At most three helpers are recorded, and a friend already in the list is not added
			// twice. Example: a list of two other ids gets this friend added, saved and reported
			// to the days scene, while a full list of three changes nothing.
			if(list == null || list.Count < 3)
			{
				bool found = false;
				if(list != null)
				{
					int count = list.Count;
					for (int i = 0; i < count; i++)
					{
						if(messageData.friendId.Equals(list[i]))
						{
							found = true;
							break;
						}
					}
				}

				if(!found)
				{
					GameState.Instance.me.SetRoadBlockData(messageData.data, messageData.friendId); 
					GameState.Instance.SaveDataToServer(SaveDataType.USER);
					GameState.Instance.daysScene.AcceptRoadBlockHelp(messageData.data);
				}
			}
		}
	}

	public void AcceptEnergy()
	{
		// Always adds one energy; messageData.data is not used here.
		GameState.Instance.me.SetEnergy(GameState.Instance.me.energy+1);
		GameState.Instance.SaveDataToServer(SaveDataType.USER);
	}

	public void AcceptDiamonds()
	{
		GameState.Instance.me.SetDiamond(GameState.Instance.me.diamond+messageData.data);
		// The overwrite flag is cleared, and the save uses the IRREPLACEABLE type, unlike the USER
		// saves made by the other rewards.
		GameState.Instance.askedToOverwriteData = false;
		GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE);
	}

	public void AcceptCoins()
	{
		GameState.Instance.me.SetZeny(GameState.Instance.me.zeny+messageData.data);
		GameState.Instance.SaveDataToServer(SaveDataType.USER);
	}

    /// <summary>
    /// Answers a road-block request by sending ROAD_BLOCK_ACCEPT back to the sender with the same
    /// data value.
    /// </summary>
    private void SendAgreeToHelpMessage()
    {
        WWWForm form = new WWWForm();

        form.AddField("sender_id", GameState.Instance.me.portalId);
        form.AddField("receiver_id", messageData.friendId);
        form.AddField("message_type", (int) MessageType.ROAD_BLOCK_ACCEPT);

        form.AddField("data", messageData.data);

        NetworkManager.CallServerPost(
            "inbox/send",
			form,
            SendAgreeToHelpMessageCB,
            GameState.Instance.OnNoInternet
            );
    }

	/// <summary>
	/// Sends ENERGY_ACCEPT to the requesting friend with data 0, reusing the road-block reply
	/// callback.
	/// </summary>
	private void SendEnergyMessage()
	{
		WWWForm form = new WWWForm();
		
		form.AddField("sender_id", GameState.Instance.me.portalId);
		form.AddField("receiver_id", messageData.friendId);
		form.AddField("message_type", (int) MessageType.ENERGY_ACCEPT);
		form.AddField("data", 0);
		
		NetworkManager.CallServerPost(
			"inbox/send",
			form,
			SendAgreeToHelpMessageCB,
			GameState.Instance.OnNoInternet
			);
	}

    /// <summary>
    /// Shared reply handler. It releases the blocker and shows a server error if CheckError returns
    /// text; success needs no further step.
    /// </summary>
    public void SendAgreeToHelpMessageCB(string res)
    {
		MenuManager.Instance.BlockerHideAll(false, true);

        JSONNode N = JSON.Parse(res);
        string err = NetworkManager.CheckError(N);

        if (err == null)
        {

        }
        else
        {
            MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.ServerError, err);
        }
    }

    public void OnCrossButtonClick()
    {
        DeleteMessage(false);
    }

    private void DeleteMessage(bool isDoAction)
    {
        this.isDoAction = isDoAction;

        // The buttons stay locked until DeleteMessageCB, OnDeleteMessageError or
        // OnDeleteMessageNoInternet runs, so a second delete request for the same row cannot
        // start.
        tickButton.interactable = false;
        crossButton.interactable = false;

		MenuManager.Instance.BlockerHideAll(true, true);

		GameState.Instance.CheckInternetConnection(
			DoDeleteMessage,
			null,
			null,
			OnDeleteMessageNoInternet
		);
    }

	private void DoDeleteMessage()
	{
		WWWForm form = new WWWForm();

		form.AddField("message_id", messageId);
		form.AddField("receiver_id", GameState.Instance.me.portalId);
		
		NetworkManager.CallServerPost(
			"inbox/delete",
			form,
			DeleteMessageCB, 
			OnDeleteMessageError
		);
	}

	/// <summary>
	/// Unlocks the buttons and releases the blocker, as the error path does, then hands off to the
	/// shared no-internet handling.
	/// </summary>
	private void OnDeleteMessageNoInternet()
	{
		tickButton.interactable = true;
		crossButton.interactable = true;
		
		MenuManager.Instance.BlockerHideAll(false, true);
		
		GameState.Instance.OnNoInternet();
	}

    // *** DELEGATE METHODS ***
    private void DeleteMessageCB(string res)
    {
        tickButton.interactable = true;
        crossButton.interactable = true;

		MenuManager.Instance.BlockerHideAll(false, true);

        JSONNode N = JSON.Parse(res);

        string err = NetworkManager.CheckError(N);

        if (err == null)
        {
            // A cross press skips this block, so the message is removed with no effect. Types
            // without a case here also apply nothing.
            if (isDoAction)
            {
				switch(messageData.messageDataType)
				{
	                case MessageDataType.ROADBLOCK_ACCEPT:
	                    AcceptRoadblockHelp();
	                    break;
					case MessageDataType.ROADBLOCK_REQUEST:
						SendAgreeToHelpMessage();
						break;
					case MessageDataType.ENERGY_ACCEPT:
						AcceptEnergy();
						break;
					case MessageDataType.ENERGY_REQUEST:
						SendEnergyMessage();
						break;

					// Every diamond type, ranking prizes included, adds messageData.data diamonds;
					// the coin cases below do the same for coins.
					case MessageDataType.GIVE_DIAMONDS:
					case MessageDataType.RANKING_FIRST_PRIZE_DIAMOND:
					case MessageDataType.RANKING_SECOND_PRIZE_DIAMOND:
					case MessageDataType.RANKING_THIRD_PRIZE_DIAMOND:
						AcceptDiamonds();
						break;
					
					case MessageDataType.GIVE_COINS:
					case MessageDataType.RANKING_FIRST_PRIZE_COIN:
					case MessageDataType.RANKING_SECOND_PRIZE_COIN:
					case MessageDataType.RANKING_THIRD_PRIZE_COIN:
						AcceptCoins();
						break;
				}
            }

            // Runs for both accept and dismiss. On a server error the row stays in place.
            MenuManager.Instance.messageMenu.DeleteMessage(messageId);
        }
        else
        {
            MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.ServerError, err);
        }
    }

    /// <summary>
    /// The delete request timed out: the buttons are unlocked, a timeout popup is shown and the row
    /// is kept.
    /// </summary>
    private void OnDeleteMessageError()
    {
        tickButton.interactable = true;
        crossButton.interactable = true;

		MenuManager.Instance.BlockerHideAll(false, true);

        MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.ConnectionTimeout);
    }

    // *** INITIALIZATION METHODS ***
    public void Init(int messageId, MessageData messageData)
    {
        this.messageId = messageId;
        this.messageData = messageData;

        // Resets the scale because re-parenting a clone under the scroll panel can leave it with a
        // different local scale.
        GetComponent<RectTransform>().localScale = Vector3.one;

		FBFriend friend = null;

		// A friend missing from installedFriends gives an empty name in the text and no picture.
		if (GameState.Instance.installedFriends.ContainsKey(messageData.friendId))
		{
			friend = GameState.Instance.installedFriends[messageData.friendId];
		}

        switch (messageData.messageDataType)
        {
			// Friend-related types insert the friend's name, while gift and ranking types insert
			// the formatted amount and the localized currency name. A type with no case keeps the
			// label's previous text.
			case MessageDataType.ROADBLOCK_ACCEPT:
				descriptionLabel.text = string.Format(Language.Get("ACCEPT_FRIEND_HELP_MSG"), friend != null ? friend.name : string.Empty);
				break;
			case MessageDataType.ROADBLOCK_REQUEST:
				descriptionLabel.text = string.Format(Language.Get("ACCEPT_HELP_FRIEND_MSG"), friend != null ? friend.name : string.Empty);
				break;

			case MessageDataType.ENERGY_ACCEPT:
				descriptionLabel.text = string.Format(Language.Get("ACCEPT_RECEIVE_ENERGY_MSG"), friend != null ? friend.name : string.Empty);
				break;
			case MessageDataType.ENERGY_REQUEST:
				descriptionLabel.text = string.Format(Language.Get("ACCEPT_SEND_ENERGY_MSG"), friend != null ? friend.name : string.Empty);
				break;

			case MessageDataType.GIVE_DIAMONDS:
				descriptionLabel.text = string.Format(Language.Get("ACCEPT_RECEIVE_CALBEVIA_MSG"), GameUtil.FormatInteger(messageData.data), Language.Get("DIAMOND"));
				break;
			case MessageDataType.GIVE_COINS:
				descriptionLabel.text = string.Format(Language.Get("ACCEPT_RECEIVE_CALBEVIA_MSG"), GameUtil.FormatInteger(messageData.data), Language.Get("COIN"));
				break;

			case MessageDataType.RANKING_FIRST_PRIZE_DIAMOND:
				descriptionLabel.text = string.Format(Language.Get("RANKING_FIRST_PRIZE"), GameUtil.FormatInteger(messageData.data), Language.Get("DIAMOND"));
				break;
			case MessageDataType.RANKING_SECOND_PRIZE_DIAMOND:
				descriptionLabel.text = string.Format(Language.Get("RANKING_SECOND_PRIZE"), GameUtil.FormatInteger(messageData.data), Language.Get("DIAMOND"));
				break;
			case MessageDataType.RANKING_THIRD_PRIZE_DIAMOND:
				descriptionLabel.text = string.Format(Language.Get("RANKING_THIRD_PRIZE"), GameUtil.FormatInteger(messageData.data), Language.Get("DIAMOND"));
				break;
			case MessageDataType.RANKING_FIRST_PRIZE_COIN:
				descriptionLabel.text = string.Format(Language.Get("RANKING_FIRST_PRIZE"), GameUtil.FormatInteger(messageData.data), Language.Get("COIN"));
				break;
			case MessageDataType.RANKING_SECOND_PRIZE_COIN:
				descriptionLabel.text = string.Format(Language.Get("RANKING_SECOND_PRIZE"), GameUtil.FormatInteger(messageData.data), Language.Get("COIN"));
				break;
			case MessageDataType.RANKING_THIRD_PRIZE_COIN:
				descriptionLabel.text = string.Format(Language.Get("RANKING_THIRD_PRIZE"), GameUtil.FormatInteger(messageData.data), Language.Get("COIN"));
				break;
        }

        tickButton.interactable = true;
        crossButton.interactable = true;

		// Friend id "1" gets a fixed rewards icon and has its cross hidden, so that message can
		// only be accepted.
		if(messageData.friendId.Equals("1"))
		{
			GameState.Instance.loadTexture(iconSprite, "Materials/Icons/syderex_rewards", true);
			crossButton.gameObject.SetActive(false);
		}
		else
		{
			if (friend != null)
			{
		        GameState.Instance.loadTexture(iconSprite, friend.pictureURL, false);
			}
			crossButton.gameObject.SetActive(true);
		}
    }
}
