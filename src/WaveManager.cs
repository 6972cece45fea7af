// WAVE MANAAGER

using System.Collections;
using EasyButtons;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WaveManager : MonoBehaviour
{
    // Debug Stuff
    public float currentTimeScale = 1f;
    /// <summary>
    /// When false, SpawnEnemy returns before creating anything, so enemy spawning can be switched
    /// off.
    /// </summary>
    public bool spawnEnemies = true;
    /// <summary>
    /// Prefabs indexed by the values EnemyGroupRandom writes into enemyWave; from wave ten the
    /// indices reach 7, so eight entries are needed.
    /// </summary>
    public GameObject[] typesOfEnemies;

    #region Misc Objects

    public GameObject spawnChecker;

    #endregion

    #region Spawning Variables

    /// <summary>
    /// Enemy indices for the current round; only the first maxEnemies slots are read, and
    /// maxEnemies never exceeds 7, the length Start allocates.
    /// </summary>
    public int[] enemyWave;

    public bool spawning;
    private bool waveActive;

    private float spawnWait = 1.0f;
    private float roundWait = 6.0f;

    private int waveEnemyCount;

    public int enemiesLeft = 0;
    public int currentWave;
    /// <summary>
    /// Rounds left in the current wave, counted down; EnemyGroupRandom reads it before the
    /// decrement, so 1 means the last round.
    /// </summary>
    public int waveRound;
    private int numberOfEnemiesLastFrame;
    public int maxEnemies = 0;
    public int waveNum;
    public float spawnRadius;

    #endregion

    #region Upgrade Menu Objects

    public GameObject player;
    public Vector3 playerPositionVect3;
    public GameObject upgradeScreen;
    private bool startUpgrade;

    private Image blackScreen;
    private float alpha = 0f;
    private float targetAlpha = 0f;

    private AudioSource music;

    /// <summary>
    /// Grows by one per round from wave twelve on, so wave twelve's two rounds make wave thirteen
    /// run four, whose four rounds make wave fourteen run eight.
    /// </summary>
    int extraWave; // used to increase waveRounds

    private float volTar;

    private float curPlayerSpeed;

    #endregion Upgrade Menu Objects

    // Start() and SpawnWaves() set up and spawn in the first wave 
    void Start()
    {
        if (GameObject.Find("Music") != null)
            music = GameObject.Find("Music").GetComponent<AudioSource>();

        // Both delays must be set before the coroutine starts, since SpawnWaves builds its
        // WaitForSeconds objects from them only once.
        roundWait = 6.0f;
        spawnWait = 1.0f;

        maxEnemies = 0;
        waveRound = 2;

        player = GameObject.Find("Player");

        enemyWave = new int[7];

        spawning = false;
        StartCoroutine(SpawnWaves());

        blackScreen = GameObject.Find("BlackScreen").GetComponent<Image>();
    }

    IEnumerator SpawnWaves()
    {
        #region Wait Times

        WaitForSeconds spawnDelay = new WaitForSeconds(spawnWait);
        WaitForSeconds roundDelay = new WaitForSeconds(roundWait);
        WaitForSeconds endDelay = new WaitForSeconds(1f);

        #endregion Wait Times


        while (true)
        {
            if (waveNum == 9)
            {
                volTar = 0.6f;
            }

            HighWaveCheck(waveNum);
            // A new wave begins only after the previous one is cleared; on the first pass, with
            // waveNum 0 and nothing spawned, this starts wave 1.
            if (enemiesLeft == 0 && !spawning)
            {
                waveNum += 1;
                GameObject.Find("WaveNum").GetComponent<Text>().text = waveNum + "";

                if (SceneManager.GetActiveScene().name != "Main Menu" && waveNum > 1)
                {
                    // Triggers a drop at the start of every wave after the first, except in the
                    // Main Menu scene.
                    GameObject.Find("Managers").GetComponent<DropManager>().Drop();
                }

                waveRound = 2 + extraWave;

                // Repeat for each wave round
                while (waveRound != 0)
                {
                    spawning = true;
                    EnemyGroupRandom();
                    waveRound--;

                    // Each spawn counts toward enemiesLeft at once and is spaced by spawnWait
                    // seconds; rounds are separated by roundWait.
                    for (int i = 0; i < maxEnemies; i++)
                    {
                        SpawnEnemy(enemyWave[i]);

                        enemiesLeft++;

                        yield return spawnDelay;
                    }

                    yield return roundDelay;
                }
            }

            spawning = false;
            // Holds the wave open until enemiesLeft is back to zero, so rewards come only after it
            // is cleared.
            yield return new WaitUntil(() => enemiesLeft == 0 && !spawning);

            // Waves one to nine end with the upgrade screen if the player has lives left; from
            // wave ten on, each cleared wave grants one life instead.
            if (waveNum < 10)
            {
                if (player.GetComponent<PlayerDeath>().lives > 0)
                {
                    startUpgrade = true;
                    UpgradeScreen();
                }
            }
            else
            {
                player.GetComponent<PlayerDeath>().lives += 1;
            }


            if (startUpgrade)
            {
                // Firing stays off while the upgrade screen is up; CloseUpgradeScreen clears
                // startUpgrade to resume the loop.
                player.GetComponent<FIRE2>().enabled = false;
                yield return new WaitUntil(() => startUpgrade == false);
            }

            player.GetComponent<FIRE2>().enabled = true;

            yield return endDelay;
        }
    }

    // EnemyGroupRandom() fills enemyWave with a group of enemies for each wave differing on how many rounds were completed and what wave it's on
    void EnemyGroupRandom()
    {
        int rndNumEnemies = 1;
        int minSelectEnemy = 0;

        // Wave one always uses index 0: two enemies in the first round and three in the last,
        // where a 1-in-20 roll instead spawns enemy 2 directly and keeps the count at two.
        if (waveNum == 1)
        {
            maxEnemies = 2;
            rndNumEnemies = 1;
            minSelectEnemy = 0;

            

            if (waveRound == 1)
            {
                maxEnemies = 3;

                int rand = Random.Range(1, 21);

                if (rand == 1)
                {
                    maxEnemies = 2;
                    rndNumEnemies = 1;
                    minSelectEnemy = 0;

                    SpawnEnemy(2);
                    enemiesLeft += 1;

                }
            }
        }

        if (waveNum == 2)
        {
            // Integer Random.Range excludes its upper bound, so 1 to 12 gives a 1-in-12 chance
            // that the last round holds two copies of enemy 3, since Range(3, 4) is always 3.
            int rand = Random.Range(1, 13);

            if(waveRound == 1 && rand == 1) 
            {
                maxEnemies = 2;
                rndNumEnemies = 4;
                minSelectEnemy = 3;
            }
            else 
            {
                maxEnemies = 4;
                rndNumEnemies = 2;
                minSelectEnemy = 0;
            }
        }

        if (waveNum == 3)
        {
            // Same pattern: a 1-in-6 last round of a single enemy 4, otherwise five enemies drawn
            // from indices 1 and 2.
            int rand = Random.Range(1, 7);

            if(waveRound == 1 && rand == 1) 
            {
                maxEnemies = 1;
                rndNumEnemies = 5;
                minSelectEnemy = 4;
                
            }
            else 
            {
                maxEnemies = 5;
                rndNumEnemies = 3;
                minSelectEnemy = 1;
            } 
        }

        if (waveNum == 4)
        {
            maxEnemies = 7;
            rndNumEnemies = 3;
            minSelectEnemy = 1;
        }

        if (waveNum == 5)
        {
            maxEnemies = 5;
            rndNumEnemies = 4;
            minSelectEnemy = 2;
        }

        if (waveNum == 6)
        {
            maxEnemies = 5;
            rndNumEnemies = 4;
            minSelectEnemy = 3;
        }

        if (waveNum == 7)
        {
            maxEnemies = 6;
            rndNumEnemies = 6;
            minSelectEnemy = 5;
        }

        if (waveNum == 8)
        {
            maxEnemies = 6;
            rndNumEnemies = 6;
            minSelectEnemy = 3;
        }

        if (waveNum == 9)
        {
            maxEnemies = 6;
            rndNumEnemies = 7;
            minSelectEnemy = 3;
        }

        if (waveNum == 10)
        {
            maxEnemies = 6;
            rndNumEnemies = 8;
            minSelectEnemy = 3;
        }

        if (waveNum == 11)
        {
            maxEnemies = 7;
            rndNumEnemies = 8;
            minSelectEnemy = 5;
        }

        // Every wave from twelve on reuses the wave eleven mix, indices 5 to 7, and raises
        // extraWave once per round.
        if (waveNum >= 12)
        {
            maxEnemies = 7;
            rndNumEnemies = 8;
            minSelectEnemy = 5;

            extraWave += 1;
        }

        System.Array.Clear(enemyWave, 0, enemyWave.Length);

        for (int i = 0; i < maxEnemies; i++)
        {
            // Exclusive upper bound: for wave eight, Range(3, 6) picks index 3, 4 or 5.
            int generateRand = Random.Range(minSelectEnemy, rndNumEnemies);

            int enemyToSpawn = generateRand;

            enemyWave[i] = enemyToSpawn;
        }
    }

    void SpawnEnemy(int i)
    {
        if (spawnEnemies == false)
        {
            return;
        }
        
        // Spawns a checker at the origin and hands it the enemy prefab and spawnRadius instead of
        // instantiating the enemy here.
        GameObject spawncheckerManager = Instantiate(spawnChecker, Vector3.zero, Quaternion.identity);
        spawncheckerManager.GetComponent<SpawnChecker>().enemy = typesOfEnemies[i];
        spawncheckerManager.GetComponent<SpawnChecker>().spawnRadius = spawnRadius;
    }

    public void HighWaveCheck(int waveNum)
    {
        // GetInt returns 0 when the key is absent, so the first check stores any positive wave
        // number.
        if (waveNum > PlayerPrefs.GetInt("highwave"))
        {
            PlayerPrefs.SetInt("highwave", waveNum);
        }
    }

    void FixedUpdate()
    {
        if (music != null)
        {
            // A factor of 0.001 per physics step moves the volume only slightly each step; the
            // overlay fade below also runs only when a Music object was found.
            music.volume = Mathf.Lerp(music.volume, volTar, 0.001f);

            alpha = Mathf.Lerp(alpha, targetAlpha, 7f * Time.deltaTime);
            blackScreen.color = new Color(0f, 0f, 0f, alpha);
        }
        
    }

    void UpgradeScreen()
    {
        StartCoroutine("UpgradePause");
    }

    IEnumerator UpgradePause()
    {
        WaitForSeconds Delay1 = new WaitForSeconds(0.25f);
        WaitForSeconds Delay2 = new WaitForSeconds(0.15f);
        WaitForSecondsRealtime Delay3 = new WaitForSecondsRealtime(.4f);

        yield return Delay1;

        targetAlpha = 0.5f;

        yield return Delay2;

        // Movement and steering are disabled after the dimming starts and are re-enabled only by
        // CloseUpgradeScreen.
        player.GetComponent<PlayerMovement>().enabled = false;
        GameObject.Find("SteeringWheel").GetComponent<SteeringWheelController>().enabled = false;
        yield return Delay3;

        upgradeScreen.SetActive(true);
        upgradeScreen.GetComponent<UpgradeManager>().Initialize();
    }

    #region Button Actions

    /// <summary>
    /// Undoes the dimming and input locks set by UpgradePause and clears startUpgrade, which lets
    /// SpawnWaves re-enable firing and continue.
    /// </summary>
    public void CloseUpgradeScreen()
    {
        targetAlpha = 0f;

        player.GetComponent<PlayerMovement>().enabled = true;
        GameObject.Find("SteeringWheel").GetComponent<SteeringWheelController>().enabled = true;

        startUpgrade = false;
        upgradeScreen.SetActive(false);
    }

    #endregion Button Actions
}
