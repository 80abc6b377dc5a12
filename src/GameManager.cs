/*
 * Keeps one object alive across scene loads that holds the sound clips, the sound toggle and the
 * player's running progress, and copies that progress to and from PlayerPrefs. Gameplay scripts
 * change the public fields through Instance and call SavePlayerData straight after; the values are
 * loaded once in Start and saved again on quit. The player's height is stored separately through
 * its own save and load pair.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    [SerializeField]
    public AudioClip coinSFX;
    [SerializeField]
    public AudioClip loadBowSFX;
    [SerializeField]
    public AudioClip shootBowSFX;
    [SerializeField]
    public AudioClip levelStartSFX;
    [SerializeField]
    public AudioClip gameOverSFX;
    [SerializeField]
    public AudioClip enterLevelSFX;
    [SerializeField]
    public AudioClip bounceMushroomsSFX;
    [SerializeField]
    public AudioClip drinkPotionSFX;
    [SerializeField]
    public AudioClip chestOpeningSFX;
    [SerializeField]
    public AudioClip gameWinSFX;
    [SerializeField]
    public AudioClip gameStartSFX;
    public bool soundEffect = true;

    [Header("Player Data")]
    public float currentHealth;
    public bool isPoisoned;
    public bool isSlowed;

    [Header("Pickup")]
    public int coins;
    public int treasures;
    public int enemies;
    public float playerYPosition;

    void Awake()
    {

        // The first instance claims Instance and survives scene changes; any later copy, such as
        // one in a scene loaded again, destroys itself so the progress stays in one object.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        LoadPlayerData();
    }

    public void SavePlayerData()
    {
        PlayerPrefs.SetFloat("CurrentHealth", currentHealth);
        // PlayerPrefs has no boolean type, so flags are stored as 1 or 0 and read back as true
        // only for 1.
        PlayerPrefs.SetInt("IsPoisoned", isPoisoned ? 1 : 0);
        PlayerPrefs.SetInt("IsSlowed", isSlowed ? 1 : 0);
        PlayerPrefs.SetInt("Coins", coins);
        PlayerPrefs.SetInt("Treasures", treasures);
        PlayerPrefs.SetInt("Enemies", enemies);
        PlayerPrefs.Save();
    }

    public void LoadPlayerData()
    {
        // Without saved data, health starts at 100 and every counter starts at 0.
        currentHealth = PlayerPrefs.GetFloat("CurrentHealth", 100);
        isPoisoned = PlayerPrefs.GetInt("IsPoisoned", 0) == 1;
        isSlowed = PlayerPrefs.GetInt("IsSlowed", 0) == 1;
        coins = PlayerPrefs.GetInt("Coins", 0);
        treasures = PlayerPrefs.GetInt("Treasures", 0);
        enemies = PlayerPrefs.GetInt("Enemies", 0);
    }

    public void SavePlayerPosition(Vector3 position)
    {
        playerYPosition = position.y;
        PlayerPrefs.SetFloat("PlayerYPosition", playerYPosition);
        PlayerPrefs.Save();
    }

    public Vector3 LoadPlayerPosition()
    {
        // Only the y coordinate is stored; x and z always come back as 0, and 0 is also the
        // default before any save.
        playerYPosition = PlayerPrefs.GetFloat("PlayerYPosition", 0);
        return new Vector3(0, playerYPosition, 0);
    }

    void OnApplicationQuit()
    {
        SavePlayerData();
    }

    public void setSound(bool enable)
    {
        soundEffect = enable;
    }
    public void ResetPlayerData()
    {
        currentHealth = 100;
        isPoisoned = false;
        isSlowed = false;
        coins = 0;
        treasures = 0;
        enemies = 0;
        playerYPosition = 0f;
        SavePlayerData();
        SavePlayerPosition(Vector3.zero);
    }
}
