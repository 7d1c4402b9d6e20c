/*
 * Builds and maintains the inbox list. UpdateContent rebuilds one MessagePanel per entry in the
 * player's message data, and DeleteMessage removes one panel after MessagePanel's server delete
 * succeeds. OnRefreshClick starts a new fetch, which ends in UpdateContent or
 * OnRetrieveMessageError. The prefab object itself is used as the first row. It is therefore
 * skipped when rows are destroyed and only detached when its message is deleted, so it stays
 * available to clone from.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MessageMenu : Menu
{
    public Text titleLabel;

    public Text messageLabel;
    public Text fbidLabel;
    public GameObject messageScrollPanel;

    /// <summary>
    /// Rows keyed by message id. This is null until UpdateContent first runs, and
    /// OnRetrieveMessageError uses that to choose between a popup and inline text.
    /// </summary>
    public Dictionary<int, MessagePanel> messagePanels;
    public GameObject messagePanelPrefab;

    // *** INITIALIZATION METHODS ***

    public override void Init()
    {
        gameObject.SetActive(false);

        messageLabel.text = string.Empty;
        messageLabel.gameObject.SetActive(true);

        fbidLabel.gameObject.SetActive(false);

        messageScrollPanel.gameObject.SetActive(false);

        base.Init();
    }

    public void UpdateContent()
    {
        // Releases the blocker that OnRefreshClick raised with true.
        MenuManager.Instance.BlockerHideAll(false, true);

		Debug.Log("retrieve message done: " + MenuManager.Instance.blocker.isHidingAll);

        if (messagePanels == null)
        {
            messagePanels = new Dictionary<int, MessagePanel>();
        }
        else
        {
            // Old rows are destroyed before Clear, but the row that is the prefab itself is kept
            // because later rows are cloned from it.
            foreach (var panel in messagePanels)
            {
                if (panel.Value.gameObject != messagePanelPrefab)
                {
					Debug.Log("destroyed");
                    Destroy(panel.Value.gameObject);
                }
            }
            messagePanels.Clear();
        }

        int index = 0;

        foreach (var message in GameState.Instance.me.messageDatas)
        {
            MessagePanel panel;

            // Example: three messages give the prefab row for the first and two clones for the
            // rest.
            if (index == 0)
            {
                panel = messagePanelPrefab.GetComponent<MessagePanel>();
            } else
            {
                GameObject panelObject = Instantiate(messagePanelPrefab);
                panel = panelObject.GetComponent<MessagePanel>();
            }

            // Both clones and the reused prefab are re-parented here, so row order in the scroll
            // panel follows enumeration order.
            panel.transform.SetParent(messageScrollPanel.transform);
            messagePanels.Add(message.Key, panel);
            panel.Init(message.Key, message.Value);

            index++;
        }

		if (GameState.Instance.me.messageDatas.Count > 0)
		{
	        messageScrollPanel.gameObject.SetActive(true);
	        messageLabel.gameObject.SetActive(false);
	        fbidLabel.gameObject.SetActive(false);
		}
		else
		{
	        messageScrollPanel.gameObject.SetActive(false);

			messageLabel.text = Language.Get("NO_MESSAGE");
	        messageLabel.gameObject.SetActive(true);

	        // The id text is filled in, but the label stays hidden.
	        fbidLabel.text = "fbid: " + GameState.Instance.me.portalId;
	        fbidLabel.gameObject.SetActive(false);
		}
    }

    // *** ACTION METHODS ***

    public void DeleteMessage(int messageId)
    {
        // The indexer throws if the id has no row, so this must only follow a row that
        // UpdateContent built.
        MessagePanel panel = messagePanels[messageId];
        messagePanels.Remove(messageId);

        // The prefab row is detached rather than destroyed, so UpdateContent can still clone from
        // it.
        if(panel.gameObject != messagePanelPrefab)
        {
            Destroy(panel.gameObject);
        } else
        {
            panel.transform.SetParent(null);
        }
        
        GameState.Instance.daysScene.OnDeleteMessage(messageId);

        if (messagePanels.Count == 0)
        {
            messageScrollPanel.gameObject.SetActive(false);

			messageLabel.text = Language.Get("NO_MESSAGE") + ".";
            messageLabel.gameObject.SetActive(true);
        }
    }

    public void OnRefreshClick()
    {
        // The labels stay hidden while the fetch runs. RetrieveMessages runs only if the
        // connection check passes; otherwise OnRefreshMessageNoInternet releases the blocker.
        messageLabel.gameObject.SetActive(false);
        fbidLabel.gameObject.SetActive(false);

		MenuManager.Instance.BlockerHideAll(true, true);

		GameState.Instance.CheckInternetConnection(
            GameState.Instance.RetrieveMessages,
            null,
            null,
			OnRefreshMessageNoInternet
        );
    }

	private void OnRefreshMessageNoInternet()
	{
		MenuManager.Instance.BlockerHideAll(false, true);

		GameState.Instance.OnNoInternet();
	}

    public void OnCloseClick()
    {
        CloseMenu();
    }

    // *** DELEGATE METHODS ***
    private void OnHideTweenCompleted()
    {
        // Deactivates the menu first, then passes it to OnHideMenuFunc if one is set.
        gameObject.SetActive(false);

        if (OnHideMenuFunc != null)
        {
            OnHideMenuFunc(this);
        }
    }

    public void OnRetrieveMessageError()
    {
        // A non-null messagePanels means a list was already built, so a timeout popup is shown
        // over it. Before any list exists, the timeout text goes into messageLabel instead. In
        // both cases the list is hidden and the blocker released.
        if (messagePanels != null)
        {
            MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.ConnectionTimeout);
        } else
        {
            messageLabel.text = Language.Get("CONNECTION_TIMEOUT_MSG");
            messageLabel.gameObject.SetActive(true);

            fbidLabel.text = "fbid: " + GameState.Instance.me.portalId;
            fbidLabel.gameObject.SetActive(false);
        }

        messageScrollPanel.gameObject.SetActive(false);

        MenuManager.Instance.BlockerHideAll(false, true);
    }

    // *** LANGUAGE METHODS ***
    public void UpdateLocale()
    {
        titleLabel.text = Language.Get("MESSAGES");

        if (messagePanels != null)
        {
            foreach (var panel in messagePanels)
            {
                // Re-running Init with each row's stored id and data redraws its description in
                // the new language.
                panel.Value.Init(panel.Value.messageId, panel.Value.messageData);
            }
        }

		// A null message collection falls to the else branch and clears the label.
		if (GameState.Instance.me.messageDatas != null &&
		    GameState.Instance.me.messageDatas.Count == 0)
		{
			messageLabel.text = Language.Get("NO_MESSAGE") + ".";
		}
		else
		{
			messageLabel.text = string.Empty;
		}
    }
}
