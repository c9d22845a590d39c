/*
 * Runs the login scene: a logo screen shows first, then after one fixed update plus two seconds
 * the title appears and sign-in starts. The sign-in attempt runs at once; if GPGSManager reports
 * no login it falls back to guest, and both paths end by loading scene index 1.
 */
using UnityEngine;
using System.Collections;

public class LoginManager : MonoBehaviour
{
    public static GameObject _objLoginGoogle;
    public static GameObject _objLoginApple;
    public static GameObject _objLoginGuest;
    public static UISprite _bg;

    void Start()
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();

        _objLoginGoogle = GameObject.Find("LoginGoogle");
        _objLoginApple = GameObject.Find("LoginApple");
        _objLoginGuest = GameObject.Find("LoginGuest");

        _bg = GameObject.Find("Bg").GetComponent<UISprite>();

        // Find above and these offsets need the buttons active, so they run before StepLogo hides
        // the buttons.
        Login.ApplyScreenOffset(_objLoginGoogle, false);
        Login.ApplyScreenOffset(_objLoginApple, false);
        Login.ApplyScreenOffset(_objLoginGuest, false);

        StepLogo();
    }

    void StepLogo()
    {
        _objLoginApple.SetActive(false);
        _objLoginGoogle.SetActive(false);
        _objLoginGuest.SetActive(false);

        _bg.spriteName = "bgCI";

        StartCoroutine(LateShow());
    }

    void StepLogin()
    {
        // The Apple button stays hidden; only guest and Google are shown.
        _objLoginGuest.SetActive(true);
        _objLoginGoogle.SetActive(true);

        _bg.spriteName = "bgTitle";

        AudioSource source;
        source = GetComponent<AudioSource>();
        source.Play();

        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("BI");
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention("BI");

        // Sign-in is attempted right away, without waiting for a button press.
        CallbackLoginGoogle();
    }

    IEnumerator LateShow()
    {
        WaitForFixedUpdate waitPeriod = new WaitForFixedUpdate();
        yield return waitPeriod;

        StartCoroutine(StepNext());
    }

    IEnumerator StepNext()
    {
        WaitForSeconds waitPeriod = new WaitForSeconds(2.0f);
        yield return waitPeriod;

        // Services are initialized only after the logo delay, just before the login attempt that
        // uses them.
        Login.gGPGSMgr.InitializeGPGS();
        StepLogin();
    }

    public void CallbackLoginIOS()
    {
        Login.gGPGSMgr.LoginGPGS();

        if (Login.gGPGSMgr.bLogin)
        {
            ResponseLogin();
        }
        else
        {
            CallbackLoginGuest();
        }
    }

    public void CallbackLoginGoogle()
    {
        AudioSource source;
        source = GameObject.Find("LoginGoogle").GetComponent<AudioSource>();
        
        Login.gGPGSMgr.LoginGPGS();

        // bLogin is read right after LoginGPGS, so only a result available by then counts;
        // otherwise the guest path plays its own sound and continues.
        if (Login.gGPGSMgr.bLogin)
        {
            source.PlayOneShot(source.clip);
            ResponseLogin();
        }
        else
        {
            CallbackLoginGuest();
        }
    }

    public void CallbackLoginGuest()
    {
        AudioSource source;
        source = GameObject.Find("LoginGuest").GetComponent<AudioSource>();
        source.PlayOneShot(source.clip);

        ResponseLogin();
    }

    void ResponseLogin()
    {
        // 이벤트 수집
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("Login");
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention("Login");

        // Build index 1 is loaded for every login outcome.
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
    }
}
