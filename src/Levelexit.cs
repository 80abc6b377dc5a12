/*
 * When the player reaches the exit, this saves the exit's height and, after a delay, moves to the
 * next build index only if enough treasures are held.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Levelexit : MonoBehaviour
{
    [SerializeField]
    private float levelLoadDelay = 1f;

    IEnumerator LoadNextLevel()
    {
        // A realtime wait ignores Time.timeScale, so the delay holds even while the game is
        // paused.
        yield return new WaitForSecondsRealtime(levelLoadDelay);

        int currentSceneIndex = SceneManager.GetActiveScene().buildIndex;
        // The required treasure count is the build index minus 2, so scene 3 needs exactly 1; with
        // any other count no scene is loaded.
        if (GameManager.Instance.treasures == (currentSceneIndex - 2))
        {
            SceneManager.LoadScene(currentSceneIndex + 1);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            GameManager.Instance.SavePlayerPosition(transform.position);
            StartCoroutine(LoadNextLevel());
        }
    }
}
