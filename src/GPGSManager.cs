using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Google Play Games sign-in. bLogin holds the last answer, which the sign-in service gives at once.
/// </summary>
public class GPGSManager : MonoBehaviour
{
    public bool bLogin;

    public void InitializeGPGS()
    {
        PlayGamesPlatform.Activate();
    }

    public void LoginGPGS()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            bLogin = success;
        });
    }

    public void LoginGPGSFromMenu()
    {
        LoginGPGS();
        HudController._UIMenuCtrl.ResponseGoogleLogin();
    }

    public void LogoutGPGSFromMenu()
    {
        PlayGamesPlatform.Instance.SignOut();
        bLogin = false;
        HudController._UIMenuCtrl.ResponseGoogleLogin();
    }
}
