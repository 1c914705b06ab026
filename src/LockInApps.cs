/*
 * On first launch, detected by an unset isFirstTime flag, stores default preference values and
 * then sets the flag, so later launches leave them untouched.
 */
using UnityEngine;

public class LockInApps : MonoBehaviour {

	void Start () {
	if (!PlayerPrefsX.GetBool("isFirstTime", false))
		{
			if (!PlayerPrefsX.GetBool("isFirstTime", false))
			{
				PlayerPrefsX.SetBool("isFirstTime", true);			
				PlayerPrefsX.SetBool("cts_unlock_remove_ads", false);
				PlayerPrefs.SetInt("rating_dialog", 0);
				PlayerPrefs.SetInt("trackcounter", 1);
			}
		}
        
	}
	
	
}
