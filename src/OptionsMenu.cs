/*
 * In-match options menu. It shows the scene's resource panel while open and hides it on close, and
 * its buttons restart the current day, open settings or ask to confirm exiting.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : Menu {
    public Text restartButtonText;
    public Text continueButonText;
    public Text exitStageButtonText;
    public Text settingsButtonText;
    public Button restartButton;
    public Text titleLabel;

    public override void ShowMenu()
    {
        restartButton.interactable = true;

        GameState.Instance.match3Scene.resourcePanel.gameObject.SetActive(true);

        base.ShowMenu();
    }

    public void ShowMenu(bool isPlayTween)
    {
        // Without the tween, the animator is disabled and the menu is snapped to the origin, with
        // the completion callback called by hand. This overload calls Menu's ShowMenu directly, so
        // it does not touch restartButton or the resource panel.
        if (!isPlayTween)
        {
            animator.enabled = false;
            GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            onShowMenuAnimationComplete();
        }

        base.ShowMenu();
    }

    public void OnContinueClick()
    {
        CloseMenu();
    }

    public override void CloseMenu()
    {
        if (canClose)
        {
            // Turning the animator back on lets the next show play its tween again.
            animator.enabled = true;

            GameState.Instance.match3Scene.resourcePanel.gameObject.SetActive(false);

            base.CloseMenu();
        }
    }

    public void OnRestartClick()
    {
        MenuManager.Instance.dayMenu.ShowMenu(GameState.Instance.currentDay);
    }

    public void OnSettingsClick()
    {
        MenuManager.Instance.settingsMenu.ShowMenu();
    }

    public void OnExitClick()
    {
        MenuManager.Instance.confirmationMenu.ShowMenu(ConfirmType.Exit);
    }

    public void UpdateLocale()
    {
        titleLabel.text = Language.Get("OPTIONS");
        restartButtonText.text = Language.Get("RESTART");
        continueButonText.text = Language.Get("CONTINUE");
        settingsButtonText.text = Language.Get("SETTINGS");
        exitStageButtonText.text = Language.Get("EXIT_STAGE");
    }
}
