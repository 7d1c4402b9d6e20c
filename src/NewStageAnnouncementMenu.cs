/*
 * Announces new stages; showing it marks the announcement as seen in player state before the
 * normal menu display runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewStageAnnouncementMenu : Menu
{
    public Text menuLabel;

    public override void ShowMenu()
    {
        GameState.Instance.me.SetShownNewStageAnnouncement(true);

        base.ShowMenu();
    }

    public void OnCloseClick()
    {
        CloseMenu();
    }

    public void UpdateLocale()
    {
        menuLabel.text = Language.Get("NEW_STAGES") + "!";
    }
}
