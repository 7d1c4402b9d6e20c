/*
 * Runs the character-creation screen, where the player picks a male or female character and
 * confirms the choice. OnSceneReady preselects male without prompting, and the two selection
 * handlers then swap which side looks chosen while recording the pick in genderSelected. The
 * confirm button or a button tap opens the shared confirm menu with that gender.
 * ConfirmCreateCharacter applies the gender, equips the matching starter gacha, saves the user
 * data to the server and moves to the days scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreationScene : Scene
{
    public const string SCENE_NAME = "Creation";

    public Text titleLabel;
    public Text confirmButtonText;
    public Button confirmButton;

    public GameObject maleSelectedGO;
    public GameObject maleShadowGO;
    public Button maleButton;
    public Image maleButtonSprite;

    public GameObject femaleSelectedGO;
    public GameObject femaleShadowGO;
    public Button femaleButton;
    public Image femaleButtonSprite;

    /// <summary>
    /// Holds GameState.MALE or GameState.FEMALE, whichever selection handler ran last; OnSceneReady
    /// sets it to male before any input.
    /// </summary>
    private int genderSelected;

    /// <summary>
    /// The scene object starts inactive.
    /// </summary>
    void Awake() {
        sceneName = SCENE_NAME;
        musicVolume = 0.2f;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears every callback hook on the shared singletons, so no handler still pointing at another
    /// scene's objects is invoked while this scene runs.
    /// </summary>
    public override void StartScene() {
        base.StartScene();
        GameState.Instance.OnRetrieveFBFriendsFunc = null;
        GameState.Instance.OnKonbiniLoginSuccessCBFunc = null;
        GameState.Instance.OnLoadServerDataFunc = null;
        GameState.Instance.UpdateZenyAmountDisplayFunc = null;
        GameState.Instance.UpdateDiamondAmountDisplayFunc = null;
        GameState.Instance.UpdateEnergyAmountDisplayFunc = null;
        GameState.Instance.UpdateEnergyTickDisplayFunc = null;
        MenuManager.Instance.dayCompletedRewardMenu.OnMenuCloseFunc = null;
        MenuManager.Instance.syderexRewardMenu.OnMenuCloseFunc = null;
        MenuManager.Instance.syderexRewardMenu.ShowCalbeviaUIFunc = null;
        MenuManager.Instance.rankingWinMenu.OnMenuCloseFunc = null;
        MenuManager.Instance.friendsMenu.OnInvitedFriendCBFunc = null;
        MenuManager.Instance.gachaMenu.UpdateAvatarFunc = null;
        MenuManager.Instance.gachaMenu.HireGachaFunc = null;
        MenuManager.Instance.purchaseDiamondMenu.DoFriendsButtonClickFunc = null;
        MenuManager.Instance.confirmUpgradeMenu.OnConfirmUpgradeTileFunc = null;
        MenuManager.Instance.videoRewardMenu.ClaimVideoAdGetGachaFunc = null;
        MenuManager.Instance.confirmMenu.OnPurchasePowerupFunc = null;
        IAPManager.Instance.OnBillerReadyCBFunc = null;
        IAPManager.Instance.OnPurchasedFunc = null;
        ControlManager.Instance.OnMouseDownFunc = null;
        ControlManager.Instance.OnMouseUpFunc = null;
        Calbevia.Instance.OnRetrieveServerData = null;
        Calbevia.Instance.OnCloseFunc = null;
        Calbevia.Instance.OnUserNotFoundErrorFunc = null;
        Calbevia.Instance.OnNotifyCountUpdateFunc = null;
    }

    public override void OnSceneReady() {
        base.OnSceneReady();

        AudioManager.Instance.FadeInBgm("levelselect_bgm", musicVolume);

        MenuManager.Instance.saveNotifyLabel.gameObject.SetActive(false);
        // Passing false shows male as the default selection without opening the confirm menu.
        OnMaleButtonClicked(false);
    }

    /// <summary>
    /// Destroys the scene object along with the base class's uiPanel and scenePanel.
    /// </summary>
    public override void EndScene() {
        base.EndScene();

        GameObject.Destroy(gameObject);
        GameObject.Destroy(uiPanel);
        GameObject.Destroy(scenePanel);
    }

    public void OnSettingsButtonClick() {
        MenuManager.Instance.settingsMenu.ShowMenu();
    }

    #region Selections
    /// <summary>
    /// The chosen side is shown selected and its button is disabled and dimmed to 0.4 alpha; the
    /// other side gets its shadow back and a fully opaque, clickable button. The confirm menu opens
    /// only when isClicked is true.
    /// </summary>
    public void OnMaleButtonClicked(bool isClicked) {
        genderSelected = GameState.MALE;
        maleSelectedGO.SetActive(true);
        maleShadowGO.SetActive(false);
        maleButton.interactable = false;
        maleButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.4f);
        maleButtonSprite.color = new Color(1f, 1f, 1f, 0.4f);

        femaleSelectedGO.SetActive(false);
        femaleShadowGO.SetActive(true);
        femaleButton.interactable = true;
        femaleButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        femaleButtonSprite.color = new Color(1f, 1f, 1f, 1f);

        if(isClicked) {
            MenuManager.Instance.confirmMenu.ShowMenu(ConfirmMenuType.ConfirmCreation, GameState.MALE, true);
        }
    }

    /// <summary>
    /// Mirror of OnMaleButtonClicked with the sides swapped.
    /// </summary>
    public void OnFemaleButtonClicked(bool isClicked) {
        genderSelected = GameState.FEMALE;
        femaleSelectedGO.SetActive(true);
        femaleShadowGO.SetActive(false);
        femaleButton.interactable = false;
        femaleButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.4f);
        femaleButtonSprite.color = new Color(1f, 1f, 1f, 0.4f);

        maleSelectedGO.SetActive(false);
        maleShadowGO.SetActive(true);
        maleButton.interactable = true;
        maleButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        maleButtonSprite.color = new Color(1f, 1f, 1f, 1f);

        if (isClicked) {
            MenuManager.Instance.confirmMenu.ShowMenu(ConfirmMenuType.ConfirmCreation, GameState.FEMALE, true);
        }
    }

    /// <summary>
    /// Reuses the last selection rather than taking a parameter.
    /// </summary>
    public void OnConfirmButtonClicked() {
        MenuManager.Instance.confirmMenu.ShowMenu(ConfirmMenuType.ConfirmCreation, genderSelected, true);
    }

    /// <summary>
    /// The gender is set before the save, so the saved user data includes it.
    /// </summary>
    public void ConfirmCreateCharacter() {
        GameState.Instance.me.SetPlayerGender(genderSelected);
        // Any value other than MALE falls through to the female starter gacha.
        if (genderSelected == GameState.MALE) {
            GameState.Instance.me.EquipGacha(GachaConfigId.PartTimer);
        } else {
            GameState.Instance.me.EquipGacha(GachaConfigId.PartTimeGirl);
        }
        GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
        GameState.Instance.GoToScene(GameState.Instance.daysScene);
    }
    #endregion

    public override void UpdateLocale() {
		titleLabel.text = Language.Get("CREATE_YOUR_CHARACTER");
        confirmButtonText.text = Language.Get("CONFIRM");
	}
}
