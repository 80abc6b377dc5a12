/*
 * Plays the game-start clip on entry if sound is on; OnNext advances to the next scene by build
 * index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StorylineScreen : MonoBehaviour
{   
    void Start()
    {
        if (GameManager.Instance.soundEffect)
        {
            AudioSource.PlayClipAtPoint(GameManager.Instance.gameStartSFX, Camera.main.transform.position);
        }
    }

    public void OnNext()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
