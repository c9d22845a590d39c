/*
 * Provides the shared screen-fit helper, plus the login scene's bootstrap that caches manager
 * references in static fields and shifts the login layout.
 */
using UnityEngine;

public class Login : MonoBehaviour
{
    public static LoginManager gLoginManager;
    public static SoundManager gSoundMgr;
    public static GPGSManager gGPGSMgr;

    void Start()
    {
        gLoginManager = GameObject.Find("LoginManager").GetComponent<LoginManager>();
        gSoundMgr = GameObject.Find("SoundManager").GetComponent<SoundManager>();
        gGPGSMgr = GameObject.Find("GPGSManager").GetComponent<GPGSManager>();

        ApplyScreenOffset(gLoginManager, true);
    }

    /// <summary>
    /// Shifts by how far the screen's aspect departs from 720x1280. For example, at 1080x2340,
    /// invertRatio = 720 / (1080 / 1.828125) = 1.21875 and offset = (1280 - 1560) / 2 = -140, so
    /// top objects move up 140 and others move down 280. At 1080x1920 the offset is 0.
    /// </summary>
    public static void ApplyScreenOffset(GameObject target, bool isTop)
    {
        Vector3 objectPosition;
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float invertRatio = LocalUser._screenStandardWidth / (screenWidth / (screenHeight / LocalUser._screenStandardHeight));
        float screenOffsetY = (LocalUser._screenStandardHeight - invertRatio * LocalUser._screenStandardHeight) / 2;

        objectPosition = target.transform.localPosition;

        if (isTop)
        {
            objectPosition.y -= screenOffsetY;
        }
        else
        {
            objectPosition.y += screenOffsetY * 2;
        }

        target.transform.localPosition = objectPosition;
    }

    public static void ApplyScreenOffset(Component target, bool isTop)
    {
        ApplyScreenOffset(target.gameObject, isTop);
    }
}
