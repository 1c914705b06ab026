// The start: a console program that does the part Unity plays for the scripts. It loads a level
// scene built in code, runs frames of 1/30 s and, like a player, swings the hammer at an enemy that
// has reached the player, until the end dialog is up or 120 s of game time have passed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The level comes from the first argument and defaults to 0. Load adds 2, so level 0 is scene 2. A
// non-numeric argument makes int.Parse throw before any scene exists.
Level.Load(args.Length > 0 ? int.Parse(args[0]) : 0);
float swung = 0;
// Time.time is scaled time, so it stops advancing once timeScale is 0. Without the first condition
// a finished or paused game would never reach the 120 s limit and the loop would not end.
while (Time.timeScale > 0 && Time.time < 120)
{
    Engine.Frame(1 / 30f);
    // Allows at most one swing per 0.3 s of game time. Because swung starts at 0, the first swing
    // comes once Time.time reaches 0.3, about the ninth frame.
    if (Time.time - swung < 0.3f) continue;
    swung = Time.time;
    // Takes the first enemy in list order that still has power and is within its own rangeDistance
    // of the player, measured as full 3D distance.
    Animal reached = Level.enemies.FirstOrDefault(e => e.enemyPower > 0 && (e.transform.position - e.Player.position).magnitude < e.rangeDistance);
    // Delivers the hammer collider the way a physics trigger would. In the tests, two such hits
    // take an enemy of power 200 to its death.
    if (reached != null) reached.gameObject.SendMessage("OnTriggerEnter", Level.hammer);
}
var game = GameManager.Instance;
// A win needs hits strictly above the threshold. For level 0 the tests show a threshold of 2, so 3
// hits are needed. trackcounter prints 0 if nothing ever stored it.
Debug.Log((game.NumOfEnemiesHit > game.LevelThreshold ? "won" : "lost") + " PlayerHealth " + game.PlayerHealth
    + " NumOfEnemiesHit " + game.NumOfEnemiesHit + " currentLevel " + game.currentLevel + " trackcounter " + PlayerPrefs.GetInt("trackcounter"));

/// <summary>
/// The level scene, built in code as Unity would load it; level n is scene n + 2. Blank objects
/// stand in for art.
/// </summary>
public static class Level
{
    /// <summary>
    /// The list object is never replaced. Build clears it and refills it on every scene load, so a
    /// caller that holds it sees the current level's enemies.
    /// </summary>
    public static readonly List<Animal> enemies = new List<Animal>();
    /// <summary>
    /// Reassigned by each Build. The tests show that an enemy loses power only when this collider
    /// touches it and not when another collider does.
    /// </summary>
    public static Collider hammer;

    // Sets the level as the main menu would and loads its scene.
    public static void Load(int level)
    {
        // Set before the scene loads, so the scene's scripts already see the level when they first
        // run.
        GameManager.Instance.currentLevel = level;
        // The same builder serves scenes 2 to 7, that is, levels 0 to 5. Any other level loads a
        // scene with no builder, which comes up empty with no enemies.
        for (int scene = 2; scene <= 7; scene++) Engine.scenes[scene] = Build;
        Application.LoadLevel(level + 2);
    }

    /// <summary>
    /// An inactive blank cannot be reached through GameObject.Find, because the stub finds only
    /// active objects.
    /// </summary>
    static GameObject Blank(string name, bool active = true, float z = 0)
    {
        var blank = new GameObject(name);
        blank.SetActive(active);
        blank.transform.position = new Vector3(0, 0, z);
        return blank;
    }

    /// <summary>
    /// The components go on before Animal, so they already exist when the stub runs Animal's Awake
    /// inside AddComponent. The fields are set after Awake but before the frame loop calls Start.
    /// </summary>
    static Animal Creature(string name, float x, float z, GameObject player, GameObject blood, GameObject slider)
    {
        var body = Blank(name);
        body.transform.position = new Vector3(x, 0, z);
        body.AddComponent<Animation>();
        body.AddComponent<AudioSource>();
        body.AddComponent<Rigidbody>();
        body.AddComponent<CapsuleCollider>();
        var animal = body.AddComponent<Animal>();
        animal.Player = player.transform;
        animal.playerblood = blood;
        animal.slider = slider;
        // Each enemy gets its own hidden blood object. The hammer test expects it to be active
        // once the enemy dies.
        animal.enemyBlood = Blank(name + "Blood", false);
        animal.bullet = Blank("Bullet");
        animal.attackAnim = "Attack";
        animal.runAnim = "Run";
        animal.hitAnim = "Hit";
        animal.dieAnim = "Die";
        // The clips carry names so the tests can tell from the AudioSource record which sound
        // played last.
        animal.attackSound = new AudioClip { name = "AttackSound" };
        animal.animalDeadSound = new AudioClip { name = "DeadSound" };
        animal.hammerAttackSound = new AudioClip { name = "HammerSound" };
        return animal;
    }

