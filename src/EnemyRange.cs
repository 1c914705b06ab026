using UnityEngine;

public class EnemyRange : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	void OnTriggerEnter(Collider collider){
		Debug.Log ("Trigger Enter Called !");
		// Matches by object name, so the player object must be named exactly "Player".
		if (collider.name == "Player") {
			GameManager.Instance.pauseStatus = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
