/*
 * Shows the health bar and two status icons from values handed in by callers; it keeps no health
 * of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class Condition : MonoBehaviour
{
    [SerializeField]
    private Image healthFill;
    [SerializeField]
    private Image slowedState;
    [SerializeField]
    private Image poisonedState;
    public bool poisoned = false;
    public bool slowed = false;

    public void UpdateHealth(float currentHealth)
    {
        // Health is read on a 0 to 100 scale: 50 gives a fill of 0.5, which is not above 0.6 but
        // is above 0.4, so the bar turns yellow; at 40 or below it turns red.
        float healthPercentage = currentHealth / 100f;
        healthFill.fillAmount = healthPercentage;
        if (healthPercentage > 0.6f)
        {
            healthFill.color = new Color32(0, 255, 4, 255);
        }
        else if (healthPercentage > 0.4f)
        {
            healthFill.color = new Color32(255, 255, 0, 255);
        }
        else
        {
            healthFill.color = new Color32(255, 70, 76, 255);
        }
    }

    public void SetSlowed(bool value)
    {
        slowed = value;
        slowedState.enabled = slowed;
    }
    
    public void SetPoisoned(bool value)
    {
        poisoned = value;
        poisonedState.enabled = poisoned;
    }
}
