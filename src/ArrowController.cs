/*
 * Decides what an arrow does when its trigger overlaps another collider. The other collider's tag
 * picks which enemy controller to fetch, that enemy loses one point of health, and a kill is
 * counted and saved through the GameManager singleton. The arrow is removed on any enemy tag or
 * the Ground tag, and passes through anything else.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Red Enemy"))
        {
            RedController enemy = other.GetComponent<RedController>();
            if (enemy != null)
            {
                enemy.DealDamage();
                // Health is read right after DealDamage, so an enemy with health 1 drops to 0 and
                // is removed on this same hit; the kill count is written to PlayerPrefs at once
                // instead of waiting for quit.
                if (enemy.health <= 0)
                {
                    GameManager.Instance.enemies += 1;
                    GameManager.Instance.SavePlayerData();
                    Destroy(other.gameObject);
                }
            }
            // The arrow is destroyed even when the tagged object lacks the expected controller, so
            // no damage is dealt in that case.
            Destroy(gameObject);
        }
        else if (other.CompareTag("Blue Enemy"))
        {
            BlueController enemy = other.GetComponent<BlueController>();
            if (enemy != null)
            {
                enemy.DealDamage();
                if (enemy.health <= 0)
                {
                    GameManager.Instance.enemies += 1;
                    GameManager.Instance.SavePlayerData();
                    Destroy(other.gameObject);
                }
            }
            Destroy(gameObject);
        }
        else if (other.CompareTag("Green Enemy"))
        {
            GreenController enemy = other.GetComponent<GreenController>();
            if (enemy != null)
            {
                enemy.DealDamage();
                if (enemy.health <= 0)
                {
                    GameManager.Instance.enemies += 1;
                    GameManager.Instance.SavePlayerData();
                    Destroy(other.gameObject);
                }
            }
            Destroy(gameObject);
        }
        else if (other.CompareTag("Ground"))
        {
            Destroy(gameObject);
        }
    }
}
