/*
 * Drives an enemy animal that stays idle until the player is within attackDistance and the shared
 * GameManager's NumOfEnemiesHit count has reached this animal's zombieType. Each frame, Update
 * moves the animal toward its target and plays the run animation. A non-attacking animal uses its
 * NavMeshAgent toward targetNav; an attacking one moves forward while facing target. Once within
 * rangeDistance, a non-attacking animal destroys itself, and an attacking one damages the player
 * and starts showBlood. showBlood updates the energy bar and, after about a second, clears
 * isReached so the next hit can land. OnTriggerEnter lowers enemyPower on hammer hits and, at
 * zero, marks the animal dead and increments NumOfEnemiesHit.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Animal : MonoBehaviour
{
    bool isInRange;
    int currentState;
    public float shotDelay=0.5f;
    public float speed = 2f;
    RaycastHit hit;
    public float attackDistance=20f;
    public float rangeDistance=3f;
    GameObject player;
    int playerEnergy;
    public GameObject playerblood;
    public GameObject slider;
    public Transform Player;
    public Transform target, targetNav;
    private NavMeshAgent agent;
    public int enemyDamage=10;
    public int zombieType;
    public int enemyPower; //2 hit = 200, 3 hit=300, 5 hit = 500 hit-100
    public bool isAttacking=true;
    Transform myTransform;
	public GameObject enemyBlood;
    public GameObject bullet;

    public string attackAnim,runAnim,hitAnim,dieAnim;
    GameObject bloodPrefab;
    bool isFirstTime;

    public AudioClip attackSound, animalDeadSound, hammerAttackSound;
    private AudioSource sound;

    bool isDied;
    bool startAttack;
    bool isReached;
    bool isTextureEnabled;

    float yPosition;
    public bool isCroco;

    public bool isOtherAnimals;


    bool isLookAtRunning;

    // Use this for initialization
    void Start()
    {
        // The starting height is saved so a crocodile can be pinned back to it while in range.
        yPosition = transform.position.y;
        if (gameObject.GetComponent<NavMeshAgent>() != null)
        {
            agent = GetComponent<NavMeshAgent>();
        }
        currentState = 0;
        myTransform = gameObject.transform;
        if (isAttacking)
        {
            target = Player.transform;
        }
        // This value is not read anywhere.
        playerEnergy = 50;
        isDied = false;
        isFirstTime = true;
        sound = GetComponent<AudioSource>();
        
        
    }

    // Update is called once per frame
    void Update()
    {
        if ((Player.position - myTransform.position).magnitude < attackDistance)
        {
            Debug.Log("Enemy comes in range !");
            startAttack = true;
        }

        // startAttack is never reset, so once the player has come close, only the kill count and
        // death gate the chase; for example, zombieType 2 waits until two enemies have died.
        if ((startAttack) && (GameManager.Instance.NumOfEnemiesHit >= zombieType) && !isDied)
        {

            if (currentState == 0)
            {
                
                if ((gameObject.GetComponent<NavMeshAgent>() != null) && !isAttacking)
                {
                    agent.SetDestination(targetNav.position);
                }
                else {
                    // Translate moves along the local forward axis, so the move follows the
                    // rotation set from the previous frame's heading.
                    transform.Translate(0, 0, speed * Time.deltaTime);
                    transform.rotation = Quaternion.LookRotation(target.position - transform.position);
                    if (isInRange)
                    {
                       // For a crocodile, the height and the x rotation are reset so it stays
                       // level instead of tilting toward the target.
                       if (isCroco) {
                            transform.position = new Vector3(transform.position.x, yPosition, transform.position.z);
                            transform.rotation = Quaternion.Euler(new Vector3(0,transform.eulerAngles.y,transform.eulerAngles.z));
                        }
                    }
                }
                GetComponent<Animation>().Play(runAnim);

                // isFirstTime makes a non-attacking animal play its attack sound only once.
                if (!isAttacking && isFirstTime)
                {
                    sound.PlayOneShot(attackSound);
                    isFirstTime = false;
                }

            }
            if ((target.position - myTransform.position).magnitude < rangeDistance)
            {
                isInRange = true;
                Debug.Log("freeze");
                // isReached blocks further hits until showBlood clears it, so with enemyDamage 10
                // a player who stays in range loses 10 health about once a second.
                if (!isReached)
                {

                    if (!isAttacking)
                    {
                        Destroy(this.gameObject);
                        Debug.Log("destoryed");
                    }
                    else {
                        transform.LookAt(Player);
                        GetComponent<Animation>().Play(attackAnim);
                        // Setting state 1 skips the chase block while attacking; the else branch
                        // sets it back to 0 when the target leaves range.
                        currentState = 1;

                        isReached = true;
                        GameManager.Instance.PlayerHealth = GameManager.Instance.PlayerHealth - enemyDamage;
                        StartCoroutine(showBlood());
                        Debug.Log("Player health " + GameManager.Instance.PlayerHealth);
                        sound.PlayOneShot(attackSound);
                        Debug.Log("player heath" + GameManager.Instance.PlayerHealth);
                        
                    }
 
                }

            }
            else
            {

                gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                Player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

                isInRange = false;
                currentState = 0;
                Debug.Log("Nothing detected ..!");
                isTextureEnabled = false;

            }
        }

   }

    IEnumerator showBlood()
    {
        playerblood.SetActive(true);
        // The bar receives the health value after the damage has been subtracted.
        slider.GetComponent<EnergyBar>().valueCurrent = GameManager.Instance.PlayerHealth;
       yield return new WaitForSeconds(0.5f);
        playerblood.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        isReached = false;
    }

    void OnTriggerEnter(Collider collider)
    {
        Debug.Log( collider.name );
        Debug.Log("enemy pwoer"+ enemyPower);
        if (collider.name == "hammer_jnt")
        {
             // Each hammer hit removes 100, so a power of 300 dies on the third hit; death happens
             // only when the power lands exactly on zero.
             enemyPower = enemyPower - 100;
             Debug.Log("enemy pwoer"+ enemyPower);
            if(enemyPower >0)
            {
                this.GetComponent<Animation>().Play(hitAnim);
                sound.PlayOneShot(hammerAttackSound);
            }
        	else if(enemyPower ==0)
            {
                Debug.Log("enemy pwoer"+ enemyPower);
                GetComponent<Animation>().Play(dieAnim);
                // The capsule stops acting as a trigger and becomes a solid collider once dead.
                gameObject.GetComponent<CapsuleCollider>().isTrigger = false;
                enemyBlood.SetActive(true);
                isDied = true;
                playerblood.SetActive(false);
                // StopAllCoroutines can interrupt showBlood before it hides the overlay, which is
                // why the overlay is hidden just above.
                StopAllCoroutines();
                // Raising the count unlocks animals whose zombieType is higher.
                GameManager.Instance.NumOfEnemiesHit++;
                sound.PlayOneShot(animalDeadSound);
                Debug.Log("enemies hit "+GameManager.Instance.NumOfEnemiesHit);
            }
        }
    }

    /// <summary>
    /// Spawns a bullet at the target's position, aimed along the line from this animal to the
    /// target, then waits a random time between shotDelay and shotDelay plus 2 seconds.
    /// </summary>
    IEnumerator	ShotAction()
    {
        Debug.Log("Shoot action called !");
        Instantiate(bullet, target.position, Quaternion.LookRotation(target.position - transform.position));
        yield return new WaitForSeconds(UnityEngine.Random.Range(shotDelay,shotDelay+2f));
    }
 }
