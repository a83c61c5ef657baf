/*
 * Keeps player progress and settings in one SaveManger that persists across scenes and is reached
 * through saveInstance. Load reads a JSON file in persistentDataPath into the public fields, and
 * Save writes them back through the serializable PlayerData_Storage. Save also runs when the
 * application quits, unless ClearData has deleted the file during this session.
 */
using System.IO;
using UnityEngine;

public class SaveManger : MonoBehaviour
{
    public static SaveManger saveInstance { get; private set; }

    public int curentPlayer;
    public int money;
    public bool[] playerUnlock = { true, false, false, false };
    public int levelsUnlocked;
    public int numberOfLevels;
    public int scenNumber;
    public GameObject[] playerPrefabs;

    public int qualtyIndex;
    public int frameRate;
    public int controls;
    public float volume;
    public float sensitivty;

    bool clear;
    private void Awake()
    {
        // A second copy is destroyed, so the first instance and its loaded values stay in place
        // across scene loads.
        if (saveInstance != null && saveInstance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            saveInstance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    public void Load()
    {
        // Load does not read numberOfLevels, so that value keeps whatever the instance already
        // holds.
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            string json = File.ReadAllText(Application.persistentDataPath + "/playerInfo.dat");
            PlayerData_Storage playerData = JsonUtility.FromJson<PlayerData_Storage>(json);
            curentPlayer = playerData.curentPlayer;
            money = playerData.money;
            playerUnlock = playerData.playerUnlock;
            levelsUnlocked = playerData.levelsUnlocked;
            scenNumber = playerData.scenNumber;
            qualtyIndex = playerData.qualtyIndex;
            frameRate = playerData.frameRate;
            controls = playerData.controls;
            volume = playerData.volume;
            sensitivty = playerData.sensitivty;

            // Saved data without an unlock array falls back to only the first player being
            // unlocked.
            if (playerData.playerUnlock == null)
            {
                playerUnlock = new bool[] { true, false, false, false };
            }

        }
        else
        {
            // When no file exists, only levelsUnlocked is set, and the other fields keep their
            // current values.
            levelsUnlocked = 1;
            Debug.Log("NEW");
            return;
        }
    }
    public void ClearData()
    {
        File.Delete(Application.persistentDataPath + "/playerInfo.dat");
        clear = true;
    }
    public void Save()
    {
        // Cleared data stays cleared for the rest of the session: nothing writes the old progress back.
        if (clear) return;
        PlayerData_Storage playerData = new PlayerData_Storage();
        playerData.curentPlayer = curentPlayer;
        playerData.money = money;
        playerData.playerUnlock = playerUnlock;
        playerData.numberOfLevels = numberOfLevels;
        playerData.scenNumber = scenNumber;

        // The stored level is kept between 1 and numberOfLevels. Example: winning the last of 5
        // levels makes levelsUnlocked 6, but 5 is written.
        playerData.levelsUnlocked = Mathf.Clamp(levelsUnlocked, 1, numberOfLevels);

        playerData.qualtyIndex = qualtyIndex;
        playerData.frameRate = frameRate;
        playerData.controls = controls;
        playerData.volume = volume;
        playerData.sensitivty = sensitivty;


        File.WriteAllText(Application.persistentDataPath + "/playerInfo.dat", JsonUtility.ToJson(playerData));
    }
    private void OnApplicationQuit()
    {
        // A quit after ClearData skips the save, so the deleted file is not written again.
        if(clear)
        {
            clear = false;
            return;
        }
        Save();

    }
}
/// <summary>
/// JsonUtility fills a fresh instance, so sensitivty keeps its default of 5 when the JSON has no
/// such field.
/// </summary>
[System.Serializable]
class PlayerData_Storage
{
    public int curentPlayer;
    public int money;
    public int levelsUnlocked;
    public int numberOfLevels;
    public bool[] playerUnlock;
    public int scenNumber;
    public GameObject[] playerPrefabs;

    public int qualtyIndex;
    public int frameRate;
    public int controls;
    public float volume;
    public float sensitivty = 5f;

}
