/*
 * Runs the main menu. It reads saved progress from SaveManger, spawns a preview of the chosen
 * craft at this object's transform, shows that craft's stats, and lets the player buy a craft,
 * select one and start a level. Start needs SaveManger's instance to exist, because it calls Load
 * and then copies the current player, money and unlocked levels into local fields. A selection
 * change goes through UnloadGunPrefab and then LoadGunPrefab, so only the newest preview remains.
 * UpdateUi then switches between the play and buy buttons and writes the choice back to the save.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using TMPro;
using UnityEngine.Rendering.PostProcessing;



public class BaceUi : MonoBehaviour
{
   

    /// <summary>
    /// One shop entry per craft: the preview prefab, its price in the same units as money, and an
    /// owned flag that BuyButton sets. Ownership checks here read SaveManger.playerUnlock instead
    /// of this flag.
    /// </summary>
    [System.Serializable]
    class Players
    {
        public GameObject playerPrefab;
        public int prise;
        public bool oned;
    }
    /// <summary>
    /// selectedPlayer is used as an index into this array, playerSelection, playerStats and
    /// SaveManger.playerUnlock, so all four must list crafts in the same order.
    /// </summary>
    [SerializeField]
    private Players[] players;

    [SerializeField]
    private UnityEngine.UI.Button[] levelButtonns;

    public Sprite nonSelectid;
    public Sprite selectid;
    [SerializeField]
    UnityEngine.UI.Button[] playerSelection;
    [SerializeField]
    int selectedPlayer;
    [SerializeField]
    Text moneyText;
    [SerializeField]
    GameObject playButton;
    [SerializeField]
    GameObject levelPanel;
    [SerializeField]
    UnityEngine.UI.Button buyButton;

    /// <summary>
    /// StartLevel enables buttons 0 through levelUnlockd - 1, so this value must not exceed
    /// levelButtonns.Length.
    /// </summary>
    int levelUnlockd;
    int money;
    

    [Header("SETTINGS TOGGLE")]
    [SerializeField]
    GameObject settingsMenuUi;
    public Toggle ao;
    public Toggle colorGrading;
    public Toggle bloom;

    GameObject camira;

    /// <summary>
    /// Filled from the main camera's volume profile in Start. If the profile lacks one of these
    /// effects, TryGetSettings leaves that field null.
    /// </summary>
    PostProcessVolume _postVolum;
    AmbientOcclusion _ao;
    ColorGrading _colorgrading;
    Bloom _bloom;


    [Header("Player Stats")]
    public PlayerStats[] playerStats;
    public TMP_Text PlayerName;

    public TMP_Text gunDamege;
    public TMP_Text gunRange;
    public TMP_Text missleDameg;
    public TMP_Text missleRange;
    public TMP_Text radarRange;
    public TMP_Text rpm;

    public UnityEngine.UI.Slider gunDamSlider;
    public UnityEngine.UI.Slider gunRangSlider;
    public UnityEngine.UI.Slider missleDamSlider;
    public UnityEngine.UI.Slider missleRangSlider;
    public UnityEngine.UI.Slider radarRangSlider;


    /// <summary>
    /// The single live preview; UnloadGunPrefab destroys it before each new one is spawned.
    /// </summary>
    GameObject currentPrefab;

    private void Awake()
    {
        // Start does not call UpdateUi, so this stays hidden until the first selection change,
        // purchase or AddMoney.
        buyButton.gameObject.SetActive(false);
    }



    void Start()
    {
        // Load has to run first, because the fields below are copied from the save right after it.
        SaveManger.saveInstance.Load();
        SaveManger.saveInstance.numberOfLevels = levelButtonns.Length;


        selectedPlayer = SaveManger.saveInstance.curentPlayer;
        money =  SaveManger.saveInstance.money;
        levelUnlockd = SaveManger.saveInstance.levelsUnlocked;
             
      

        // No preview exists yet, so the null check in UnloadGunPrefab makes this do nothing. The
        // preview for the saved craft is spawned next.
        UnloadGunPrefab();

        LoadGunPrefab(players[selectedPlayer].playerPrefab);

        moneyText.text = money.ToString() + "$";

        levelPanel.SetActive(false);
        levelUnlockd = SaveManger.saveInstance.levelsUnlocked;
        // Every level button starts locked, with its first child hidden; StartLevel unlocks the
        // first levelUnlockd of them when the panel opens.
        for(int i=0; i<levelButtonns.Length; i++)
        {
            levelButtonns[i].interactable = false;
            levelButtonns[i].gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }
        settingsMenuUi.SetActive(false);

        // Needs an object tagged MainCamera that carries a PostProcessVolume; without either, the
        // lines below throw.
        camira = GameObject.FindGameObjectWithTag("MainCamera");
        _postVolum = camira.GetComponent<PostProcessVolume>();
        _postVolum.profile.TryGetSettings(out _ao);
        _postVolum.profile.TryGetSettings(out _colorgrading);
        _postVolum.profile.TryGetSettings(out _bloom);

        // Only the saved choice gets the selected sprite; the other buttons keep the sprite set in
        // the editor. For example, with selectedPlayer 2, Array.IndexOf matches only
        // playerSelection[2].
        foreach (UnityEngine.UI.Button item in playerSelection)
        {
            if (Array.IndexOf(playerSelection, item) == selectedPlayer)
            {
                item.GetComponent<Image>().sprite = selectid;
            }
        }

        UpdateStats(selectedPlayer);
    }

    /// <summary>
    /// Walks players with its own counter, so index i lines up with playerSelection[i]. The
    /// matching entry swaps the preview and gets selectid, and every other button gets nonSelectid.
    /// If playerNumber is out of range, nothing matches: the preview and selectedPlayer stay the
    /// same, and all buttons show nonSelectid.
    /// </summary>
    public void PlayerSelection(int playerNumber)
    {

        int i = 0;


        foreach (Players item in players)
        {
            if (i == playerNumber)
            {
                UnloadGunPrefab();
                LoadGunPrefab(item.playerPrefab);

                selectedPlayer = i;


                playerSelection[i].GetComponent<Image>().sprite = selectid;
            }
            else
            {
                playerSelection[i].GetComponent<Image>().sprite = nonSelectid;
            }

            i++;
        }

        UpdateStats(selectedPlayer);
        UpdateUi();
    }



    public void NextPlayer()
    {
        UnloadGunPrefab();

        // Wraps forward: with 3 players, index 2 becomes (2 + 1) % 3 = 0.
        selectedPlayer = (selectedPlayer + 1) % players.Length;

        LoadGunPrefab(players[selectedPlayer].playerPrefab);
        UpdateStats(selectedPlayer);

        UpdateUi();
    }



    public void PreviousPlayer()
    {

        UnloadGunPrefab();

        selectedPlayer--;

        // Wraps backward: from 0 the decrement gives -1, and adding a length of 3 gives 2.
        if (selectedPlayer < 0)
        {
            selectedPlayer += players.Length;
        }


        LoadGunPrefab(players[selectedPlayer].playerPrefab);
        UpdateStats(selectedPlayer);
        UpdateUi();
    }


    /// <summary>
    /// On each of the first levelUnlockd buttons this shows child 0 and hides child 1; later
    /// buttons keep the locked state Start gave them.
    /// </summary>
    public void StartLevel()
    {
        for(int i=0; i<levelUnlockd;i++)
        {
            levelButtonns[i].interactable = true;
            levelButtonns[i].gameObject.transform.GetChild(0).gameObject.SetActive(true);
            levelButtonns[i].gameObject.transform.GetChild(1).gameObject.SetActive(false);
        }

        levelPanel.SetActive(true);
    }

    public void BackFromLevelPanel()
    {
        levelPanel.SetActive(false);
    }

    

    public void BuyButton()
    {
        // Affordability is checked against the saved balance while the local copy is debited.
        // Start, BuyButton and AddMoney write the same value to both.
        if (SaveManger.saveInstance.money >= players[selectedPlayer].prise)
        {
            players[selectedPlayer].oned = true;
            buyButton.gameObject.SetActive(false);
            playButton.SetActive(true);

            money -= players[selectedPlayer].prise;


            // UpdateUi checks this persistent unlock, and Save stores it together with the new
            // balance.
            SaveManger.saveInstance.playerUnlock[selectedPlayer] = true;
            SaveManger.saveInstance.money = money;
            moneyText.text = money.ToString() + "$";
            SaveManger.saveInstance.Save();
        }
        else
        {
            Debug.Log("no enof cash");
        }
        UpdateUi();
    }

    /// <summary>
    /// Records the craft and scene number in the save, then loads the scene synchronously.
    /// LevelManagerButton instead uses LevelManager's asynchronous loader and does not record
    /// scenNumber.
    /// </summary>
    public void LevelButton(int _sceneNumper)
    {
        SaveManger.saveInstance.curentPlayer = selectedPlayer;
        SaveManger.saveInstance.scenNumber = _sceneNumper;
        SceneManager.LoadScene(_sceneNumper);
    }

    public void LevelManagerButton(int sceneIndex)
    {
        SaveManger.saveInstance.curentPlayer = selectedPlayer;
        LevelManager.LevelManagerInstance.LoadScene(sceneIndex);
    }

    /// <summary>
    /// Adds amont to both copies of the balance and saves. UpdateUi then rechecks whether the buy
    /// button is affordable.
    /// </summary>
    public void AddMoney(int amont)
    {
        money += amont;
        SaveManger.saveInstance.money = money;
        moneyText.text = money.ToString() + "$";
        SaveManger.saveInstance.Save();
        UpdateUi();
    }

    /// <summary>
    /// Sets the ambient occlusion effect's active flag to tog. The two handlers below do the same
    /// for color grading and bloom.
    /// </summary>
    public void AoToggle(bool tog)
    {
        if(tog)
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
        if(tog)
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
        if(tog)
        {
            _bloom.active = true;
        }
        else
        {
            _bloom.active = false;
        }
    }

    public void SettingsButton()
    {
        settingsMenuUi.SetActive(true);
    }

    public void ExitSettingsButton()
    {
        settingsMenuUi.SetActive(false);
    }

    /// <summary>
    /// For an owned craft, shows Play, hides Buy and saves the craft as current, so just browsing
    /// to an owned craft changes the saved selection. For a locked craft, shows Buy labelled with
    /// the price and enables it only when saved money reaches that price; for example, 450 against
    /// a price of 500 leaves it disabled.
    /// </summary>
    void UpdateUi()
    {
        if (SaveManger.saveInstance.playerUnlock[selectedPlayer])
        {
            playButton.SetActive(true);
            buyButton.gameObject.SetActive(false);
         
            SaveManger.saveInstance.curentPlayer = selectedPlayer;
            SaveManger.saveInstance.Save();
        }
        else
        {
            playButton.SetActive(false);

            buyButton.gameObject.SetActive(true);
            buyButton.GetComponentInChildren<Text>().text = players[selectedPlayer].prise.ToString();

            if (SaveManger.saveInstance.money >= players[selectedPlayer].prise)
            {
                buyButton.interactable = true;
            }
            else
            {
                buyButton.interactable = false;
            }

        }
    }

    /// <summary>
    /// Slider values are the raw stat numbers, so how full each slider looks depends on the minimum
    /// and maximum set on it in the editor.
    /// </summary>
    void UpdateStats(int playerIndex)
    {
        PlayerName.text = playerStats[playerIndex].playerName;

        gunDamege.text = playerStats[playerIndex].gunDameg.ToString();
        gunRange.text = playerStats[playerIndex].gunRange.ToString();
        missleDameg.text = playerStats[playerIndex].missleDameg.ToString();
        missleRange.text = playerStats[playerIndex].radarRagne.ToString();
        radarRange.text = playerStats[playerIndex].radarRagne.ToString();
        rpm.text = playerStats[playerIndex].rpm.ToString();


        gunDamSlider.value = playerStats[playerIndex].gunDameg;
        gunRangSlider.value = playerStats[playerIndex].gunRange;
        missleDamSlider.value = playerStats[playerIndex].missleDameg;
        missleRangSlider.value = playerStats[playerIndex].radarRagne;
        radarRangSlider.value = playerStats[playerIndex].radarRagne;

    }


    /// <summary>
    /// Only the save is cleared; this menu's local money and levelUnlockd keep their values.
    /// </summary>
    public void ClearData()
    {
        SaveManger.saveInstance.ClearData();
    }


    void LoadGunPrefab(GameObject prefab)
    {
        // Spawned unparented, at this menu object's position and rotation.
        currentPrefab = Instantiate(prefab, transform.position, transform.rotation);
    }

    void UnloadGunPrefab()
    {
        if (currentPrefab != null)
        {
            Destroy(currentPrefab);
        }
    }

}
