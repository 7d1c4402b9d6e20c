/*
 * Shows a match notification made of a localized line and a cat picture chosen by NotifyType. Once
 * the panel's hide tween completes, it decides what the match scene does next. The type passed to
 * ShowPanel is kept so the completion handler can branch on it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotifyPanel : MonoBehaviour {
    public Text notifyLabel;
    public Image notifyCatSprite;

    private NotifyType notifyType;

    public NotifyPanel()
    {

    }

    public void ShowPanel(NotifyType notifyType)
    {
        this.notifyType = notifyType;

        // Each case sets a fixed pixel size for its own sprite; a type with no case keeps the
        // previous text and picture.
        switch (this.notifyType)
        {
            case NotifyType.Reshuffle:
                notifyLabel.text = Language.Get("NO_POSSIBLE_MOVES") + "!";
                notifyCatSprite.sprite = GameState.Instance.loadSprite("Materials/Notification/refresh_cat");
                notifyCatSprite.GetComponent<RectTransform>().sizeDelta = new Vector2(390, 607);
                break;

            case NotifyType.NoMovesLeft:
                notifyLabel.text = Language.Get("NO_MOVES_LEFT") + "!";
                notifyCatSprite.sprite = GameState.Instance.loadSprite("Materials/Notification/outtamoves_cat");
                notifyCatSprite.GetComponent<RectTransform>().sizeDelta = new Vector2(359, 513);
                break;

            case NotifyType.TimesUp:
                // The localized text can contain the HTML entity for an apostrophe, which is
                // turned back into a plain apostrophe.
                notifyLabel.text = Language.Get("TIMES_UP").Replace("&#39;", "'") + "!"; ;
                notifyCatSprite.sprite = GameState.Instance.loadSprite("Materials/Notification/timesup_cat");
                notifyCatSprite.GetComponent<RectTransform>().sizeDelta = new Vector2(359, 579);
                break;

            case NotifyType.ClosingTime:
                notifyLabel.text = Language.Get("CLOSING_TIME") + "!"; ;
                notifyCatSprite.sprite = GameState.Instance.loadSprite("Materials/Notification/closingtime_cat");
                notifyCatSprite.GetComponent<RectTransform>().sizeDelta = new Vector2(451, 605);
                break;
        }


        gameObject.SetActive(true);
    }

    private void OnNotifyHideTweenCompleted()
    {
        gameObject.SetActive(false);

        // Reshuffle reshuffles the tiles. Running out of moves or time shows the ClosingTime panel
        // when a special tile exists; that panel's own completion reaches the last branch, so the
        // turn is readied only after it. A -1 in either coordinate means no special tile was
        // found.
        if (notifyType == NotifyType.Reshuffle)
        {
            GameState.Instance.match3Scene.ReshuffleTiles();
        } else if (notifyType == NotifyType.NoMovesLeft || notifyType == NotifyType.TimesUp)
        {
            TilePoint specialTilePoint = GameState.Instance.match3Scene.FindSpecialTilePoint();

            if (specialTilePoint.x != -1 && specialTilePoint.y != -1)
            {
                ShowPanel(NotifyType.ClosingTime);
            } else
            {
                GameState.Instance.match3Scene.ReadyGameTurn(false);
            }
        } else
        {
            GameState.Instance.match3Scene.ReadyGameTurn(false);
        }
    }
}
