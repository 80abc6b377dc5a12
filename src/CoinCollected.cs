/*
 * When the player touches the coin, this plays the coin sound at the camera if sound is on, adds
 * one coin, saves progress immediately and removes the coin.
 */
using UnityEngine;

public class CoinCollected : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {

        if (other.CompareTag("Player"))
        {
            if (GameManager.Instance.soundEffect)
            {
            AudioSource.PlayClipAtPoint(GameManager.Instance.coinSFX, Camera.main.transform.position);
            }
            GameManager.Instance.coins++;
            GameManager.Instance.SavePlayerData();
            Destroy(gameObject);
        }

    }
}
