/*
 * Handles the title screen's buttons: new game, continue, sound toggle, the how-to-play panel and
 * quitting. Start shows the sound image only while sound is off and hides the help panel and its
 * exit button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartInto : MonoBehaviour
{
    [SerializeField] private Image soundImage;
    [SerializeField] private Image howtoplayImage;
    [SerializeField] private Button startButton;
    [SerializeField] private Button continueButton;
    [SerializeField] private Button howToPlayButton;
    [SerializeField] private Button exitButton;

    void Start()
    {
        if (soundImage != null)
        {
            soundImage.gameObject.SetActive(!GameManager.Instance.soundEffect);
        }

        if (howtoplayImage != null)
        {
            howtoplayImage.gameObject.SetActive(false);
        }

        if (exitButton != null)
        {
            exitButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A new game clears saved player data first; OnContinue loads the same next scene without
    /// clearing it.
    /// </summary>
    public void OnStart()
    {
        GameManager.Instance.ResetPlayerData();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void OnContinue()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void OnSound()
    {
        // Flips the global sound flag and keeps the image in step: visible means sound is off.
        if (GameManager.Instance.soundEffect)
        {
            GameManager.Instance.soundEffect = false;
            soundImage.gameObject.SetActive(true);
        }
        else
        {
            GameManager.Instance.soundEffect = true;
            soundImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Swaps the main buttons for the help image and its exit button; OnExit reverses the swap.
    /// </summary>
    public void OnHowToPlay()
    {
        startButton.gameObject.SetActive(false);
        continueButton.gameObject.SetActive(false);
        howToPlayButton.gameObject.SetActive(false);
        howtoplayImage.gameObject.SetActive(true);
        exitButton.gameObject.SetActive(true);
    }

    public void OnExit()
    {
        startButton.gameObject.SetActive(true);
        continueButton.gameObject.SetActive(true);
        howToPlayButton.gameObject.SetActive(true);
        howtoplayImage.gameObject.SetActive(false);
        exitButton.gameObject.SetActive(false);
    }

    public void OnExitGame()
    {
        // Data is saved before quitting; Application.Quit has no effect in the editor.
        GameManager.Instance.SavePlayerData();
        Application.Quit();
    }
}
