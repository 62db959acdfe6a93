/*
 * Keeps one instance alive across scene loads and, when asked, polls static ints on an Android
 * Java class once per second until its videoShowOk field becomes nonzero.
 */
using UnityEngine;
using System.Collections;

public class DebugADSKD : MonoBehaviour {
    public static DebugADSKD inst;
    /// <summary>
    /// Stores the static instance and marks the object to survive scene changes.
    /// </summary>
    void Start() {
        inst = this;
        DontDestroyOnLoad(gameObject);
    }


    public void ListenForShow() {
        StartCoroutine(Listen());
    }
    /// <summary>
    /// Each read creates an AndroidJavaClass for the proxy class, reads the static int, and
    /// disposes the class.
    /// </summary>
    private int videoDismiss{
        get{
            using (AndroidJavaClass proxy = new AndroidJavaClass("zombie.smash.evil.SDKProxy"))
                return proxy.GetStatic<int>("videoShowOk");
        }
        set{
        }
    }
    private int videoShowed{
        get{
            using (AndroidJavaClass proxy = new AndroidJavaClass("zombie.smash.evil.SDKProxy"))
                return proxy.GetStatic<int>("videoShowed");
        }
    }
    /// <summary>
    /// Coroutine started by ListenForShow; it checks once a second and moves past the loop once the
    /// value is nonzero.
    /// </summary>
    private IEnumerator Listen() {
        while (videoDismiss == 0) {
            yield return new WaitForSeconds(1.0f);
        }
        if (videoShowed > 0) {
        }
        videoDismiss = 0;
    }
}
