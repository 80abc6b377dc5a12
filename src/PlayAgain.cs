/*
 * Shows end-of-game totals, plays the win sound if sound is on, and offers two buttons that both
 * reset all saved progress before loading build index 1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayAgain : MonoBehaviour
{

    [SerializeField]
    private TextMeshProUGUI coinsText;
    [SerializeField]
    private TextMeshProUGUI enemiesText;

    private void Start()
    {
        if (GameManager.Instance.soundEffect)
        {
            AudioSource.PlayClipAtPoint(GameManager.Instance.gameWinSFX, Camera.main.transform.position);
        }
    }

    void Update()
    {
        // Totals are rewritten every frame while both text fields are assigned; the maxima of 21
        // coins and 18 enemies are fixed in the strings.
        if (coinsText != null && enemiesText != null)
        {
            ShowTotals();
        }
    }

    public void onReplay()
    {
        GameManager.Instance.ResetPlayerData();
        SceneManager.LoadScene(1);
    }

    public void onMainMenu()
    {
        GameManager.Instance.ResetPlayerData();
        SceneManager.LoadScene(1);
    }

    void ShowTotals()
    {
        coinsText.text = $"{GameManager.Instance.coins} out of 21 coins collected";
        enemiesText.text = $"{GameManager.Instance.enemies} out of 18 enemies defeated";
    }
}
