/*
 * Exit confirmation menu with a promotional banner. It logs analytics events when shown and when
 * download is pressed, quits the application on exit and closes on cancel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PromoConfirmExitMenu : Menu
{
    public Text downloadButtonText;
    public Text exitButtonText;
    public Text cancelButtonText;

    public RawImage texture;
    public string gameExitBannerLink;
    public string gameExitBannerAttachment;

    public override void ShowMenu()
    {
        SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("action", "click_button", "confirm_exit");
        // The custom event is sent with an empty parameter dictionary.
        UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("confirm_exit", new Dictionary<string, object>
            {
            });

        base.ShowMenu();
    }

    public void OnDownloadClick()
    {
        UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("clicked_download", new Dictionary<string, object>
            {
            });

        SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("action", "click_button", "confirm_exit_menu_download_bg");

        // The banner link is used only when it is non-empty and the banner texture is loaded under
        // the attachment key; otherwise a fixed store page address is opened.
        if (gameExitBannerLink != null && gameExitBannerLink != string.Empty && GameState.Instance.textures.ContainsKey(gameExitBannerAttachment))
        {
            Application.OpenURL(gameExitBannerLink);
        } else
        {
            Application.OpenURL("market://details?id=com.calbevia.sushi");
        }
    }

    public void OnExitClick()
    {
        Application.Quit();
    }

    public void OnCancelClick()
    {
        CloseMenu();
    }

    public void UpdateLocale()
    {
        downloadButtonText.text = Language.Get("DOWNLOAD");
        exitButtonText.text = Language.Get("EXIT_GAME");
        cancelButtonText.text = Language.Get("CANCEL");
    }
}
