using UnityEngine;

public class TreasureOpen : MonoBehaviour
{
    /// <summary>
    /// Copy taken at Start; opening reads the GameManager's count again, so each chest adds to it.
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
            treasures = GameManager.Instance.treasures + 1;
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
