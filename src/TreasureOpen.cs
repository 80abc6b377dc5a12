using UnityEngine;

public class TreasureOpen : MonoBehaviour
{
    /// <summary>
    /// Local copy taken at Start; each chest increments its own copy, then writes it back.
    /// </summary>
    int treasures;
    Animator animator;
    bool isOpened = false;
    
    void Start()
    {
        treasures = GameManager.Instance.treasures;
        animator = GetComponent<Animator>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // isOpened makes each chest count only once, even if the player re-enters.
        if (other.CompareTag("Player") && !isOpened)
        {
            treasures++;
            animator.SetTrigger("Opened");

            if (GameManager.Instance.soundEffect)
            {
                AudioSource.PlayClipAtPoint(GameManager.Instance.chestOpeningSFX, Camera.main.transform.position);
            }

            isOpened = true;
            GameManager.Instance.treasures = treasures;
            // Saved at once so the count persists even if the player dies later.
            GameManager.Instance.SavePlayerData();
        }
    }
}
