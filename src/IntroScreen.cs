/*
 * Plays a timed intro: a full-screen black image fades out, the scene stays visible for
 * showDuration seconds, the image fades back in, and build index 1 is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class IntroScreen : MonoBehaviour
{
    public float fadeDuration = 1.5f;
    public float showDuration = 2f;

    public Image fadeImage;

    void Start()
    {
        StartCoroutine(PlayIntro());
    }

    IEnumerator PlayIntro()
    {
        // Fade from black
        fadeImage.color = new Color(0f, 0f, 0f, 1f);
        float t = 0f;
        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            // t can pass fadeDuration on the last frame, but Lerp clamps its factor to 1, so alpha
            // ends at exactly 0; with a duration of 1.5, t of 0.75 gives alpha 0.5.
            fadeImage.color = new Color(0f, 0f, 0f, Mathf.Lerp(1f, 0f, t / fadeDuration));
            yield return null;
        }

        // Wait to show image
        yield return new WaitForSeconds(showDuration);

        // Fade to black
        t = 0f;
        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            fadeImage.color = new Color(0f, 0f, 0f, Mathf.Lerp(0f, 1f, t / fadeDuration));
            yield return null;
        }
        SceneManager.LoadScene(1);
    }
}
