/*
 * Runs a level's wave loop and decides whether the level is won or lost. Awake spawns the selected
 * player prefab and sets emission on the listed materials. It also builds an inactive pool of
 * every enemy prefab, sized from the waves, and tallies level-wide static counts. Update works as
 * a state machine: COUNTING waits out the timer, SPAWNING runs the WaveSpawner coroutine, and
 * WAITING holds until the static enemesActev list empties, after which WavCompleted moves to the
 * next wave or schedules the win. Enemies come from the pool through PooledEnemy and get their
 * targets from TargetSelecter, using the point lists on s. The static counters outlive the scene
 * and are zeroed in OnScenUnloaded.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
public class NewSpawner : MonoBehaviour
{
    public Material[]  emissionMatirial;
    public bool isDay;
    /// <summary>
    /// Seconds that LevelWonEnu waits after the last wave is cleared before WonLevel runs.
    /// </summary>
    [SerializeField] int wonLevelTimer = 6;
    /// <summary>
    /// LostLevel counts this down frame by frame while s.targets is empty, and the lose panel
    /// appears once it reaches zero.
    /// </summary>
    [SerializeField] float lastBuldingAnemationTime = 5f;
    public TaScolecter s;
    [SerializeField] private Transform playerSpawnPoint;
    /// <summary>
    /// Spawn points already used in the current batch. WaveSpawner skips these, and the list is
    /// cleared once maxActevEnemes enemies have been placed, when a wave completes and when the
    /// scene unloads.
    /// </summary>
    public List<Transform> noSpawn = new List<Transform>();

    public GameObject winOrLosePanel;
    public LevelUi levelUi;

    [SerializeField] int accurasyReward;
    bool replayedLevel;

    public int levelReward;
    /// <summary>
    /// These counters are static, so they keep their values across scene loads until OnScenUnloaded
    /// zeroes them.
    /// </summary>
    public static int enemyesKilled;
    public static int enemyKillsReward;
    /// <summary>
    /// Shots are counted as floats, so shotsHit / shotsFired in WonLevel divides as a fraction and
    /// not as integers.
    /// </summary>
    public static float shotsFired = 0;
    public static float shotsHit = 0;

    public static int numberOfEnemyInAllWaves;
    /// <summary>
    /// The largest enemyCount of any single wave, used in Awake as a floor when
    /// noumberOfBombsForLevel is raised for non-bomber enemies.
    /// </summary>
    public static int bigstNumberEnemysInWavs;

    public static int noumberOfBombsForLevel;
    int maxBombsInAllBombers;

    public GameObject player;

    [Header("WAVES")]
    public Wave[] waves;
    [System.Serializable]
    public class Wave
    {
        /// <summary>
        /// WaveSpawner lowers this as it places enemies, so once a wave has begun it holds the
        /// number still to spawn.
        /// </summary>
        public int enemyCount;

        public Enemy enemyPrefab;
        public float timeBetwenEnemes;
        [Range(1, 5)]
        public int maxActevEnemes;
        public Enemy.Difficulty difficulty;
    }
    int nextWav = 0;
    [SerializeField] float timeBetwenWaves;
    /// <summary>
    /// Seconds left before the next wave starts; Update counts it down, and only WavCompleted
    /// resets it.
    /// </summary>
    float count;

    
    /// <summary>
    /// The live enemies. WAITING ends only when this list is empty, and backup spawning refills it
    /// up to maxActevEnemes as it shrinks.
    /// </summary>
    public static List<Enemy> enemesActev = new List<Enemy>();
    public enum SpawnState { SPAWNING, WATIING, COUNTING };
    SpawnState state = SpawnState.COUNTING;
    /// <summary>
    /// Each enemy prefab maps to its pooled instances, and the list's Capacity is used as the pool
    /// size.
    /// </summary>
    public Dictionary<GameObject, List<GameObject>> enemysPoolInfo = new Dictionary<GameObject, List<GameObject>>();
    private void Awake()
    {

        SceneManager.sceneUnloaded += OnScenUnloaded;
        shotsFired = 0;
        shotsHit = 0;

        // A build index below levelsUnlocked means the level was already beaten, which halves its
        // rewards in WonLevel; an index above levelsUnlocked leaves the default of false.
        if (SceneManager.GetActiveScene().buildIndex < SaveManger.saveInstance.levelsUnlocked)
        {
            replayedLevel = true;
        }
        else if (SceneManager.GetActiveScene().buildIndex == SaveManger.saveInstance.levelsUnlocked)
        {
            replayedLevel = false;
        }
        // FindGameObjectWithTag only finds active objects, so the panel must be active when the
        // scene loads; it is hidden at the end of Awake.
        winOrLosePanel = GameObject.FindGameObjectWithTag("Wen or Lose panel");
        levelUi = winOrLosePanel.GetComponentInParent<LevelUi>();

        int curentPlayer = SaveManger.saveInstance.curentPlayer;
        GameObject playerToSpawn = SaveManger.saveInstance.playerPrefabs[curentPlayer];
        player = Instantiate(playerToSpawn, playerSpawnPoint.position, Quaternion.identity);

        // The keyword is switched on the shared material assets, so every renderer using them
        // lights up or goes dark together.
        foreach(Material material in emissionMatirial)
        {
            if (isDay)
            {
                
                material.DisableKeyword("_EMISSION");
            }
            else
            {
                material.EnableKeyword("_EMISSION");
            }
        }
        // A new pool list has a Capacity of 0, so the check further down sets it to the wave's
        // enemyCount, and a prefab shared by several waves grows to the largest count. Example:
        // jet waves of 4 and then 7 give a Capacity of 4, then 4 + 3 = 7 pooled jets.
        foreach (Wave wave in waves)
        {
            numberOfEnemyInAllWaves += wave.enemyCount;
            if (!enemysPoolInfo.ContainsKey(wave.enemyPrefab.gameObject))
            {
                enemysPoolInfo.Add(wave.enemyPrefab.gameObject, new List<GameObject>());
                
            }
            else if (enemysPoolInfo[wave.enemyPrefab.gameObject].Capacity < wave.enemyCount)
            {
                enemysPoolInfo[wave.enemyPrefab.gameObject].Capacity += wave.enemyCount - enemysPoolInfo[wave.enemyPrefab.gameObject].Capacity;

            }

            if (wave.enemyCount > bigstNumberEnemysInWavs)
            {
                bigstNumberEnemysInWavs = wave.enemyCount;
            }

            if (enemysPoolInfo[wave.enemyPrefab.gameObject].Capacity < 2)
            {
                enemysPoolInfo[wave.enemyPrefab.gameObject].Capacity = wave.enemyCount;
            }

        }
        foreach (KeyValuePair<GameObject, List<GameObject>> pair in enemysPoolInfo)
        {
            for (int i = 0; i < pair.Value.Capacity; i++)
            {
                GameObject enemyObject = Instantiate(pair.Key);
                Enemy enemy = enemyObject.GetComponent<Enemy>();
                if(enemy.currentEnemyType == Enemy.EnemyType.Bomber || enemy.currentEnemyType == Enemy.EnemyType.StealthBomber)
                {
                    // Each pooled bomber adds its bombs to both totals. Example: three bombers of
                    // 2 bombs raise both totals 2, 4, 6, because 2 + previous > previous each
                    // time.
                    if (enemy.GetComponent<EnemyBomber>().numberOfBombs + maxBombsInAllBombers > noumberOfBombsForLevel )
                    {
                        int bomberBombs = enemy.GetComponent<EnemyBomber>().numberOfBombs;
                        noumberOfBombsForLevel += bomberBombs;
                        maxBombsInAllBombers += bomberBombs;
                    }

                }
                else if (enemy.currentEnemyType == Enemy.EnemyType.Jet || enemy.currentEnemyType == Enemy.EnemyType.Stealth || enemy.currentEnemyType == Enemy.EnemyType.Cruise || enemy.currentEnemyType == Enemy.EnemyType.Civilian)
                {
                    // A fighter, cruise or civilian enemy adds one bomb while the total is below
                    // the bomber total or, failing that, below the largest wave size. Example:
                    // with 6 bomber bombs and a largest wave of 8, two jets raise the total to 7
                    // and then 8.
                    if (noumberOfBombsForLevel < maxBombsInAllBombers)
                    {
                        noumberOfBombsForLevel += 1;
                    }
                    else if(noumberOfBombsForLevel < bigstNumberEnemysInWavs)
                    {
                        noumberOfBombsForLevel += 1;
                    }
                    
                    
                }

                // Inactive objects are what PooledEnemy treats as free.
                enemyObject.SetActive(false);
                pair.Value.Add(enemyObject);
                Debug.Log("pool dic :" + pair.Key + " /  index: " + pair.Value.IndexOf(enemyObject));
            }
            Debug.Log("dic :" + pair.Key + " / " + pair.Value.Capacity );
        }
        Debug.Log("maxxxx :  " + bigstNumberEnemysInWavs);
        Debug.Log("Bombes Nuomber :  " + noumberOfBombsForLevel);

        // The first wave also waits the full timeBetwenWaves.
        count = timeBetwenWaves;
        winOrLosePanel.SetActive(false);
    }
    private void Update()
    {
        // Checked every frame ahead of wave logic, so the lose countdown keeps running even while
        // a wave is spawning.
        if(s.targets.Count == 0)
        {
            LostLevel();
        }
        if (state == SpawnState.WATIING)
        {
            if (enemesActev.Count == 0)
            {
                WavCompleted();
            }
            else
            {
                return;
            }
        }

        //START NEW WAV
        if (count <= 0)
        {
            // This prevents a second WaveSpawner from starting while one is still running.
            if (state != SpawnState.SPAWNING)
            {

                // Wave is a class, so changes the coroutine makes to enemyCount stay on
                // waves[nextWav] for the next call.
                StartCoroutine( WaveSpawner(waves[nextWav]));

                return;
            }

        }
        else
        {
            count -= Time.deltaTime;
        }
    }

    
    bool backup;
    int backupEnemiesLeft;

   
    IEnumerator WaveSpawner(Wave _wave)
    {

        

        // One WaitForSeconds is created here and reused for every enemy in this run.
        WaitForSeconds waitBetweenEnemies = new WaitForSeconds(_wave.timeBetwenEnemes);

        state = SpawnState.SPAWNING;
        int firstWave;
        // The first batch is min(enemyCount, maxActevEnemes). Example: 5 enemies with a maximum of
        // 2 gives a batch of 2.
        if(_wave.enemyCount <= _wave.maxActevEnemes)
        {
            firstWave = _wave.enemyCount;
        }
        else
        {
            firstWave = _wave.maxActevEnemes;
        }
        //Spawn enemies
        if (!backup)
        {
            for (int i = 0; i < firstWave; i++)
            {
                
                int randomStartPos = UnityEngine.Random.Range(0, s.spawonpoints.Count);
                var spawnPos = s.spawonpoints[randomStartPos];

                if (_wave.enemyPrefab.currentEnemyType == Enemy.EnemyType.Cruise || _wave.enemyPrefab.currentEnemyType == Enemy.EnemyType.Civilian)
                {
                    Debug.Log("cheking Spawn");
                        // Cruise and civilian enemies keep drawing random points within the same
                        // frame until CheckIfSpawnFrontPlayer accepts one.
                        while(!s.CheckIfSpawnFrontPlayer(player.transform,spawnPos))
                    {
                        Debug.Log("returnin");
                        randomStartPos = UnityEngine.Random.Range(0, s.spawonpoints.Count);
                        spawnPos = s.spawonpoints[randomStartPos];
                    }                   
                }
                // A used point undoes the loop increment, so this slot is retried, and the yield
                // at the loop's end spreads the retries over frames.
                if (noSpawn.Contains(spawnPos))
                {
                    i -= 1;
                }
                if (!noSpawn.Contains(spawnPos))
                {
                    Enemy enemy;
                    
                    enemy = PooledEnemy(_wave.enemyPrefab.gameObject.name, spawnPos, _wave.difficulty);
                    enemy.levelUi = levelUi;
                    TargetSelecter(enemy, spawnPos);


                    enemesActev.Add(enemy);
                    noSpawn.Add(spawnPos);

                    _wave.enemyCount -= 1;

                    yield return waitBetweenEnemies;
                    // When the batch has filled maxActevEnemes and enemies remain, the rest move
                    // to the backup path. Example: 5 enemies with a maximum of 2 leave
                    // backupEnemiesLeft at 3 after i = 1.
                    if (i == _wave.maxActevEnemes - 1 && _wave.enemyCount >= 1)
                    {
                        backup = true;
                        backupEnemiesLeft = _wave.enemyCount;

                    }
                    if (i == _wave.maxActevEnemes - 1)
                    {
                        noSpawn.Clear();

                    }

                }
                yield return null;
            }
            Debug.Log(enemesActev.Count);
            Debug.Log(_wave.enemyCount);
        }
        if (backup)
        {
            // Tops the live enemies back up to maxActevEnemes, so it only spawns as enemesActev
            // shrinks.
            while (enemesActev.Count < _wave.maxActevEnemes && backupEnemiesLeft !=0)
            {
                int randomStartPos = UnityEngine.Random.Range(0, s.spawonpoints.Count);
                var spawnPos = s.spawonpoints[randomStartPos];
                Enemy enemy = PooledEnemy(_wave.enemyPrefab.gameObject.name, spawnPos, _wave.difficulty);
                enemy.levelUi = levelUi;
                TargetSelecter(enemy, spawnPos);

                enemesActev.Add(enemy);
                noSpawn.Add(spawnPos);
                backupEnemiesLeft--;
                Debug.Log(backupEnemiesLeft);

                yield return waitBetweenEnemies;

                yield return null;
            }

        }

        // Enemies still owed leave the state at COUNTING with count already at or below 0, so the
        // next Update restarts WaveSpawner at once; backup is still true, which skips the first
        // batch and resumes topping up.
        if (backupEnemiesLeft!=0)
        {
            state = SpawnState.COUNTING;
        }
        else if (backupEnemiesLeft <= 0)
        {
            // Once every enemy has spawned, the backup state is cleared and Update waits for the
            // live list to empty.
            backupEnemiesLeft = 0;
            backup = false;
            state = SpawnState.WATIING;

        }
    }
   
    void WavCompleted()
    {
        Debug.Log("wav completed");

        state = SpawnState.COUNTING;
        count = timeBetwenWaves;

        // This is true after the last wave. Example: with 3 waves, nextWav 2 gives 3 > 2, so the
        // win is scheduled.
        if (nextWav + 1 > waves.Length - 1)
        {
            nextWav = 0;
            StartCoroutine(LevelWonEnu());
            Debug.Log(" livel cumplet" + wonLevelTimer);



        }
        else
        {
            nextWav++;
            noSpawn.Clear();
            Debug.Log(" WAVES LENGTH :" + waves.Length);
        }
    }
    IEnumerator LevelWonEnu()
    {
        yield return new WaitForSeconds(wonLevelTimer);
        WonLevel();
    }
    void WonLevel()
    {
        // Setting timeScale to 0 freezes gameplay, and the listener pause mutes audio behind the
        // panel.
        Time.timeScale = 0;
        winOrLosePanel.SetActive(true);

        AudioListener.pause = true;

        // Accuracy is a rounded percentage. Example: 7 hits from 10 shots is 70, and with an
        // accurasyReward of 200, integer math gives 200 * 70 / 100 = 140 points.
        float accurasy = shotsFired > 0 ? Mathf.RoundToInt((shotsHit / shotsFired) * 100) : 0;
        int accurasyPoints = (accurasyReward * Mathf.RoundToInt(accurasy) / 100);
        

        if (replayedLevel)
        {
            // Integer halving rounds down, so a reward of 15 becomes 7.
            enemyKillsReward /= 2;
            levelReward /= 2;
        }
        else
        {
            SaveManger.saveInstance.levelsUnlocked++;
        }

        levelUi.AccursayText(accurasyPoints);
        levelUi.KillsText();
        levelUi.LevelRewardText(levelReward);
        levelUi.TotalText(accurasyPoints, levelReward);


        winOrLosePanel.GetComponentInChildren<Text>().text = "YOU WON";
        // Disabling the component stops Update, so neither the win nor the lose path runs twice.
        enabled = false;
        SaveManger.saveInstance.Save();
    }
    void LostLevel()
    {
        // Called every frame while no targets remain; the panel shows once the time has run out.
        lastBuldingAnemationTime -= Time.deltaTime;
        if (lastBuldingAnemationTime <= 0)
        {
            Time.timeScale = 0;
            winOrLosePanel.SetActive(true);
            AudioListener.pause = true;
            GameObject.Find("Next Level button").GetComponent<Button>().interactable = false;
            winOrLosePanel.GetComponentInChildren<Text>().text = "YOU LOST";
            enabled = false;
        }
    }
    /// <summary>
    /// Both loops keep the largest squared distance, so the enemy is aimed at the target farthest
    /// from its spawn point and gets the farthest spawn point as alterTarget. Squared lengths skip
    /// the square root but keep the same order, and an empty list leaves the result null.
    /// </summary>
    void TargetSelecter(Enemy enemy, Transform mySpone)
    {
        Transform nearestAlterTarget = null;
        Transform target = null;
        float nearestDistance = 0f;
       
            foreach (Transform t in s.targets)
            {
                Vector3 dif = t.position - mySpone.position;
                float distance = dif.sqrMagnitude;
                if (distance>nearestDistance)
                {
                    target = t;
                    nearestDistance = distance;

                }
                
            }
        nearestDistance = 0f;
        foreach (Transform spawnPoint in s.spawonpoints)
        {
            Vector3 dif = spawnPoint.position - mySpone.position;
            float distance = dif.sqrMagnitude;
            if (distance > nearestDistance)
            {
                nearestAlterTarget = spawnPoint;
                nearestDistance = distance;

            }

        }

        enemy.target = target;
        enemy.alterTarget = nearestAlterTarget;
    }
    Enemy PooledEnemy(string gameObjectName, Transform spawnPos, Enemy.Difficulty difficulty)
    {

        // The search matches by the prefab key's name and takes the first inactive instance. It
        // returns null when the name matches no key or every instance is active.
        foreach (KeyValuePair<GameObject, List<GameObject>> pair in enemysPoolInfo)
        {
            if (gameObjectName == pair.Key.name)
            {
                for (int i = 0; i < pair.Value.Count; i++)
                {
                    if (!pair.Value[i].activeSelf)
                    {
                        Enemy enemy = pair.Value[i].GetComponent<Enemy>();
                        enemy.transform.position = spawnPos.position;
                        enemy.transform.rotation = spawnPos.rotation;
                        // Set before OnEnable, which picks the kill reward by difficulty.
                        enemy.currentDiffculty = difficulty;
                        enemy.gameObject.SetActive(true);
                        
                        LevelAudio.Instance.GetDirectionForSound(enemy.transform.position,enemy);
                        return enemy;
                    }
                }
            }

        }
        return null;

    }
    /// <summary>
    /// Static fields survive scene changes, so they are zeroed here. The handler then unsubscribes,
    /// because sceneUnloaded is a static event that would otherwise keep calling this destroyed
    /// instance.
    /// </summary>
    private void OnScenUnloaded(Scene scene)
    {
        enemesActev.Clear();
        noSpawn.Clear();
        shotsFired = 0;
        shotsHit = 0;
        enemyesKilled = 0;
        levelReward = 0;
        enemyKillsReward = 0;
        numberOfEnemyInAllWaves = 0;
        noumberOfBombsForLevel = 0;
        bigstNumberEnemysInWavs = 0;
        SceneManager.sceneUnloaded -= OnScenUnloaded;
    }

}
