/*
 * Keeps one persistent object holding the player's progress, options and a notice flag, stored as
 * three files under Application.persistentDataPath. Awake reads each file over built-in defaults
 * and announces the progress through the static OnDataChanged event, and OnApplicationQuit writes
 * all three back. Static helpers change progress or options through Instance, raise OnDataChanged
 * where progress changed, and save the affected file at once. Instance finds the scene's copy or
 * creates one, and Awake destroys any further copy, so callers share one set of data.
 */
using System;
using System.IO;
using UnityEngine;

public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Static, so subscribers stay attached across scene loads and must remove themselves when
    /// disabled; listeners receive the stored PlayerData object itself.
    /// </summary>
    public static Action<PlayerData> OnDataChanged;

    public PlayerData PlayerData { get; set; }
    public PlayerOptions PlayerOptions { get; set; }
    public bool ShowNotice { get; set; }

    private static DataManager instance;

    private readonly string playerDataFileName = "playerData.json";
    private readonly string playerOptionsFileName = "playerOptions.json";
    private readonly string showNoticeFileName = "showNotice.json";

    /// <summary>
    /// Starting stat values, used only when no player data file exists; an existing save is not
    /// affected by changing them.
    /// </summary>
    public float damageBase = 1;
    public float attackBase = 1;
    public float movementBase = 100;
    public float jumpBase = 100;
    public float levitationBase = 100;
    public float healthBase = 100;
    public float manaBase = 100;


    public static DataManager Instance
    {
        get
        {
            // Finding existing instance
            if (instance == null)
            {
                // An object found here may not have run Awake yet; its later Awake sees instance
                // == this and keeps itself.
                instance = FindObjectOfType<DataManager>();
            }
            // Creating new instance if not found
            if (instance == null)
            {
                GameObject dataManagerObj = new(typeof(DataManager).Name);
                // AddComponent runs Awake at once on this new active object, so the files are
                // already loaded when Instance returns.
                instance = dataManagerObj.AddComponent<DataManager>();
            }


            // Repeated on every access so a found object is kept across scene loads even before
            // its own Awake runs.
            DontDestroyOnLoad(instance.gameObject);


            return instance;
        }

    }


    private void Awake()
    {
        // Assuring singleton
        if (instance != null && instance != this)
        {
            // A second DataManager destroys itself before loading anything, so the first copy's
            // data stays in use.
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        LoadPlayerData();
        LoadPlayerOptions();
        LoadShowNotice();

        // Raised after all loads so listeners subscribed earlier draw loaded values; listeners
        // enabled later must read PlayerData themselves.
        OnDataChanged?.Invoke(PlayerData);
    }


    private void OnApplicationQuit()
    {
        SavePlayerData();
        SavePlayerOptions();
        SaveShowNotice();
    }


    private void LoadPlayerData()
    {
        // Default
        PlayerData = new PlayerData(0, damageBase, attackBase, movementBase, jumpBase, levitationBase, healthBase, manaBase);

        // Overwriting if exists
        string filePath = Path.Combine(Application.persistentDataPath, playerDataFileName);
        // A missing file keeps the default built above; an existing file replaces the whole
        // object, and the base values are not merged into it.
        if (!File.Exists(filePath)) { return; }
        string dataAsJson = File.ReadAllText(filePath);
        PlayerData = JsonUtility.FromJson<PlayerData>(dataAsJson);
    }

    private void LoadPlayerOptions()
    {
        // Default
        PlayerOptions = new PlayerOptions(5, Difficulty.normal);

        // Overwriting
        string filePath = Path.Combine(Application.persistentDataPath, playerOptionsFileName);
        if (!File.Exists(filePath)) { return; }
        string dataAsJson = File.ReadAllText(filePath);
        PlayerOptions = JsonUtility.FromJson<PlayerOptions>(dataAsJson);
    }

    private void LoadShowNotice()
    {
        // Overwriting
        string filePath = Path.Combine(Application.persistentDataPath, showNoticeFileName);
        if (!File.Exists(filePath))
        {
            ShowNotice = true;
            return;
        }
        string dataAsJson = File.ReadAllText(filePath);
        // A missing file or text that bool.TryParse rejects both give true; only a parsable false
        // turns the notice off, so "false" gives false and "yes" gives true.
        ShowNotice = !bool.TryParse(dataAsJson.Trim(), out bool showNotice) || showNotice;
    }

    private void SavePlayerData()
    {
        string dataAsJson = JsonUtility.ToJson(PlayerData);
        string filePath = Path.Combine(Application.persistentDataPath, playerDataFileName);
        File.WriteAllText(filePath, dataAsJson);
    }

    private void SavePlayerOptions()
    {
        string dataAsJson = JsonUtility.ToJson(PlayerOptions);
        string filePath = Path.Combine(Application.persistentDataPath, playerOptionsFileName);
        File.WriteAllText(filePath, dataAsJson);
    }

    private void SaveShowNotice()
    {
        // Written as bare true or false text, not JSON, which is the form LoadShowNotice parses.
        string dataAsJson = ShowNotice ? "true" : "false";
        string filePath = Path.Combine(Application.persistentDataPath, showNoticeFileName);
        File.WriteAllText(filePath, dataAsJson);
    }

    public void Load() { }

    public static void AddPoints(int value)
    {
        // Changes the stored object in place, notifies listeners, then saves, so callers need no
        // separate save.
        Instance.PlayerData.points += value;
        OnDataChanged?.Invoke(Instance.PlayerData);
        Instance.SavePlayerData();
    }

    public static void AddStat(PlayerStat stat, float add, int cost)
    {
        PlayerData playerData = Instance.PlayerData;
        // A cost equal to the balance is allowed: with 10 points and cost 10 the purchase goes
        // through and leaves 0.
        if (cost > playerData.points)
        {
            Debug.Log("Not enough points to buy stat.");
            return;
        }

        // playerData refers to the stored object, so each case edits the saved data directly.
        switch (stat)
        {
            case PlayerStat.damage:
                // Damage and attack keep one decimal so repeated 0.1 steps do not drift: 1.0 plus
                // 0.1 three times stores the float nearest 1.3.
                playerData.damage = MathF.Round(playerData.damage + add, 1);
                break;
            case PlayerStat.attackSpeed:
                playerData.attack = MathF.Round(playerData.attack + add, 1);
                break;
            case PlayerStat.movement:
                // The remaining stats round to whole numbers, so an add below 0.5 leaves them
                // unchanged.
                playerData.movement = Mathf.Round(playerData.movement + add);
                break;
            case PlayerStat.jump:
                playerData.jump = Mathf.Round(playerData.jump + add);
                break;
            case PlayerStat.levitation:
                playerData.levitation = Mathf.Round(playerData.levitation + add);
                break;
            case PlayerStat.health:
                playerData.health = Mathf.Round(playerData.health + add);
                break;
            case PlayerStat.mana:
                playerData.mana = Mathf.Round(playerData.mana + add);
                break;
            // An unknown stat returns before any points are taken and before the event or save.
            default:
                Debug.Log("Trying to update unrecognized stat.");
                return;
        }

        playerData.points -= cost;
        // Rises by 0.1 on every purchase of any stat, rounded to two decimals, so five purchases
        // take it from 1 to 1.5 and raise every shop price together.
        playerData.priceMultiplier = MathF.Round(playerData.priceMultiplier + 0.1f, 2);
        OnDataChanged?.Invoke(playerData);
        Instance.SavePlayerData();
    }

    public static void SetDifficulty(Difficulty difficulty)
    {
        // Only values peaceful to hard are accepted, so casting an int into Difficulty cannot store
        // an unknown value.
        if (difficulty < Difficulty.peaceful || difficulty > Difficulty.hard)
        {
            Debug.Log("Trying to set unrecognized difficulty.");
            return;
        }

        // Options change in place and raise no OnDataChanged, so option displays refresh
        // themselves, as VolumeSetter does.
        Instance.PlayerOptions.difficulty = difficulty;
        Instance.SavePlayerOptions();
    }

    public static void SetVolume(float volume)
    {
        // Both bounds are inclusive; an out-of-range request keeps the old volume and skips the
        // save.
        if (volume < 0 || volume > 10)
        {
            Debug.Log("Trying to set volume out of range.");
            return;
        }
        Instance.PlayerOptions.volume = volume;
        Instance.SavePlayerOptions();
    }
}
