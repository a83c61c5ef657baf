/*
 * Runs the level's UI: pause, settings and scene navigation, post-processing and thermal toggles,
 * camera switching with a zoom slider, the kill feed and the end-of-level stats. Start wires it to
 * the camera and the player's Gun by tag and syncs the effect toggles to the volume's profile.
 * Fire input arrives from FireButton and is passed on to Playerui. Every scene-leaving or resume
 * path sets Time.timeScale back to 1 and unpauses audio, since PauseGame sets both globally.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System;
using UnityEngine.Rendering.PostProcessing;
using Cinemachine;
using DG.Tweening;

public class LevelUi : MonoBehaviour
{
    [SerializeField]
    private GameObject pauseMenuUi;
    [SerializeField]
    private GameObject settingsMenuUi;

    public Playerui playerUiScripr;
    Gun gun;
    public Button fireButton;
    [Header("Kill Feed Ui")]
    public RectTransform killFeedPlace;
    public Transform killFeedPanel;
    public GameObject killFeedPrefab;
    public Color enemyNameColor;
    public Color rewardColor;
    [Header("SETTINGS TOGGLE")]
    public Toggle ao;
    public Toggle colorGrading;
    public Toggle bloom;


    [Header("END STATS")]
    public Text accurasyText;
    public Text kilsText;
    public Text levelRewardText;
    public Text totalText;

    private float accurasyPresntg;

    private int killsReward;
    GameObject camira;
    private PostProcessVolume _postVolum;
    private AmbientOcclusion _ao;
    private ColorGrading _colorgrading;
    private Bloom _bloom;

    public Slider slider;


    //kill feed
    private Text killFeedName;
    private Text killFeedReward;

    ParticleSystem.LightsModule mozzleLhigt;
    private void Start()
    {
        
        if (pauseMenuUi.activeSelf)
        {
            pauseMenuUi.SetActive(false);
        }
        if (settingsMenuUi.activeSelf)
        {
            settingsMenuUi.SetActive(false);
        }


        // Needs objects tagged MainCamera, with a PostProcessVolume, and Player, with a Gun whose
        // mozzlFlash has at least one entry.
        camira = GameObject.FindGameObjectWithTag("MainCamera");
        gun = GameObject.FindGameObjectWithTag("Player").GetComponent<Gun>();
        // The lights module is a handle onto that particle system, so ThirmalToggle can enable and
        // disable the first muzzle flash light through this cached copy.
        mozzleLhigt = gun.mozzlFlash[0].lights;
        _postVolum = camira.GetComponent<PostProcessVolume>();
        _postVolum.profile.TryGetSettings(out _ao);
        _postVolum.profile.TryGetSettings(out _colorgrading);
        _postVolum.profile.TryGetSettings(out _bloom);

        // The toggles start out matching the effects' current state in the profile.
        if (_ao.active)
        {
            ao.isOn = true;
        }
        else
        {
            ao.isOn = false;
        }

        if (_colorgrading.active)
        {
            colorGrading.isOn = true;
        }
        else
        {
            colorGrading.isOn = false;
        }

        if (_bloom.active)
        {
            bloom.isOn = true;
        }
        else
        {
            bloom.isOn = false;
        }

        // With the original field of view as the maximum, ZoomSlider's percentage is value / max *
        // 100: a value of 30 with maximum 60 gives 50.
        slider.maxValue = playerUiScripr.orignaFieldOfView;
        ZoomSlider();

    }

    public void KillFeed(string enemyName, string reward)
    {
        // Drops the suffix Unity adds to instantiated object names.
        enemyName = enemyName.Replace("(Clone)", "");
        if (killFeedPrefab != null && killFeedPlace != null)
        {
            // Create a new killFeedPrefab object and set its transform to a child of killFeedPlace
            GameObject killFeed = Instantiate(killFeedPrefab, killFeedPlace);
            // The entry is re-parented to killFeedPanel and scaled up from zero to 0.6 over 0.2
            // seconds with DOTween.
            killFeed.transform.SetParent(killFeedPanel.transform);
            killFeed.transform.localScale = new Vector3(0f, 0f, 0f);
            killFeed.transform.DOScale(0.6f, 0.2f);

            // Get the Text components for the enemy name and reward on the new killFeedPrefab object
            TextMeshProUGUI nameText = killFeed.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI rewardText = killFeed.transform.GetChild(2).GetComponent<TextMeshProUGUI>();

            if (nameText != null && rewardText != null)
            {
                // Set the text and color properties of the Text components to the provided values
                nameText.text = enemyName;
                nameText.color = enemyNameColor;

                // A reward of "50" is shown as +50$.
                rewardText.text = "+" + reward + "$";
                rewardText.color = rewardColor;
            }
            else
            {
                Debug.LogError("Enemy name and reward text components not found.");
            }

            // Destroy the killFeed object after 5 seconds
            Destroy(killFeed, 5f);
        }
        else
        {
            Debug.LogError("killFeedPrefab or killFeedPlace is not set.");
        }

    }
    public void PauseGame()
    {
        pauseMenuUi.SetActive(true);
        // Pausing is global: timeScale 0 freezes time-based updates and AudioListener.pause
        // silences all audio.
        Time.timeScale = 0f;
        AudioListener.pause = true;
    }
    public void ResumeGame()
    {
        pauseMenuUi.SetActive(false);
        Time.timeScale = 1f;
        AudioListener.pause = false;
    }
    public void RestartLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        // timeScale and the audio pause outlive scene loads, so they are reset here or the
        // reloaded level would start frozen and silent.
        Time.timeScale = 1f;
        AudioListener.pause = false;
    }

    public void RestartLevelManager()
    {
        LevelManager.LevelManagerInstance.ReloadScene();
        Time.timeScale = 1f;
        AudioListener.pause = false;
    }

    public void MainBaceLevelManager()
    {
        LevelManager.LevelManagerInstance.MainScene();
        Time.timeScale = 1f;
        AudioListener.pause = false;
    }
    public void SettingsButton()
    {
        pauseMenuUi.SetActive(false);
        settingsMenuUi.SetActive(true);
    }
    /// <summary>
    /// Leaving settings resumes play directly rather than returning to the pause menu.
    /// </summary>
    public void ExitSettingsButton()
    {
        settingsMenuUi.SetActive(false);
        Time.timeScale = 1f;
        AudioListener.pause = false;
    }
    public void ExitGame()
    {

        LevelManager.LevelManagerInstance.MainScene();

        Time.timeScale = 1f;
        AudioListener.pause = false;
    }

    public void NextLevel()
    {
        // Build index plus one must not exceed the saved level count: from index 3 with 5 levels
        // index 4 loads, and from index 5 ExitGame returns to the main scene.
        if (SceneManager.GetActiveScene().buildIndex + 1 <= SaveManger.saveInstance.numberOfLevels)
        {
            LevelManager.LevelManagerInstance.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
            Debug.Log("lev " + (SceneManager.GetActiveScene().buildIndex + 1).ToString());
        }
        else
        {
            ExitGame();
        }

        Time.timeScale = 1f;
        AudioListener.pause = false;
    }

    public void AoToggle(bool tog)
    {
        if (tog)
        {
            _ao.active = true;
        }
        else
        {
            _ao.active = false;
        }
    }
    public void ColorGradingToggle(bool tog)
    {
        if (tog)
        {
            _colorgrading.active = true;
        }
        else
        {
            _colorgrading.active = false;
        }
    }
    public void BloomToggle(bool tog)
    {
        if (tog)
        {
            _bloom.active = true;
        }
        else
        {
            _bloom.active = false;
        }
    }

    public void ThirmalToggle()
    {
        // Thermal view makes the post-process volume local and turns off the muzzle flash light;
        // turning it off restores both, keeping the script's TV flag and isThirmal in step.
        if (!playerUiScripr.thermalCameraScript.TV)
        {
            _postVolum.isGlobal = false;
            playerUiScripr.thermalCameraScript.TV = true;
            playerUiScripr.isThirmal = true;
            mozzleLhigt.enabled = false;
        }
        else
        {
            playerUiScripr.thermalCameraScript.TV = false;
            _postVolum.isGlobal = true;
            playerUiScripr.isThirmal = false;

            mozzleLhigt.enabled = true;
        }
    }
    public void AccursayText(int accurasyRewad)
    {
        accurasyPresntg = NewSpawner.shotsHit / NewSpawner.shotsFired * 100;
        // Rounds to one decimal: 45.67 becomes Round(456.7) * 0.1, which is 45.7.
        accurasyPresntg = (MathF.Round(accurasyPresntg * 10) * 0.1f);
        accurasyText.text = "ACCURASY  " + accurasyPresntg.ToString() + "%       " + accurasyRewad.ToString() + "$";
    }

    public void KillsText()
    {
        // killsReward is cached here and read by TotalText, so KillsText has to run first for the
        // total to include kills.
        killsReward = NewSpawner.enemyKillsReward;
        kilsText.text = "ENEMY DESTROID : " + NewSpawner.enemyesKilled.ToString() + "/" + NewSpawner.numberOfEnemyInAllWaves.ToString() + "     " + killsReward.ToString() + " $";
    }

    public void LevelRewardText(int levRward)
    {
        levelRewardText.text = "LEVEL REWARD : " + levRward.ToString() + " $";
    }
    public void TotalText(int rewarAccurasy, int levward)
    {
        totalText.text = "TOTAL: " + (killsReward + rewarAccurasy + levward).ToString() + " $";
        // Each call adds the total to saved money again.
        SaveManger.saveInstance.money += (killsReward + rewarAccurasy + levward);


    }


    public void ChangeCamera()
    {
        // Swaps between third and first person based on which camera Playerui reports active,
        // refreshing zoom and the audio zone each time.
        if (playerUiScripr.cinemachine3Person == playerUiScripr.activCamera)
        {
            playerUiScripr.SetCamera(playerUiScripr.cinemachine3Person, playerUiScripr.cinemachine1Person);
            playerUiScripr.isFirstPerson = true;
            ZoomSlider();
            playerUiScripr.ToggelAudioZone();
        }
        else if (playerUiScripr.cinemachine1Person == playerUiScripr.activCamera)
        {
            playerUiScripr.SetCamera(playerUiScripr.cinemachine1Person, playerUiScripr.cinemachine3Person);
            playerUiScripr.isFirstPerson = false;
            ZoomSlider();
            playerUiScripr.ToggelAudioZone();
        }
        else
        {
            // When neither camera is active, the third-person camera's priority is raised and it
            // is marked active without changing isFirstPerson.
            playerUiScripr.cinemachine3Person.Priority += playerUiScripr.activCameraPriorty;
            playerUiScripr.activCamera = playerUiScripr.cinemachine3Person;
        }
    }

    public void ZoomSlider()
    {
        if (playerUiScripr.isFirstPerson)
        {
            slider.gameObject.SetActive(true);
            zoomPrecentage = slider.value / slider.maxValue * 100f;
            playerUiScripr.ZoomCameraFieldOfView(slider, zoomPrecentage);
        }
        else
        {
            // Zoom only applies in first person; third person hides the slider and resets zoom to
            // 0.
            slider.gameObject.SetActive(false);
            slider.value = 0f;
            zoomPrecentage = 0f;
            playerUiScripr.ZoomCameraFieldOfView(slider, zoomPrecentage);
        }
    }

    float zoomPrecentage;
    /// <summary>
    /// Called every frame by FireButton.Update while a fire button is held.
    /// </summary>
    public void FireButton()//wywoluje metode strzalu z pistolu i rakity, iozwalaa na trzymanie strzalu gdy jest przycisniety przycisk fire
    {
        playerUiScripr.FireWep();
    }
    public void StopedFireing()
    {
        playerUiScripr.StopedFire();
    }
}
