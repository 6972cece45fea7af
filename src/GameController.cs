/*
 * Runs the wave loop of a level and the pause for upgrades between waves. The Spawner coroutine
 * moves to the next wave, updates the on-screen wave number, stores a new best wave, and then
 * creates a fixed list of enemies one at a time through SpawnEnemy, which counts each one in
 * enemiesLeft. FixedUpdate waits until that count is zero and no wave is still spawning. It then
 * starts UpgradePause, which darkens the screen, turns off player controls and shows the upgrade
 * panel. CloseUpgradeScreen reverses those steps and starts Spawner again, so waves and upgrades
 * take turns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GameController : MonoBehaviour{
    public GameObject spawnChecker;

    private bool spawn;
    /// <summary>
    /// True while a wave is spawning and also through the whole upgrade pause; FixedUpdate opens
    /// the upgrade screen only while it is false.
    /// </summary>
    private bool spawning;
    private bool waveActive;

    private float spawnWait;
    private float waveWait;

    private int waveEnemyCount;
    /// <summary>
    /// Raised by one in each SpawnEnemy call, when the checker is created; this class never lowers
    /// it, and FixedUpdate treats a count of zero as the end of the wave.
    /// </summary>
    public int enemiesLeft;
    private int numberOfEnemies;
    private int numberOfEnemiesLastFrame;

    public GameObject[] typesOfEnemies;
    public int enemyShips;

    public int maxEnemies;
    public float currentTimeScale = 1f;
    private float targetTimeScale = 1f;


    public int waveNum;
    public float spawnRadius;

    public GameObject player;
    public Vector3 playerPositionVect3;

    public GameObject upgradeScreen;
    private Image blackScreen;
    private float alpha;
    /// <summary>
    /// Set to 0.5 during the upgrade pause and to 0 on close; alpha eases toward it on every
    /// physics step.
    /// </summary>
    private float targetAlpha;
    private bool startUpgrade;

    public float newPlayerSpeed;
    private float curPlayerSpeed;

    void Start() {
        // Spawner multiplies this by 0.8 before each wave, so the gap between spawns is 0.64 s in
        // wave 1, 0.512 s in wave 2 and 0.4096 s in wave 3.
        spawnWait = 0.8f;
        waveWait = 0f;
        maxEnemies = 10;

        player = GameObject.Find("Player");

        // Wave 1 starts as soon as the scene runs; every later wave is started by
        // CloseUpgradeScreen.
        StartCoroutine("Spawner");

        blackScreen = GameObject.Find("BlackScreen").GetComponent<Image>();
    }

    private void FixedUpdate() {
        // On the first physics step the coroutine has already set spawning to true, so this cannot
        // fire before wave 1 has spawned anything.
        if(enemiesLeft == 0 && !spawning) {
            startUpgrade = true;
        }
        if(startUpgrade) {
            UpgradeScreen();
        }
        // Moves a fixed share of the remaining gap per step: with a 0.02 s step the factor is
        // 0.14, so fading from 0 to 0.5 gives 0.07, then about 0.13, and so on.
        alpha = Mathf.Lerp(alpha, targetAlpha, 7f * Time.deltaTime);

        
       
        blackScreen.color = new Color(0f,0f,0f,alpha);
    }

    /// <summary>
    /// Creates a spawn checker at the origin and hands it the enemy prefab at index i and the spawn
    /// radius; the enemy counts as alive here, before it appears.
    /// </summary>
    private void SpawnEnemy(int i) {
        GameObject a = Instantiate(spawnChecker, Vector3.zero, Quaternion.identity);
        a.GetComponent<SpawnChecker>().enemy = typesOfEnemies[i];
        a.GetComponent<SpawnChecker>().spawnRadius = spawnRadius;
        enemiesLeft++;
    }

    private void UpgradeScreen(){
        // Marks the game as busy so that FixedUpdate does not start a second pause while
        // enemiesLeft is still zero.
        spawning = true;
        startUpgrade = false;
        StartCoroutine("UpgradePause");
        print("Upgrade");


    }

    /// <summary>
    /// The waits run in order: 0.25 s before the fade starts, 0.15 s more before controls are
    /// turned off, then 0.4 s of real time before the panel is shown and initialised.
    /// </summary>
    private IEnumerator UpgradePause() {
        yield return new WaitForSeconds(0.25f);
        targetAlpha = 0.5f;


        yield return new WaitForSeconds(0.15f);
        player.GetComponent<PlayerMovement>().enabled = false;
        GameObject.Find("SteeringWheel").GetComponent<SteeringWheelController>().enabled = false;
        // Uses real time, so this wait still ends if the time scale has been set to zero.
        yield return new WaitForSecondsRealtime(0.4f);
        upgradeScreen.SetActive(true);
        upgradeScreen.GetComponent<UpgradeManager>().Initialize();
    }

    /// <summary>
    /// Reverses the pause (fade out and controls on again) and starts the next wave; spawning is
    /// already true, so the gate stays shut until that wave ends.
    /// </summary>
    public void CloseUpgradeScreen() {
        targetAlpha = 0f;
        player.GetComponent<PlayerMovement>().enabled = true;
        GameObject.Find("SteeringWheel").GetComponent<SteeringWheelController>().enabled = true;
        StartCoroutine("Spawner");
        upgradeScreen.SetActive(false);
    }

    /// <summary>
    /// Runs one wave: it sets spawning, moves to the next wave number, shows it, records a high
    /// score, shortens spawnWait and then waits waveWait seconds, which Start sets to 0.
    /// </summary>
    private IEnumerator Spawner() {
        spawning = true;
        waveNum++;
        GameObject.Find("WaveNum").GetComponent<Text>().text = waveNum + string.Empty;
        HighWaveCheck(waveNum);
        // The shrink happens before the wave's own spawns, so even wave 1 uses 0.8 × 0.8 = 0.64 s.
        spawnWait *= 0.8f;
        print("Wave " + waveNum);
        yield return new WaitForSeconds(waveWait);
        
        // Each block below spawns a fixed series of typesOfEnemies indexes with spawnWait between
        // spawns; for example, wave 1 creates two enemies of index 0 about 0.64 s apart. A wave
        // number with no block creates no enemies.
        if(waveNum == 1) {
            SpawnEnemy(0);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(0);
        }
        if(waveNum == 2) {
            SpawnEnemy(0);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(0);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(0);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(0);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(0);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(0);
        }
        if(waveNum == 3) {
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
        }
        if(waveNum == 4) {
            SpawnEnemy(0);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(0);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(0);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(0);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
        }
        if(waveNum == 5) {
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
        }
        if(waveNum == 6) {
            SpawnEnemy(2);
        }
        if(waveNum == 6) {
            SpawnEnemy(2);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(3);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(3);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(3);
            yield return new WaitForSeconds(spawnWait);
        }
        if(waveNum == 7) {
            SpawnEnemy(2);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(2);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(3);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(3);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
        }
        if(waveNum == 8) {
            SpawnEnemy(2);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(2);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(4);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(4);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(4);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
        }
        if(waveNum == 9) {
            SpawnEnemy(2);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(2);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(2);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(2);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(2);
            yield return new WaitForSeconds(spawnWait);
        }if(waveNum == 10) {
            SpawnEnemy(3);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(3);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(3);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(2);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(2);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(2);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(2);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(1);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(4);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(4);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(4);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(4);
            yield return new WaitForSeconds(spawnWait);
            SpawnEnemy(4);
            yield return new WaitForSeconds(spawnWait);

        }
        if(waveNum == 11) {
            // Wave 11 creates no enemies and sets the player's lives to zero.
            player.GetComponent<PlayerDeath>().lives = 0;
        }



        // Clearing this lets FixedUpdate open the upgrade screen once every enemy counted in
        // enemiesLeft is gone.
        spawning = false;
    }

    /// <summary>
    /// PlayerPrefs.GetInt gives 0 for a key that is not stored yet, so the first wave reached is
    /// always saved as the best.
    /// </summary>
    public void HighWaveCheck(int waveNum) {
        if(waveNum > PlayerPrefs.GetInt("highwave")) {
            Debug.Log("New Highwave!: " + waveNum);
            PlayerPrefs.SetInt("highwave", waveNum);
        }
    }
}
