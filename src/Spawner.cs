/*
 * Spawns enemies of one configured type at its own position while it is active and any player is
 * active. In infinite mode it spawns once per spawnInterval while the live count stays below
 * nbEnemyMaxSimultaneous. Otherwise it spawns once per interval until nbEnemyToSpawn have been
 * created. Each spawned enemy gets this object as its spawner and reports its death through
 * incrementActiveEnemy(false). With a kill limit, reaching killLimit closes the spawner and fires
 * eventOnClose.
 */
using UnityEngine;
using UnityEngine.Events;

public class Spawner : MonoBehaviour {

    [SerializeField]
    private GameObject enemy;
    [SerializeField]
    private float spawnInterval;
    [SerializeField]
    bool infiniteSpawn;
    [SerializeField]
    bool hasKillLimit;
    [SerializeField]
    int killLimit;
    int ennemiesKilled;
    [SerializeField]
    int nbEnemyToSpawn;
    [SerializeField]
    int nbEnemyMaxSimultaneous;

    /// <summary>
    /// Counts spawns in finite mode only; it is raised inside each case, so the default type never
    /// counts.
    /// </summary>
    int enemySpawned;

    float timer;
    /// <summary>
    /// Starts false, so nothing spawns until IsActive is set.
    /// </summary>
    bool isActive;
    [SerializeField]
    private enemyType type;

    /// <summary>
    /// Live enemies: raised by one at spawn in infinite mode and lowered by each enemy when its HP
    /// reaches 0.
    /// </summary>
    public int nbEnemyActives;

    [SerializeField]
    UnityEvent eventOnClose;

    // Use this for initialization
    void Start() {
        timer = 0;
        enemySpawned = 0;
    }

    /// <summary>
    /// Every Player-tagged object must have a PlayerController; with two players and one active,
    /// the count is 1 and the result true.
    /// </summary>
    bool AnyPlayerActive() {
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");

        int nbPlayer = 0;
        foreach (GameObject pc in players) {
            if (pc.GetComponent<PlayerController>().IsActif == true) {
                nbPlayer++;
            }
        }
        // True when one or more players are active.
        return nbPlayer >= 1;
    }

    // Update is called once per frame
    void Update() {
        // The timer runs even while inactive, so once activated the first spawn can happen at once
        // if spawnInterval has already passed.
        timer += Time.deltaTime;

        if (isActive && AnyPlayerActive()) {
            if (infiniteSpawn) {
                if (timer >= spawnInterval && nbEnemyActives < nbEnemyMaxSimultaneous) {
                    GameObject spawned = Instantiate(enemy, this.gameObject.transform.position, Quaternion.identity);
                    incrementActiveEnemy(true);
                    switch (type) {
                        case enemyType.GOBELIN:
                            spawned.GetComponent<GobelinController>().spawner = this.gameObject;
                            // Goblins get a sound from the AudioManager under the
                            // GameController-tagged object, played half a second after spawn.
                            spawned.GetComponent<AudioSource>().clip = GameObject.FindGameObjectWithTag("GameController").GetComponentInChildren<AudioManager>().GetGoblinSound();
                            spawned.GetComponent<AudioSource>().PlayDelayed(0.5f);
                            break;
                        case enemyType.GOBELINDIST:
                            spawned.GetComponent<GobelinDistController>().spawner = this.gameObject;
                            break;
                        case enemyType.SPECTRE:
                            spawned.GetComponent<SpectreController>().spawner = this.gameObject;
                            break;
                        case enemyType.SPECTREDIST:
                            spawned.GetComponent<SpectreDistController>().spawner = this.gameObject;
                            break;
                        default:
                            break;
                    }

                    // Reset only after a spawn, so while the cap is full the timer keeps growing
                    // and a freed slot is filled on the next frame.
                    timer = 0;
                }
            } else {
                if (timer >= spawnInterval && enemySpawned < nbEnemyToSpawn) {
                    GameObject spawned = Instantiate(enemy, this.gameObject.transform.position, Quaternion.identity);
                    
                    switch (type) {
                        case enemyType.GOBELIN:
                            spawned.GetComponent<GobelinController>().spawner = this.gameObject;
                            spawned.GetComponent<AudioSource>().clip = GameObject.FindGameObjectWithTag("GameController").GetComponentInChildren<AudioManager>().GetGoblinSound();
                            spawned.GetComponent<AudioSource>().PlayDelayed(0.5f);
                            enemySpawned++;
                            break;
                        case enemyType.GOBELINDIST:
                            spawned.GetComponent<GobelinDistController>().spawner = this.gameObject;
                            enemySpawned++;
                            break;
                        case enemyType.SPECTRE:
                            spawned.GetComponent<SpectreController>().spawner = this.gameObject;
                            enemySpawned++;
                            break;
                        case enemyType.SPECTREDIST:
                            spawned.GetComponent<SpectreDistController>().spawner = this.gameObject;
                            enemySpawned++;
                            break;
                        default:
                            break;
                    }
                    timer = 0;
                }
            }

            // ennemiesKilled is raised through incrementEnemyKilled; at killLimit kills, the
            // CloseSpawner on this object is closed before eventOnClose is invoked.
            if (hasKillLimit && ennemiesKilled >= killLimit) {
                GetComponent<CloseSpawner>().Close();
                eventOnClose.Invoke();
            }            
        }
    }

    public bool IsActive {
        get { return isActive; }
        set { isActive = value; }
    }

    /// <summary>
    /// true adds one and false removes one, with no lower bound.
    /// </summary>
    public void incrementActiveEnemy(bool condition) {
        if (condition) {
            nbEnemyActives++;
        } else {
            nbEnemyActives--;
        }
    }

    public void incrementEnemyKilled() {
        ennemiesKilled++;
    }

}
