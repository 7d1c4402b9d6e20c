/*
 * Demo component that sets up the Calbevia singleton on start: it initializes landscape mode,
 * wires the login, server-data and Facebook-login callbacks, sets English as the locale, and opens
 * the panel when no token is held. After login, the token is saved and the games list is shown.
 * Pressing Escape closes the panel only while it is open.
 */
using UnityEngine;

public class GnDemo : MonoBehaviour {
    private string gnAccessToken;

    void Start() {        
        Calbevia.Instance.Init(GnDisplayMode.Landscape, "1.11");

        Calbevia.Instance.OnCloseFunc = null;
        Calbevia.Instance.OnLoginFunc = OnCalbeviaLogin;
        Calbevia.Instance.OnRetrieveServerData = OnRetrieveServerData;
        Calbevia.Instance.OnClaimRewardFunc = null;
        Calbevia.Instance.OnPurchaseFunc = null;
        Calbevia.Instance.OnCalbeviaFBLoginFunc = OnCalbeviaFBLogin;
        Calbevia.Instance.OnClaimPromoCodeFunc = null;
        Calbevia.Instance.OnUserNotFoundErrorFunc = null;
        Calbevia.Instance.OnNotifyCountUpdateFunc = null;

        Calbevia.Instance.UpdateLocale(GnLanguageId.EN);

        if (gnAccessToken == null || gnAccessToken == string.Empty) {
            Calbevia.Instance.Open();
        }
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (Calbevia.Instance.isOpen) {
                Calbevia.Instance.Close();
            }
        }
    }

    void OnCalbeviaLogin() {
        // The token is saved here so that the empty-token check in Start can tell that a login has
        // happened.
        gnAccessToken = Calbevia.Instance.token;

        Calbevia.Instance.Open();
        Calbevia.Instance.pnlMain.DisplayGames();
    }

    void OnRetrieveServerData() {
        Calbevia.Instance.Open();
    }

    void OnCalbeviaFBLogin() {
        Debug.Log("login to Facebook");
    }
}
