/*
 * Runs the example's level scene through the stub engine frame by frame and checks what the level
 * scripts do, as seen in GameManager fields, PlayerPrefs, active flags, positions, animation names
 * and played sounds. Every test begins with Load, which resets the engine and a few shared
 * GameManager flags and then fetches the scene's Controller. Run advances game time, and Win
 * forces a win sequence to its end. The tests share static state (the GameManager instance, Engine
 * lists, PlayerPrefs, Time), so the assembly attribute below keeps them from running in parallel.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the example's level scene and runs it through the engine stand-in's frames.
public class LevelTests
{
    /// <summary>
    /// One static instance serves every test, and Engine.Reset does not touch it. Load therefore
    /// clears the flags by hand, and the level start sets threshold and health again.
    /// </summary>
    static readonly GameManager game = GameManager.Instance;
    /// <summary>
    /// Must be fetched again after every scene load, because the previous Controller's object is
    /// destroyed with the old scene.
    /// </summary>
    Controller controller;

    // Loads a level as the example does; quiet keeps the attacking enemies out of the way.
    void Load(int level, bool quiet = true)
    {
        // Reset also empties PlayerPrefs and puts timeScale back to 1, so each test starts with no
        // stored progress and time running.
        Engine.Reset();
        game.isTouristKilled = false;
        game.selectedMode = 0;
        Level.Load(level);
        // The stub frame loop skips inactive objects, so the enemies neither move nor attack.
        if (quiet) foreach (var enemy in Level.enemies) enemy.gameObject.SetActive(false);
        controller = Find("Controller").GetComponent<Controller>();
    }

    static void Run(float seconds)
    {
        // Runs seconds × 30 frames of 1/30 s each, so Run(1) is 30 frames. Frames still run while
        // timeScale is 0, but scaled time then stands still.
        for (int frame = 0; frame < seconds * 30; frame++) Engine.Frame(1 / 30f);
    }

    static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// Counts every Play and PlayOneShot on the object's AudioSource. The object must be active,
    /// because Find skips inactive ones.
    /// </summary>
    static int Played(string name) => Find(name).GetComponent<AudioSource>().played.Count;
    /// <summary>
    /// A collider that is not the hammer, made in the current scene.
    /// </summary>
    static Collider Other() => new GameObject("Rock").AddComponent<Collider>();
    /// <summary>
    /// Goes through SendMessage, so private handlers are reached too. The value is passed only when
    /// the handler takes a parameter.
    /// </summary>
    void Send(string message, object value = null) => controller.gameObject.SendMessage(message, value);

    static void Win()
    {
        // 20 hits exceed every level's threshold, the highest being 10, and 3.5 s lets the whole
        // win sequence finish.
        game.NumOfEnemiesHit = 20;
        Run(3.5f);
    }

    [Fact]
    public void LevelStartSetsTheLevelUpAndRunsTheIntro()
    {
        Load(0);
        GameObject dialog = Find("DialogBox"), camera = controller.storyCamera;
        // Set before the first frame so the test can see the level start reset the count to 0.
        game.NumOfEnemiesHit = 4;
        Run(0.1f);
        Assert.Equal((2, 50, 0), (game.LevelThreshold, game.PlayerHealth, game.NumOfEnemiesHit));
        Assert.False(dialog.activeSelf);
        Run(8.1f);
        Assert.False(controller.helpDialog.activeSelf);
        Assert.Equal(-900, controller.helpDialog.transform.position.y, 2);
        // Asked for before the intro is over, the help screen stays hidden.
        controller.showHelpScreen();
        Assert.False(controller.helpScreenScene.activeSelf || controller.winCheckpoint.activeSelf);
        // After 4 more seconds the story camera has reached z -20 and switched off, and from then
        // on the help screen opens.
        Run(4);
        Assert.False(camera.activeSelf);
        Assert.Equal(-20, camera.transform.position.z, 2);
        Assert.True(controller.winCheckpoint.activeSelf);
        controller.showHelpScreen();
        Assert.True(controller.helpScreenScene.activeSelf);
        controller.HideHelpScreen();
        Assert.False(controller.helpScreenScene.activeSelf);
    }

    [Theory]
    [InlineData(0, 2, 50)]
    [InlineData(1, 5, 100)]
    [InlineData(2, 10, 100)]
    [InlineData(3, 9, 200)]
    [InlineData(4, 9, 200)]
    [InlineData(5, 8, 300)]
    public void EachLevelHasItsDifficulty(int level, int threshold, int health)
    {
        // One tenth of a second is enough for the level start to set threshold and health for the
        // loaded level.
        Load(level);
        Run(0.1f);
        Assert.Equal((threshold, health), (game.LevelThreshold, game.PlayerHealth));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LossShowsTheGameOverDialogAndFreezesTime(bool touristKilled)
    {
        Load(1);
        Run(0.1f);
        if (touristKilled) game.isTouristKilled = true;
        else game.PlayerHealth = 0;
        // Hits above the threshold do not turn the loss into a win: no win sound plays and
        // currentLevel stays 1.
        game.NumOfEnemiesHit = 20;
        Run(2.5f);
        Assert.Equal((0, 1), (Played("WinSound"), game.currentLevel));
        // The death animation plays only when health ran out, not when a tourist was killed.
        Assert.Equal(touristKilled ? null : "Death", controller.playerAnim.GetComponent<Animation>().playing);
        Assert.Equal(1, Played("GameOverSound"));
        Assert.NotNull(Find("GameOverText"));
        Assert.Null(Find("WinText"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void WinNeedsHitsAboveTheThresholdAndUnlocksTheNextLevel()
    {
        Load(0);
        Run(0.1f);
        // Two hits only equal level 0's threshold of 2, so no win yet. Three hits exceed it.
        game.NumOfEnemiesHit = 2;
        Run(0.1f);
        Assert.Equal(0, Played("WinSound"));
        game.NumOfEnemiesHit = 3;
        Run(0.1f);
        // Health dropping to 0 after the win has started leaves it a win, with no game-over sound.
        game.PlayerHealth = 0;
        Run(3.4f);
        Assert.Equal((1, 0), (Played("WinSound"), Played("GameOverSound")));
        Assert.True(controller.RateUsBtn.activeSelf);
        Assert.True(controller.winCheckpoint.activeSelf);
        // LockInApps seeds trackcounter to 1 (see the LockInApps test), and the win raises it by
        // one, to 2.
        Assert.Equal((1, 2), (game.currentLevel, PlayerPrefs.GetInt("trackcounter")));
        Assert.NotNull(Find("DialogBox"));
        Assert.Equal(0, Time.timeScale);
    }

    [Theory]
    [InlineData(4, true)]
    [InlineData(5, false)]
    public void WinDialogShowsRateUsFromLevelTwoAndHidesNextAfterTheLastLevel(int level, bool next)
    {
        // Level 4 is the second to last, so the Next button is still shown. Level 5 is the last,
        // and SupportUs is shown in place of Next.
        Load(level);
        Run(0.1f);
        Win();
        Assert.True(controller.RateUsBtn.activeSelf);
        Assert.Equal(next, Find("NextButton") != null);
        Assert.Equal(!next, controller.SupportUsBtn.activeSelf);
    }

    [Theory]
    [InlineData(0, 3)]
    [InlineData(5, 6)]
    public void WinLeavesTheUnlockCounterAtSixOrWhenItIsAheadOfTheLevel(int level, int stored)
    {
        Load(level);
        Run(0.1f);
        // Stored after the first frames, so LockInApps' seeding at start does not overwrite it.
        PlayerPrefs.SetInt("trackcounter", stored);
        game.NumOfEnemiesHit = 20;
        Run(0.1f);
        Assert.Equal(stored, PlayerPrefs.GetInt("trackcounter"));
    }

    [Fact]
    public void PauseFreezesAndResumeRestoresTimeAndMovesTheDialogAway()
    {
        Load(1);
        var dialog = Find("DialogBox");
        Run(0.1f);
        controller.pauseButton();
        // The dialog is up after 1.2 s, and time is left frozen at scale 0.
        Run(1.2f);
        Assert.True(dialog.activeSelf);
        Assert.NotNull(Find("PauseText"));
        Assert.Null(Find("GameOverText"));
        Assert.Equal(0, Time.timeScale);
        controller.resumeBtn();
        Run(1.2f);
        Assert.False(game.pauseStatus);
        Assert.Equal(1, Time.timeScale);
        Assert.False(dialog.activeSelf);
        // After resume the dialog is moved out of view to x -1000 and hidden, and a later win
        // still shows its text and Next button.
        Assert.Equal(-1000, dialog.transform.position.x);
        Win();
        Assert.NotNull(Find("WinText"));
        Assert.NotNull(Find("NextButton"));
    }

    [Fact]
    public void SceneButtonsLoadTheSameLevelTheNextAndTheMenu()
    {
        Load(0);
        Run(0.1f);
        Win();
        // Replay reloads scene 2 for the same level with time running again. The old Controller is
        // gone, so it is fetched again below.
        controller.replayBtn();
        Assert.Equal((0, 2, 1f), (game.currentLevel, Application.loadedLevel, Time.timeScale));
        controller = Find("Controller").GetComponent<Controller>();
        Run(0.1f);
        Win();
        controller.NextBtn();
        // Next loads scene 3, and after its level start the threshold is level 1's value of 5.
        Assert.Equal(3, Application.loadedLevel);
        Run(0.1f);
        Assert.Equal(5, game.LevelThreshold);
        Find("Controller").GetComponent<Controller>().mainMenuBtn();
        Assert.Equal(0, Application.loadedLevel);
        // Scene 0 has no registered builder, so after the menu load nothing from the level
        // remains.
        Assert.Null(Find("Controller"));
    }

    [Fact]
    public void DrivingControlsSetTheirFlagsAndMoveTheKnob()
    {
        Load(1);
        Run(0.1f);
        Send("AccelDown");
        Send("BreakDown");
        Assert.True(controller.isAccelEnabled && controller.isBreakEnabled);
        Send("AccelUp");
        Send("BreakUp");
        Assert.False(controller.isAccelEnabled || controller.isBreakEnabled);
        // DriveForward clears the drive flag and slides the knob to y -0.53 within 0.6 s. A second
        // press brings it to y 0.28.
        Send("DriveForward");
        Run(0.6f);
        Assert.False(controller.isDriveEnabled);
        Assert.Equal(-0.53f, Find("Nob").transform.position.y, 3);
        Send("DriveForward");
        Run(0.6f);
        Assert.Equal(0.28f, Find("Nob").transform.position.y, 3);
        Send("DriveBack");
        Assert.False(controller.isDriveEnabled);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ControlsAndCameraSwitchAreIgnoredWhilePausedOrOver(bool paused)
    {
        Load(1);
        Run(0.1f);
        if (paused) game.pauseStatus = true;
        else game.gameoverStatus = true;
        foreach (var button in new[] { "AccelDown", "BreakDown", "DriveForward", "SetCurrentCamera" }) Send(button);
        // The expected values are the untouched starting state: accelerator and brake off, drive
        // on, camera 1.
        Assert.Equal((false, false, true, 1), (controller.isAccelEnabled, controller.isBreakEnabled, controller.isDriveEnabled, game.currentCamera));
    }

    [Fact]
    public void CameraSwitchAlternatesTheCamerasAndMovesTheDashboard()
    {
        Load(1);
        Run(0.1f);
        GameObject[] cameras = controller.cameraArray;
        // The first switch from camera 1 enables camera 0, disables camera 1 and moves the
        // dashboard to x -8. The next switch reverses all three.
        Send("SetCurrentCamera");
        Assert.True(cameras[0].GetComponent<Camera>().enabled);
        Assert.False(cameras[1].GetComponent<Camera>().enabled);
        Assert.Equal(-8, controller.dashBoard.transform.position.x);
        Send("SetCurrentCamera");
        Assert.False(cameras[0].GetComponent<Camera>().enabled);
        Assert.True(cameras[1].GetComponent<Camera>().enabled);
        Assert.Equal(0, controller.dashBoard.transform.position.x);
    }

    [Fact]
    public void EveryThirdBoxShowsTheSecondHelpDialogAndRestartsTheTimer()
    {
        Load(1);
        Run(0.1f);
        var help = Find("HelpDialog2");
        Send("loadBoxes", 1);
        // Two boxes play two box sounds and remove Box1, but the second help dialog stays at y 0.
        Send("loadBoxes", 2);
        Run(0.6f);
        Assert.Null(Find("Box1"));
        Assert.Equal(2, Played("BoxSound"));
        Assert.Equal(0, help.transform.position.y);
        game.startTimer = false;
        // The third box slides that dialog to about y 0.93 and then away to 2.6, restarts the
        // timer and resets numBoxes to 0.
        Send("loadBoxes", 3);
        Run(0.6f);
        Assert.Equal(0.93f, help.transform.position.y, 2);
        Run(2);
        Assert.Equal(2.6f, help.transform.position.y, 2);
        Assert.True(game.startTimer);
        Assert.Equal(0, game.numBoxes);
    }

    [Fact]
    public void HelpDialogsAndNotificationsSlideInAndOut()
    {
        Load(1);
        Run(0.1f);
        GameObject help = Find("HelpDialog1"), boxes = Find("Boxes"), note = Find("Pin");
        game.pauseStatus = true;
        // Closing the help screen clears pause, slides the screen to x -8.7 and the first help
        // dialog in and then out. The notification moves to x 0, z 6 and then leaves to x -8.
        Send("hideHelpScreen");
        Send("showNotification", note);
        Run(1.7f);
        Assert.False(game.pauseStatus);
        Assert.Equal(-8.7f, Find("HelpScreen").transform.position.x, 2);
        Assert.Equal(0.93f, help.transform.position.y, 2);
        Assert.Equal((0f, 6f), (note.transform.position.x, note.transform.position.z));
        Run(2.1f);
        Assert.Equal(2.6f, help.transform.position.y, 2);
        Assert.Equal(-8, note.transform.position.x, 2);
        // In mode 1, closing the help screen starts the timer at once and hides the boxes.
        game.selectedMode = 1;
        game.startTimer = false;
        Send("hideHelpScreen");
        Assert.True(game.startTimer);
        Assert.False(boxes.activeSelf);
    }

    [Fact]
    public void SupportDialogOpensAndCloses()
    {
        Load(1);
        // No frame runs first, so these handlers work before any Start.
        controller.supportGame();
        Assert.True(controller.SupportDialog.activeSelf);
        controller.giveDonation();
        Assert.False(controller.SupportDialog.activeSelf);
        controller.supportGame();
        controller.noThanksBtn();
        Assert.False(controller.SupportDialog.activeSelf);
    }

    [Fact]
    public void LevelMapPinZoomsInAndOut()
    {
        Load(1);
        var pin = Find("Pin");
        Send("levelMapIndicator");
        // The pin grows to about 1.4 by 0.5 s and is back at scale 1 by 1.6 s.
        Run(0.5f);
        Assert.Equal(1.4f, pin.transform.localScale.x, 1);
        Run(1.1f);
        Assert.Equal(1f, pin.transform.localScale.y, 2);
    }

    [Fact]
    public void EnemyChasesAndHitsThePlayerAboutOnceASecond()
    {
        Load(0, quiet: false);
        var player = Find("Player").GetComponent<Rigidbody>();
        // Frozen on purpose, so the test can see the level start release the player to None.
        player.constraints = RigidbodyConstraints.FreezeAll;
        Animal enemy = Level.enemies[0], held = Level.enemies[1];
        Run(0.1f);
        Assert.Equal(RigidbodyConstraints.None, player.constraints);
        Run(1.6f);
        Assert.True((enemy.transform.position - player.transform.position).magnitude < enemy.rangeDistance);
        // At 1.7 s enemy 0 is in range and one hit has taken health from 50 to 40, and one second
        // later to 30. The slider mirrors health.
        Assert.Equal(40, game.PlayerHealth);
        Assert.NotNull(Find("PlayerBlood"));
        Assert.Equal("Attack", enemy.GetComponent<Animation>().playing);
        // Enemy 1 is still at its start, z = 6 + 1. Per the hammer test, it moves only after enemy
        // 0 dies.
        Assert.Equal(7, held.transform.position.z);
        Run(1);
        Assert.Equal(30, game.PlayerHealth);
        Assert.Equal(30, Find("HealthSlider").GetComponent<EnergyBar>().valueCurrent);
    }

    [Fact]
    public void CrocodileInRangeKeepsItsHeightAndHeadingButNotItsPitch()
    {
        Load(0, quiet: false);
        var enemy = Level.enemies[0];
        enemy.isCroco = true;
        enemy.transform.position = new Vector3(4, 2, 4);
        Run(2);
        var player = Find("Player").transform;
        // The player is moved away for one frame and back, then two frames run with the crocodile
        // in range.
        player.position = new Vector3(0, 0, -5);
        Engine.Frame(1 / 30f);
        player.position = new Vector3(0, 0, 0);
        Engine.Frame(1 / 30f);
        Engine.Frame(1 / 30f);
        Assert.Equal(2, enemy.transform.position.y, 3);
        Assert.Equal(0, enemy.transform.eulerAngles.x, 1);
        // From (4,2,4) to the origin the heading is Atan2(-4,-4) = -135°, which eulerAngles wraps
        // to 225°. Looking straight at the player would give a pitch of about 19.5°, since
        // asin(2/6) ≈ 19.5°, so a pitch of 0 shows the tilt is dropped.
        Assert.InRange(enemy.transform.eulerAngles.y, 215, 235);
    }

    [Fact]
    public void HammerHitsTakeEnemyPowerUntilTheEnemyDies()
    {
        Load(0, quiet: false);
        Run(1.7f);
        Animal enemy = Level.enemies[0], next = Level.enemies[1];
        var sounds = enemy.GetComponent<AudioSource>().played;
        // A collider other than the hammer leaves power at 200.
        enemy.gameObject.SendMessage("OnTriggerEnter", Other());
        Assert.Equal(200, enemy.enemyPower);
        enemy.gameObject.SendMessage("OnTriggerEnter", Level.hammer);
        Assert.Equal("Hit", enemy.GetComponent<Animation>().playing);
        Assert.Equal("HammerSound", sounds[sounds.Count - 1].name);
        // The second hammer hit kills: death animation and sound, blood shown, the collider no
        // longer a trigger, and one hit counted.
        enemy.gameObject.SendMessage("OnTriggerEnter", Level.hammer);
        Assert.Equal("Die", enemy.GetComponent<Animation>().playing);
        Assert.Equal("DeadSound", sounds[sounds.Count - 1].name);
        Assert.True(enemy.enemyBlood.activeSelf);
        Assert.False(enemy.GetComponent<CapsuleCollider>().isTrigger);
        Assert.Equal(1, game.NumOfEnemiesHit);
        Run(1.5f);
        // The dead enemy hits no more, so health stays 40, while enemy 1 starts toward the player.
        Assert.Equal(40, game.PlayerHealth);
        Assert.True(next.transform.position.z < 7);
    }

    [Fact]
    public void NonAttackingAnimalRunsToItsTargetAndIsRemoved()
    {
        // Quiet mode hides only the enemies, so the non-attacking animal still runs.
        Load(0);
        var sounds = Find("Animal").GetComponent<AudioSource>().played;
        Run(1);
        Assert.Equal("AttackSound", Assert.Single(sounds).name);
        Run(1.5f);
        // The animal plays its sound once, is gone by 2.5 s and never hurts the player.
        Assert.Null(Find("Animal"));
        Assert.Equal(50, game.PlayerHealth);
    }

    [Fact]
    public void ShotActionPutsABulletAtTheTarget()
    {
        Load(0, quiet: false);
        Run(0.1f);
        Level.enemies[0].gameObject.SendMessage("ShotAction");
        // The stub's Instantiate names the copy "Bullet(Clone)". It lands at z 0, where the player
        // stands.
        Assert.Equal(0, Find("Bullet(Clone)").transform.position.z);
    }

    [Fact]
    public void BackgroundMusicKeepsTheFirstCopyAcrossSceneLoads()
    {
        Load(0);
        Run(0.1f);
        var music = Find("Music");
        // Hidden because Find skips inactive objects. After the reload no active Music is found,
        // yet Instance still holds the first copy.
        music.SetActive(false);
        controller.replayBtn();
        Run(0.1f);
        Assert.Null(Find("Music"));
        Assert.True(BgSoundController.Instance.gameObject == music);
    }

    [Fact]
    public void ChangeTextureSetsTheMaterialTexture()
    {
        Load(0);
        Run(0.1f);
        var painted = Find("Painted");
        Assert.Same(painted.GetComponent<ChangeTexture>().texture, painted.GetComponent<Renderer>().material.mainTexture);
    }

    [Fact]
    public void EnemyRangeClearsPauseOnlyForThePlayer()
    {
        Load(0);
        var range = Find("EnemyRange");
        game.pauseStatus = true;
        range.SendMessage("OnTriggerEnter", Other());
        Assert.True(game.pauseStatus);
        // Only a collider on the Player object clears the pause.
        range.SendMessage("OnTriggerEnter", Find("Player").AddComponent<Collider>());
        Assert.False(game.pauseStatus);
    }

    [Theory]
    [InlineData(3, true, true, true)]
    [InlineData(6, false, true, true)]
    [InlineData(8, false, false, true)]
    [InlineData(10, false, false, false)]
    public void LevelActivationHidesStagesByLevelReached(int level, bool first, bool second, bool third)
    {
        Load(0);
        // Both values are stored before the first frame, when LockInApps and LevelActivation
        // start. The data show the first stage hidden from 6, the second from 8 and the third at
        // 10.
        PlayerPrefsX.SetBool("isFirstTime", true);
        PlayerPrefs.SetInt("trackcounter", level);
        Run(0.1f);
        var stages = Find("Stages").GetComponent<LevelActivation>().myContainers;
        Assert.Equal((first, second, third), (stages[0].activeSelf, stages[1].activeSelf, stages[2].activeSelf));
    }

    [Fact]
    public void LockInAppsWritesFirstLaunchDefaultsOnce()
    {
        Load(0);
        Run(0.1f);
        Assert.True(PlayerPrefsX.GetBool("isFirstTime"));
        // Read with a default of true, so false means LockInApps wrote the value. Likewise,
        // rating_dialog read with a default of -1 gives 0.
        Assert.False(PlayerPrefsX.GetBool("cts_unlock_remove_ads", true));
        Assert.Equal((0, 1), (PlayerPrefs.GetInt("rating_dialog", -1), PlayerPrefs.GetInt("trackcounter")));
        PlayerPrefs.SetInt("trackcounter", 4);
        controller.replayBtn();
        Run(0.1f);
        // A second start keeps the stored counter of 4 instead of seeding it again.
        Assert.Equal(4, PlayerPrefs.GetInt("trackcounter"));
    }

    [Fact]
    public void PatrollerPausesAtEachWaypointAndLoops()
    {
        Load(0);
        var patroller = Find("Patroller").transform;
        Run(1.7f);
        // At 1.7 s the patroller is at the first waypoint, 5 units away, and 0.7 s later it is
        // still there, inside its 1 s pause.
        Assert.InRange(patroller.position.z, 4.5f, 5.5f);
        Run(0.7f);
        Assert.InRange(patroller.position.z, 4.5f, 5.5f);
        Run(6);
        Assert.InRange(patroller.position.z, 14.5f, 15.5f);
        Run(2);
        // After reaching z 15 it heads back toward the first waypoint. Three waypoints give two
        // gizmo lines.
        Assert.True(patroller.position.z < 14);
        patroller.gameObject.SendMessage("OnDrawGizmos");
        Assert.Equal(2, Gizmos.lines.Count);
    }
}
