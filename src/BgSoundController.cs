/*
 * Keeps one background-sound object alive across scene loads; the first instance registers itself
 * and persists, and any later duplicate destroys itself in Awake.
 */
using UnityEngine;

public class BgSoundController : MonoBehaviour {

    private static BgSoundController instance = null;
    public static BgSoundController Instance
    {
        get {
            return instance;
        }
    }

    void Awake() {
        if(instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else {
            instance = this;
        }
        DontDestroyOnLoad(this.gameObject);
    }
}
