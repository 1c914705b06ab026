/*
 * Hides level containers according to the saved level from Preferences: levels 1–3 leave the scene
 * setup unchanged, 4–6 hide the first container, 7–8 hide the first two, and 9–10 hide all three.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelActivation : MonoBehaviour {
    public List<GameObject> myContainers = new List<GameObject>();
    void Start () {
	    int levelsCompl = Preferences.Instance.Level;
        // A level outside 1–10 matches no case and changes nothing; levels 4 and up need at least
        // three entries in myContainers.
        switch(levelsCompl)
        {
            case 1:
            case 2:
            case 3:
                break;
            case 4:
            case 5:
            case 6:
                myContainers[0].SetActive(false);
                myContainers[1].SetActive(true);
                myContainers[2].SetActive(true);
                break;
                case 7:
            case 8:
                myContainers[0].SetActive(false);
                myContainers[1].SetActive(false);
                myContainers[2].SetActive(true);
                break;
                case 9:
            case 10:
                myContainers[0].SetActive(false);
                myContainers[1].SetActive(false);
                myContainers[2].SetActive(false);
                break;


        }
	
	}

}