    public static void Build()
    {
        // The frame loop visits objects in creation order, so LockInApps starts first in the first
        // frame.
        Blank("LockInApps").AddComponent<LockInApps>();
        Blank("Music").AddComponent<BgSoundController>();
        // Plain markers, each findable by name while active. The tests check which of them are
        // active or moved after a pause, win or loss.
        foreach (var name in new[] { "DashBoard", "DialogBox", "GameOverText", "ResumeBtn", "WinText", "PauseText", "WheelFR", "WheelRL",
            "HelpDialog1", "HelpDialog2", "NextButton", "HelpScreen", "Nob", "Boxes", "Box1", "Box2", "Box3", "Pin" })
            Blank(name);
        foreach (var name in new[] { "GameOverSound", "WinSound", "BoxSound" }) Blank(name).AddComponent<AudioSource>();

        var player = Blank("Player");
        player.AddComponent<Rigidbody>();
        hammer = Blank("hammer_jnt").AddComponent<Collider>();
        // The player's blood starts hidden. The chase test expects it to be findable after the
        // first enemy hit.
        GameObject blood = Blank("PlayerBlood", false), slider = Blank("HealthSlider");
        slider.AddComponent<EnergyBar>();
        enemies.Clear();
        // Eleven enemies, index 0 to 10, stand in a line at z = 6 to 16 in front of the player at
        // the origin. Enemy 0 is the closest, and each has power 200.
        for (int i = 0; i <= 10; i++)
        {
            var enemy = Creature("Enemy" + i, 0, 6 + i, player, blood, slider);
            enemy.zombieType = i;
            enemy.enemyPower = 200;
            enemies.Add(enemy);
        }

        // This animal does not attack and has a NavMeshAgent. Its target lies 10 units straight
        // along z, from z 5 to z -5.
        var animal = Creature("Animal", -10, 5, player, blood, slider);
        animal.isAttacking = false;
        animal.gameObject.AddComponent<NavMeshAgent>();
        animal.target = animal.targetNav = Blank("AnimalTarget").transform;
        animal.target.position = new Vector3(-10, 0, -5);

        var patroller = Blank("Patroller");
        patroller.AddComponent<CharacterController>();
        patroller.AddComponent<Animation>();
        var patrol = patroller.AddComponent<WayPoint>();
        // The waypoints lie on the z axis at 5, 10 and 15, and the patroller starts at the origin.
        patrol.waypoint = new[] { Blank("WayPoint1", true, 5).transform, Blank("WayPoint2", true, 10).transform, Blank("WayPoint3", true, 15).transform };
        patrol.pauseDuration = 1;

        var painted = Blank("Painted");
        painted.AddComponent<Renderer>();
        painted.AddComponent<ChangeTexture>().texture = new Texture();
        Blank("EnemyRange").AddComponent<EnemyRange>();
        // The three stage containers are hidden according to the stored level reached, per
        // LevelActivationHidesStagesByLevelReached.
        Blank("Stages").AddComponent<LevelActivation>().myContainers.AddRange(new[] { Blank("Stage1"), Blank("Stage2"), Blank("Stage3") });

        // Controller is created after the other scripted objects, so in each frame it starts and
        // updates after them.
        var controller = Blank("Controller").AddComponent<Controller>();
        controller.storyCamera = Blank("StoryCamera");
        // The intro test expects the story camera to end at this z of -20.
        controller.cameraDest = Blank("CameraDest", true, -20);
        // Starts inactive. The intro test expects it to be active once the intro has finished.
        controller.winCheckpoint = Blank("WinCheckpoint", false);
        controller.helpDialog = Blank("HelpDialog");
        controller.playerAnim = Blank("PlayerAnim");
        controller.playerAnim.AddComponent<Animation>();
        controller.helpScreenScene = Blank("HelpScreenScene", false);
        controller.SupportDialog = Blank("SupportDialog", false);
        controller.RateUsBtn = Blank("RateUsBtn");
        controller.MoreFunBtn = Blank("MoreFunBtn");
        controller.SupportUsBtn = Blank("SupportUsBtn", false);
        controller.cameraArray = new[] { Blank("Camera1"), Blank("Camera2") };
        foreach (var view in controller.cameraArray) view.AddComponent<Camera>();
    }
}
