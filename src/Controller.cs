/*
 * Runs one level of the game. On load it sets difficulty and resets shared GameManager state,
 * plays an intro camera sequence, and then checks each frame for a loss (health at or below zero,
 * or a tourist killed) or a win (enemies hit above the threshold). Both endings and the pause
 * button lead into showDialog, which sets up one shared dialog by gameStatus, fades it in and then
 * freezes time through stopEnvironment. Most input handlers act only while isGamePaused is false.
 * The dialog buttons restore timeScale before loading a scene, and a win advances currentLevel and
 * the track unlock counter kept in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class Controller : MonoBehaviour
{
	/// <summary>
	/// Drive input flags written by the button handlers below; isDriveEnabled starts true and
	/// DriveForward toggles it.
	/// </summary>
	public bool isAccelEnabled;
	public bool isBreakEnabled;
	public bool isDriveEnabled;

	public GameObject helpScreenScene;

	bool isFuelReserve;
	public GameObject SupportDialog;
	
	public GameObject RateUsBtn;
	public GameObject MoreFunBtn;
	public GameObject SupportUsBtn;

	public GameObject [] cameraArray; 
	public GameObject playerAnim;
	public GameObject dashBoard;
	
	//help-message-board
	GameObject dialogBox;
	GameObject gameOverText;
	GameObject winText;
	GameObject pauseText;
	GameObject nextLevelBtn;
	GameObject resumeBtnObj;
	GameObject gameStop;
	
	//Tires
	public GameObject frontWheel;
	public GameObject rareWheel;
	GameObject helpDialog1;
	GameObject helpScreen;
	
	// Level items
	GameObject level;
	
	float initialTime = 0f;
	float timerTime;
	float lapTime = 0f;
	
	float seconds;
	float fraction;
	
	string gameStatus ;
	bool IsFirstTime;
	bool IsWinFirstTime;
	
	IEnumerator Start ()
	{
		// Deciding the difficulty levels for the threshold.
		if(GameManager.Instance.currentLevel==0)
		{
			
			GameManager.Instance.LevelThreshold=2;
			GameManager.Instance.PlayerHealth =50;
		}
		else if(GameManager.Instance.currentLevel==1)
		{
			
			GameManager.Instance.LevelThreshold=5;
			GameManager.Instance.PlayerHealth =100;
			
		}
		else if(GameManager.Instance.currentLevel==2)
		{
			
			GameManager.Instance.LevelThreshold=10;
			GameManager.Instance.PlayerHealth =100;
		}
		else if(GameManager.Instance.currentLevel==3)
		{
			
			GameManager.Instance.LevelThreshold=9;
			GameManager.Instance.PlayerHealth =200;
		}
		else if(GameManager.Instance.currentLevel==4)
		{
			
			GameManager.Instance.LevelThreshold=9;
			GameManager.Instance.PlayerHealth =200; 
			
		}
		else if(GameManager.Instance.currentLevel==5)
		{
			
			GameManager.Instance.LevelThreshold=8;
			GameManager.Instance.PlayerHealth =300;
		}
		
		Debug.Log("player heath"+GameManager.Instance.PlayerHealth);
	
		// One flag guards both loss paths in Update, so death and a tourist kill start gameOver at
		// most once per load; IsWinFirstTime guards the win path, and each ending blocks the other.
		IsFirstTime = true;
		IsWinFirstTime = true;
		GameManager.Instance.NumOfEnemiesHit=0;
		
		// WaitForSeconds in this coroutine runs on scaled time, so a zero time scale left by
		// stopEnvironment would stall the intro.
		Time.timeScale = 1;
		
		isAccelEnabled = false;		
		isBreakEnabled = false;
		isDriveEnabled = true;
		
		AudioListener.pause = false;
		// currentCamera starts odd, so the first SetCurrentCamera press makes it 2 and switches to
		// cameraArray[0].
		GameManager.Instance.currentCamera = 1;

		GameManager.Instance.countingStatus = false;	
		GameManager.Instance.pauseStatus = false;
		GameManager.Instance.gameoverStatus = false;
		GameManager.Instance.startTimer = false;
		GameManager.Instance.numBoxes=0;


		// GameObject.Find returns only active objects, so these lookups must run while the dialog
		// parts are still shown; later code hides and shows them through these references.
		dashBoard = GameObject.Find("DashBoard");
		
		dialogBox = GameObject.Find("DialogBox");
		gameOverText = GameObject.Find("GameOverText");
		resumeBtnObj = GameObject.Find("ResumeBtn");
		winText = GameObject.Find("WinText");
		pauseText = GameObject.Find("PauseText");
		
		frontWheel = GameObject.Find("WheelFR");
		rareWheel = GameObject.Find("WheelRL");
		helpDialog1 = GameObject.Find("HelpDialog1");
		nextLevelBtn = GameObject.Find("NextButton");
		helpScreen = GameObject.Find("HelpScreen");
	
		lapTime = 180;
		timerTime =  30;
		isFuelReserve = false;
		
		GameManager.Instance.isGameStart =false;
		GameManager.Instance	.startTimer = true;
		initialTime = Time.timeSinceLevelLoad;
		GameManager.Instance.countingStatus =true;
		GameManager.Instance.isAttackPos = true;
		
		Fader.Instance.FadeIn(dialogBox,0f);
		
		// On level 0 only, the help dialog drops in after seven seconds, which lengthens the intro
		// before the camera move.
		if(GameManager.Instance.currentLevel == 0){
			yield return new WaitForSeconds(7f);
			Fader.Instance.FadeIn(helpDialog,0.1f);
			iTween.MoveTo(helpDialog,iTween.Hash("x",0,"y",-900f,"islocal", true, "time", 1f, "easeType", iTween.EaseType.easeOutBounce, "onComplete", "", "oncompletetarget", gameObject));
		}
	
		yield return new WaitForSeconds(1f);
		
		// The move takes 2.5 s and the next wait is 3 s, so the camera arrives before the fade
		// starts.
		iTween.MoveTo(storyCamera,iTween.Hash("position",cameraDest.transform.position,"islocal",true,"easeType",iTween.EaseType.linear,"time",2.5f) );
		
		yield return new WaitForSeconds(3f);
		
		// The checkpoint is hidden during the transition. Only level 0 turns it back on here; on
		// other levels it stays off until Update's win branch enables it.
		winCheckpoint.SetActive(false);
		
		Fader.Instance.SetColor(Color.black).FadeIn(1f).StartCoroutine(this,"cameraTransition").FadeOut(1f);
		
		if(GameManager.Instance.currentLevel == 0){
			winCheckpoint.SetActive(true);
		}
		
		// Gate for showHelpScreen and HideHelpScreen, so the help screen cannot be toggled during
		// the intro.
		isCameraCompleted = true;
	}

	/// <summary>
	/// Started by name from the Fader chain in Start; it turns off the story camera.
	/// </summary>
	IEnumerator cameraTransition(){
		storyCamera.SetActive(false);
		
		yield return new WaitForSeconds(0f);
	}
	
	public GameObject storyCamera;
	public GameObject helpDialog;
	public GameObject winCheckpoint;
	public GameObject cameraDest;
	bool isCameraCompleted;
	void Update ()
	{
		// Only the first ending counts: a loss blocks the win and a win blocks the loss, also in
		// the same frame, where the loss is checked first.
		if(GameManager.Instance.PlayerHealth <= 0 && IsFirstTime && IsWinFirstTime)
		{
			
			IsFirstTime=false;
			playerAnim.GetComponent<Animation>().Play("Death");
			StartCoroutine(gameOver())  ;
			Debug.Log("Game is over player heatlh!");
				}
		if(GameManager.Instance.isTouristKilled && IsFirstTime && IsWinFirstTime)
		{
			
			IsFirstTime=false;
			StartCoroutine(gameOver())  ;
			Debug.Log("Game is over !");
		}
		
		// Strictly greater than: with LevelThreshold 2, the third hit wins.
		if(GameManager.Instance.NumOfEnemiesHit > GameManager.Instance.LevelThreshold  && IsWinFirstTime && IsFirstTime)
		{
			
			IsWinFirstTime=false;
			winCheckpoint.SetActive(true);
			StartCoroutine(gameWin());
			Debug.Log("Win Condition..!");
		}
	}
	
	/// <summary>
	/// In selectedMode 1 the timer starts at once and the Boxes group is disabled; otherwise
	/// helpDialog1 slides down and back up two seconds later.
	/// </summary>
	IEnumerator hideHelpScreen ()
	{
		animateDialog (helpScreen, new Vector3(-8.7f, 0, 2f), 0.5f);
		GameManager.Instance.pauseStatus = false;
		
		if(GameManager.Instance.selectedMode == 1)
		{
			GameManager.Instance.startTimer = true;
			GameObject.Find ("Boxes").SetActive(false);
		}
		else
		{
			yield return new WaitForSeconds(1.0f);
			animateDialog (helpDialog1, new Vector3(0, 0.93f, 6f), 0.5f);
			yield return new WaitForSeconds(2f);
			animateDialog (helpDialog1, new Vector3(0, 2.6f, 6f), 0.5f);
			
		}
	}
	
	/// <summary>
	/// The guard prevents a pause after an ending or a second pause; pauseGame sets pauseStatus
	/// again.
	/// </summary>
	public void pauseButton ()
	{
		if(!isGamePaused())
		{
			Debug.Log ("Pause called !");			
			GameManager.Instance.pauseStatus = true;
			
			pauseGame ();
		}	
	}
	
	void AccelDown()
	{
		if(!isGamePaused())
		{
			isAccelEnabled = true;	
		}
	}
	
	void AccelUp()
	{
		if(!isGamePaused())
		{
			isAccelEnabled = false;	
		}
	}
	
	void BreakDown()
	{
		if(!isGamePaused())
		{
			isBreakEnabled = true;
		}
	}
	
	void BreakUp()
	{
		if(!isGamePaused())
		{
			isBreakEnabled = false;
		}
	}
	
	/// <summary>
	/// Each press toggles drive and slides the "Nob" object between two local heights to show the
	/// current state.
	/// </summary>
	void DriveForward()
	{
		if(!isGamePaused())
		{
			isDriveEnabled = !isDriveEnabled;
			
			if(isDriveEnabled){
				iTween.MoveTo (GameObject.Find("Nob"),iTween.Hash("position",new Vector3 (3.38f, 0.280f, 6.916002f),"islocal",true,"easeType",iTween.EaseType.easeOutBounce,"time",0.5f)); 	
			}else{
				iTween.MoveTo (GameObject.Find("Nob"),iTween.Hash("position",new Vector3 (3.38f, -0.53f, 6.916002f),"islocal",true,"easeType",iTween.EaseType.easeOutBounce,"time",0.5f)); 
			}
		}
	}
	
	/// <summary>
	/// The parity of the rising counter picks the camera. Even enables cameraArray[0] and puts the
	/// dashboard at x -8; odd enables cameraArray[1] at x 0. Starting from 1, presses give 2, 3, 4
	/// and alternate.
	/// </summary>
	void SetCurrentCamera()
	{
		if(!isGamePaused())
		{
			GameManager.Instance.currentCamera ++;
	
			if(GameManager.Instance.currentCamera%2==0)
			{
				cameraArray[0].GetComponent<Camera>().enabled = true;
				cameraArray[1].GetComponent<Camera>().enabled = false;
				dashBoard.transform.localPosition = new Vector3(-8f, 0, 6f);
			}
			else if(GameManager.Instance.currentCamera%2==1)
			{
				cameraArray[0].GetComponent<Camera>().enabled = false;
				cameraArray[1].GetComponent<Camera>().enabled = true;
				dashBoard.transform.localPosition = new Vector3(0, 0, 6f);
			}
		}
	}
	
	/// <summary>
	/// Unlike the other input handlers, this one is not gated by isGamePaused.
	/// </summary>
	void DriveBack()
	{
		isDriveEnabled = false;
	}
	
	/// <summary>
	/// Setting gameoverStatus makes isGamePaused true and blocks input. The dialog appears one
	/// second after the sound starts.
	/// </summary>
	IEnumerator gameOver(){
		Debug.Log("inside game over");
		GameManager.Instance.startTimer = false;
		GameManager.Instance.gameoverStatus = true;
		GameManager.Instance.countingStatus = false;
		GameManager.Instance.isTouristKilled = false;
		gameStatus = "gameover";

		GameObject.Find("GameOverSound").GetComponent<AudioSource>().Play();
		yield return new WaitForSeconds(1f);

		showDialog();
	}
	

	IEnumerator gameWin(){
		Debug.Log("GameWin");
		gameStatus = "win";
		GameManager.Instance.isTouristKilled = false;
		GameManager.Instance.gameoverStatus = true;
		
		GameObject.Find("WinSound").GetComponent<AudioSource>().Play();
		
		//to unlock the number of tracks on level clear
		GameManager.Instance.currentLevel++;

		// Example: with the counter at 2, winning level 2 makes currentLevel 3, and 3 >= 2 raises
		// the counter to 3. Winning level 0 with the counter at 3 gives currentLevel 1 < 3, so
		// nothing changes. The counter never passes 6.
		int numOfTrackUnlck = PlayerPrefs.GetInt("trackcounter",0);
		
		Debug.Log("number of trackunlock :"+numOfTrackUnlck );
		Debug.Log("current level :"+GameManager.Instance.currentLevel);
		
		if( numOfTrackUnlck < 6 && GameManager.Instance.currentLevel >=numOfTrackUnlck){
			Debug.Log("Inside the win condition level !");
			numOfTrackUnlck++;
			
			PlayerPrefs.SetInt("trackcounter", numOfTrackUnlck);
			PlayerPrefs.Save();
		}
		
		yield return new WaitForSeconds (2.0f);
		
		showDialog();
	}
	
	void pauseGame(){
		GameManager.Instance.pauseStatus = true;
		gameStatus = "pause";
		showDialog();
	}
	
	void showDialog(){
		// All texts and the next button are turned on first, and each status hides the ones that
		// do not belong to it; the dialog objects are shared by all three states.
		resetFinalDialog();
		if(gameStatus == "gameover"){
			//gameover dialog
			gameOverText.SetActive(true);
			winText.SetActive(false);
			pauseText.SetActive(false);
			resumeBtnObj.SetActive(false);

			nextLevelBtn.SetActive(false);
			hideFeedBackBtn();
		}
		else if(gameStatus == "win"){
			//win dialog
			GameManager.Instance.isTargetAnimStop=false;
			gameOverText.SetActive(false);
			pauseText.SetActive(false);
			resumeBtnObj.SetActive(false);
			showFeedBackBtn();
			Debug.Log("Current Level "+GameManager.Instance.currentLevel);
			// currentLevel is already incremented, so 6 here means the last level, 5, was just won.
			if(GameManager.Instance.currentLevel == 6){
				nextLevelBtn.SetActive(false);
				SupportUsBtn.SetActive(true);
			}
		}
		else if(gameStatus == "pause"){
			//pause dialog
			winText.SetActive(false);
			gameOverText.SetActive(false);
			nextLevelBtn.SetActive(false);
			 hideFeedBackBtn(); 
		}
		
		StartCoroutine(showDialogafterwait());
	}
		
	/// <summary>
	/// The rate button is only changed from currentLevel 2 upward; below that it keeps its scene
	/// state.
	/// </summary>
	public void hideFeedBackBtn(){
		
		if(GameManager.Instance.currentLevel>=2){
			RateUsBtn.SetActive (false);
		}
	}
	
	public void showFeedBackBtn(){
		
		if(GameManager.Instance.currentLevel>=2){
		RateUsBtn.SetActive (true);
		}
		
	}
	
	/// <summary>
	/// Restores time first, then fades the dialog and moves it off screen to local x -1000.
	/// </summary>
	public void resumeBtn(){
		GameManager.Instance.pauseStatus = false;
		
		resumeEnvironment();
		Fader.Instance.FadeIn(dialogBox,1f).StartCoroutine(this,moveDialog(new Vector3(-1000,0,0)));
	}
	
	public void mainMenuBtn(){
		resumeEnvironment();
		
		Application.LoadLevel(0); //mainmenu
	}
	
	/// <summary>
	/// Undoes gameWin's increment so the reloaded scene plays the same level. A win on level 1 set
	/// currentLevel to 2, and replay sets it back to 1.
	/// </summary>
	public void replayBtn(){
		resumeEnvironment();
		if(gameStatus == "win"){
			//level counter
			GameManager.Instance.currentLevel--;
		}
		Application.LoadLevel(Application.loadedLevel);
	}
	
	/// <summary>
	/// currentLevel was already incremented by gameWin, so winning level 0 gives currentLevel 1 and
	/// loads build index 3.
	/// </summary>
	public void NextBtn(){
		
		resumeEnvironment();

			
		Application.LoadLevel(GameManager.Instance.currentLevel+2);
	}
	
	/// <summary>
	/// Pairs with the per-status hiding in showDialog. resumeBtnObj is not re-enabled here, so once
	/// hidden by an ending it stays hidden.
	/// </summary>
	void resetFinalDialog(){
		winText.SetActive(true);
		gameOverText.SetActive(true);
		pauseText.SetActive(true);
		nextLevelBtn.SetActive(true);
	}
	
	public bool isGamePaused ()
	{
		if (GameManager.Instance.pauseStatus || GameManager.Instance.gameoverStatus) {
			return true;
		} 

		else {
			return false;
		}
	}
	
	/// <summary>
	/// Each call hides Box&lt;num&gt; and counts it. The third box resets the count, shows
	/// HelpDialog2 for two seconds and restarts the timer from the current load time.
	/// </summary>
	IEnumerator loadBoxes (int num)
	{
		Debug.Log ("Box number " + num);
		GameObject.Find ("Box" + num).SetActive (false);
		GameManager.Instance.numBoxes++;
		GameObject.Find("BoxSound").GetComponent<AudioSource>().Play();
		if (GameManager.Instance.numBoxes == 3)
		{
			GameManager.Instance.numBoxes = 0;
			animateDialog (GameObject.Find ("HelpDialog2"), new Vector3(0, 0.93f, 6f), 0.5f);
			yield return new WaitForSeconds (2f);
			animateDialog (GameObject.Find ("HelpDialog2"), new Vector3(0, 2.6f, 6f), 0.5f);
			GameManager.Instance.startTimer = true;
			initialTime = Time.timeSinceLevelLoad;
			GameManager.Instance.countingStatus = true;
		}
	}
	
	/// <summary>
	/// Slides the object to local x 0, holds it for two seconds, then slides it out to x -8.
	/// </summary>
	IEnumerator showNotification (GameObject gameObj)
	{
		animateDialog (gameObj, new Vector3(0, 0, 6f), 0.5f);
		yield return new WaitForSeconds (2f);
		animateDialog (gameObj, new Vector3(-8f, 0f, 6f), 0.5f);
	}
	
	void animateDialog (GameObject gameObj, Vector3 points, float wait)
	{
		iTween.MoveTo (gameObj,iTween.Hash("position",points,"islocal",true,"easeType",iTween.EaseType.easeOutBounce,"time",wait)); 	
	}
	
	/// <summary>
	/// A time scale of 0 freezes scaled time, so WaitForSeconds elsewhere waits until a button
	/// handler calls resumeEnvironment.
	/// </summary>
	IEnumerator stopEnvironment(){
		Debug.Log ("Stop Environment called!");

		Time.timeScale = 0;
		
		if (gameStatus == "pause") {
			if(!PlayerPrefsX.GetBool("cts_unlock_remove_ads"))
			{

			}
		} 

		else {
			if (! PlayerPrefsX.GetBool ("cts_unlock_remove_ads")) {
			}
			
		}
		yield return new WaitForSeconds(0f);
		
	}
	
	void resumeEnvironment(){

		Time.timeScale = 1;
		
		}
	
	void levelMapIndicator(){
		GameManager.Instance.ZoomInOutModifier(GameObject.Find("Pin"),0.5f,40f,1f,40f);
	}
	
	/// <summary>
	/// Snaps the dialog to the origin with a zero-time move, then fades it and chains
	/// stopEnvironment.
	/// </summary>
	IEnumerator showDialogafterwait(){
		
		yield return new WaitForSeconds(0f);
			
		animateDialog(dialogBox,new Vector3(0,0,0),0f);	

		Fader.Instance.FadeOut(dialogBox,1f).StartCoroutine(this,stopEnvironment());
	}
	
	/// <summary>
	/// A zero-time move, so the dialog jumps to the target position.
	/// </summary>
	IEnumerator moveDialog(Vector3 vector){
		iTween.MoveTo(dialogBox,iTween.Hash("position",vector,"islocal",true,"easeType",iTween.EaseType.easeOutBounce,"time",0.0f,"oncompletetarget",gameObject));	
		yield return new WaitForSeconds(0f);
	}
	
	void OnApplicationPause(bool pauseStatus) { }
	
	public void rateUsBtn (){
	}
	
	public void moreFunBtn (){
	}
	
	public void supportGame (){
		SupportDialog.SetActive (true);
	}
	
	public void giveDonation (){
		SupportDialog.SetActive (false);
	}
	
	public void noThanksBtn (){
		SupportDialog.SetActive (false);
	}
	
	/// <summary>
	/// Showing when make the help button visible i.e showHelpScreen and hideHelpScreen
	/// </summary>
	
	public void HideHelpScreen(){
		// Both help screen toggles are ignored until Start has set isCameraCompleted.
		if(isCameraCompleted){
		helpScreenScene.SetActive(false);
		}
	}
	
	public void showHelpScreen(){
		if(isCameraCompleted){
		helpScreenScene.SetActive(true);
		}
	}

}
